/*
 * Asset, creatable from the asset menu, holding speech text lines and two RoomTask lists. The
 * properties return the serialized lists themselves, so changes made through them change the
 * asset's data.
 */
using UnityEngine;
using Main.Rooms.Tasks;
using System.Collections.Generic;

[System.Serializable]
[CreateAssetMenu]
public class SpeechBubbleItem : ScriptableObject
{
    [SerializeField, TextArea]
    List<string> m_speechText;

    [SerializeField]
    List<RoomTask> m_tasksCompleteToBeValid;

    [SerializeField]
    List<RoomTask> m_tasksNotCompleteToBeValid;

    public List<RoomTask> ValidWhenCompleted { get { return m_tasksCompleteToBeValid; } }
    public List<RoomTask> ValidWhenNotCompleted { get { return m_tasksNotCompleteToBeValid; } }
    public List<string> TextLines { get { return m_speechText; } }
}
