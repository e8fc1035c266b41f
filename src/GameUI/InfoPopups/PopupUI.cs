/*
 * A simple message popup: Setup fills the title, the description and the confirm button's label,
 * and adds the given callback as a listener on the confirm button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.InfoPopups
{
    public class PopupUI : UIScreen
    {
        [SerializeField]
        private Text m_popupTitle;

        [SerializeField]
        private Text m_popupDescription;

        [SerializeField]
        private Button m_popupConfirmButton;

        public override bool KeepAlive
        {
            get { return false; }
        }

        public void Setup(string title, string description, string buttonText, UnityEngine.Events.UnityAction buttonClickCallback)
        {
            m_popupTitle.text = title;
            m_popupDescription.text = description;
            // The label is the first Text found on the button or among its children.
            m_popupConfirmButton.GetComponentInChildren<Text>().text = buttonText;

            m_popupConfirmButton.onClick.AddListener(buttonClickCallback);
        }
    }
}
