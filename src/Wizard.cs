/*
 * When this object is clicked, it asks SpeechBubbleContentResolver for speech lines. Only when the
 * resolver returns true does it fire a SpeechBubbleOpen UI event with those lines as payload. It
 * also exposes a node transform for other code.
 */
using System.Collections.Generic;
using GameUI.SpeechBubbles;
using Main.CustomEvents;
using UnityEngine;
using UnityEngine.EventSystems;
using Utilities.SingletonPattern;

public class Wizard : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Transform m_speechBubbleNode;
	
    public Transform SpeechBubbleNode
    {
        get { return m_speechBubbleNode; }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        List<string> lines;
        if (SingletonManager.Get<SpeechBubbleContentResolver>().GetSpeechBubbleText(out lines))
            GameEventManager.FireEvent(new UIEvent(UIEvent.UIEventType.SpeechBubbleOpen) { EventPayload = lines });
    }
}
