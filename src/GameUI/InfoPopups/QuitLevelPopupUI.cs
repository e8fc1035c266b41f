/*
 * Declares an invisible UI Graphic and the quit-level popup. The popup reuses the out-of-moves
 * popup with a level-number title, an extra quit button wired to OnQuit and the same progress bar
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

/// <summary>
/// Produces an empty mesh and ignores dirty marks, so it draws nothing while remaining a Graphic
/// that UI raycasts can still target.
/// </summary>
public class NonDrawingGraphic : UnityEngine.UI.Graphic
{
    public override void SetMaterialDirty() { return; }
    public override void SetVerticesDirty() { return; }
    protected override void OnPopulateMesh(VertexHelper vh)
    { vh.Clear(); }
}

namespace GameUI.InfoPopups
{
    public class QuitLevelPopupUI : OutOfMovesPopupUI
    {
        [SerializeField]
        private Button m_quitButton;

        public UnityEngine.Events.UnityAction OnQuit;

        public override RenderMode RenderIn
        {
            get { return RenderMode.ScreenSpaceOverlay; }
        }

        protected override string TitleText
        {
            get { return string.Format("Level {0}", Level.GetIndex() + 1); }
        }

        public override void Setup(LevelReference failedLevel, bool disableButton = true)
        {
            m_quitButton.onClick.AddListener(OnQuit);
            base.Setup(failedLevel, disableButton);
            m_progressBarUI.gameObject.SetActive(failedLevel.TotalAvailableMana > 0);
        }
        
        public override void UpdateUI()
        {
            m_progressBarUI.SetProgressNumbers(Level.TotalCollectedMana + SingletonManager.Get<GUIGameInterface>().GetCommonMagic(), Level.TotalAvailableMana);
        }
    }
}
