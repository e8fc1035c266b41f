/*
 * Shows the number of stars in the bank and, as a SpendableUI, can fly a star graphic to a target.
 * Setup writes the count and registers for SaveSystemEvent. A Loaded save sets IsUnlocked from the
 * star vault flag, which also activates or deactivates the GameObject.
 */
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Save;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.GameHub
{
  public class StarVaultUI : SpendableUI, IUnlockableGraphic, IGameEventReceiver<SaveSystemEvent>
  {
    [SerializeField]
    private Text m_numberOfStarsInBank;
    private bool m_isVisible;

    public void Setup(int numberOfStars)
    {
      this.UpdateUI(numberOfStars);
      GameEventManager.RegisterForEvents(this);
    }

    public void UpdateUI(int numberOfStars)
    {
      this.m_numberOfStarsInBank.text = numberOfStars.ToString();
    }

    public bool IsUnlocked
    {
      get
      {
        return this.m_isVisible;
      }
      set
      {
        this.m_isVisible = value;
        this.gameObject.SetActive(this.m_isVisible);
      }
    }

    public void OnEventReceived(SaveSystemEvent eventData)
    {
      if (!eventData.IsEventType(SaveSystemEvent.eSaveSystemEvent.Loaded))
        return;
      this.IsUnlocked = eventData.GetPayloadAs<SaveModel>().GetIsStarVaultVisible();
    }
  }
}
