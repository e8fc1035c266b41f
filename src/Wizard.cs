using UnityEngine;

public class Wizard : MonoBehaviour
{
    [SerializeField]
    private Transform m_speechBubbleNode;
	
    public Transform SpeechBubbleNode
    {
        get { return m_speechBubbleNode; }
    }
}
