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
    if ((UnityEngine.Object) this.m_wizard == (UnityEngine.Object) null)
    {
      this.m_wizard = UnityEngine.Object.FindObjectOfType<Wizard>();
    }
    else
    {
      Vector3 viewportPoint = Camera.main.WorldToViewportPoint(this.m_wizard.SpeechBubbleNode.position);
      this.m_rectTransform.anchorMin = (Vector2) viewportPoint;
      this.m_rectTransform.anchorMax = (Vector2) viewportPoint;
      if (!this.m_uiCoordinator.IsAnyOpen() || this.m_uiCoordinator.IsTop((GameUI.UIScreen) this))
        return;
      this.m_uiCoordinator.Close((GameUI.UIScreen) this);
      this.enabled = false;
    }
  }

  public void SetText(List<string> allText)
  {
    this.StartCoroutine(this.ShowTextRoutine(allText));
  }

  private IEnumerator ShowTextRoutine(List<string> allText)
  {
    int index = 0;
    while (index < allText.Count)
    {
      this.m_textField.text = allText[index];
      yield return (object) new WaitForSeconds(5f);
      ++index;
    }
    GameEventManager.FireEvent<UIEvent>(new UIEvent(UIEvent.UIEventType.SpeechBubbleClose));
  }
}
