/*
 * Shows the special magic balance as text; Setup only writes the first value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.GameHub
{
  public class SpecialMagicUI : MonoBehaviour
  {
    [SerializeField]
    private Text m_specialMagicBalance;

    public void Setup(int balance)
    {
      this.UpdateUI(balance);
    }

    public void UpdateUI(int balance)
    {
      this.m_specialMagicBalance.text = balance.ToString();
    }
  }
}
