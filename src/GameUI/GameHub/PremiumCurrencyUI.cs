/*
 * Shows the premium currency balance with a button for getting more, and takes its visibility from
 * the save on load. Setup writes the balance, hooks the click callback and registers for
 * SaveSystemEvent; UpdateUI rewrites the text afterwards.
 */
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Save;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI.GameHub
{
  public class PremiumCurrencyUI : MonoBehaviour, IUnlockableGraphic, IGameEventReceiver<SaveSystemEvent>
  {
    [SerializeField]
    private Text m_currencyBalance;
    [SerializeField]
    private Button m_getMoreCurrencyButton;
    private bool m_isVisible;

    public void Setup(int currentCurrency, UnityAction GetMoreCurrencyClicked)
    {
      this.UpdateUI(currentCurrency);
      // Each Setup call adds another listener, so after a second call one click runs the callback
      // twice.
      this.m_getMoreCurrencyButton.onClick.AddListener(GetMoreCurrencyClicked);
      GameEventManager.RegisterForEvents(this);
    }

    public void UpdateUI(int currentCurrency)
    {
      this.m_currencyBalance.text = currentCurrency.ToString();
    }

    public bool IsUnlocked
    {
      get
      {
        return this.m_isVisible;
      }
      set
      {
        // Setting the property also activates or deactivates the GameObject, so hiding it disables
        // the button too.
        this.m_isVisible = value;
        this.gameObject.SetActive(this.m_isVisible);
      }
    }

    public void OnEventReceived(SaveSystemEvent eventData)
    {
      if (!eventData.IsEventType(SaveSystemEvent.eSaveSystemEvent.Loaded))
        return;
      this.IsUnlocked = eventData.GetPayloadAs<SaveModel>().GetIsPremiumCurrencyVisible();
    }
  }
}
