/*
 * Keeps a speech bubble anchored over the wizard and steps through lines of text, closing itself
 * when another UI screen is on top. It never blocks world interactions.
 */
using Main;
using Main.CustomEvents;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

public class SpeechBubbleUI : GameUI.UIScreen
{
  [SerializeField]
  private Text m_textField;
  private Wizard m_wizard;
  private RectTransform m_rectTransform;
  private UICoordinator m_uiCoordinator;

  public override bool BlockWorldInteractions
  {
    get
    {
      return false;
    }
  }

  private void Awake()
  {
    this.m_rectTransform = this.GetComponent<RectTransform>();
    this.m_uiCoordinator = SingletonManager.Get<UICoordinator>();
  }

  private void Update()
  {
    if (this.m_wizard == null)
    {
      // The wizard is searched for each frame until one exists; the bubble only moves after that.
      this.m_wizard = UnityEngine.Object.FindObjectOfType<Wizard>();
    }
    else
    {
      Vector3 viewportPoint = Camera.main.WorldToViewportPoint(this.m_wizard.SpeechBubbleNode.position);
      // Setting both anchors to the viewport point, whose x and y run 0–1 like anchors, pins the
      // bubble over the wizard's node.
      this.m_rectTransform.anchorMin = viewportPoint;
      this.m_rectTransform.anchorMax = viewportPoint;
      // If another screen is open above this one, the bubble closes and stops updating.
      if (!this.m_uiCoordinator.IsAnyOpen() || this.m_uiCoordinator.IsTop(this))
        return;
      this.m_uiCoordinator.Close(this);
      this.enabled = false;
    }
  }

  public void SetText(List<string> allText)
  {
    this.StartCoroutine(this.ShowTextRoutine(allText));
  }

  private IEnumerator ShowTextRoutine(List<string> allText)
  {
    // Each line shows for 5 seconds, so three lines take 15 s before SpeechBubbleClose fires; an
    // empty list fires it at once.
    int index = 0;
    while (index < allText.Count)
    {
      this.m_textField.text = allText[index];
      yield return new WaitForSeconds(5f);
      ++index;
    }
    GameEventManager.FireEvent<UIEvent>(new UIEvent(UIEvent.UIEventType.SpeechBubbleClose));
  }
}
