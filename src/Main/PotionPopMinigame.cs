/*
 * A screen kept alive between rounds that shows mana progress for the current level and holds a
 * settings button. Initialise binds its child runtime links, subscribes to LevelEvents and wires
 * the button. Setup stores the level and resets the bar from the level's collected and available
 * mana. Each HarvestedMana event then recomputes the bar as start mana plus the common magic
 * reported by GUIGameInterface.
 */
namespace Main
{
	using Main.CustomEvents;
	using Main.CustomEvents.EventReciverInterfaces;
	using Utilities.SingletonPattern;
	using UnityEngine;
	using Utilities.RuntimeLinking;

    using GameUI;

    public class PotionPopMinigame : UIScreen, IGameEventReceiver<LevelEvent>
	{
		[SerializeField]
		private tk2dUIItem m_settingsButton;

		[SerializeField]
		private tk2dUIProgressBar m_manaProgress;

		[SerializeField]
		private GameObject[] m_disableTheseWhenNoManaToCollect;

		private float m_startMana;

		private float m_totalMana;

		private LevelReference m_currentLevelReference;

		public override bool KeepAlive
		{
			get { return true; }
		}

		public void Initialise()
		{
			// Passing true includes inactive children, so links on hidden parts of the screen are
			// bound too.
			foreach(ClaimRuntimeLink link in GetComponentsInChildren<ClaimRuntimeLink>(true))
			{
				link.Bind();
			}

			// Subscribes through reflection to every IGameEventReceiver interface, here LevelEvent
			// only.
			GameEventManager.RegisterForEvents(this);

			m_settingsButton.OnClick += () =>
			{
				//Used to display an accurate level number on the settings screen.
				GameEventManager.FireEvent(new LevelEvent(LevelEvent.eLevelEvent.ShowSettings, m_currentLevelReference));
			};
		}
		
		public void Setup(LevelReference level)
		{
			m_currentLevelReference = level;

			m_startMana = level.TotalCollectedMana;

			m_totalMana = level.TotalAvailableMana;
			
			UpdateProgress(m_startMana, m_totalMana);

			foreach (var clickable in m_disableTheseWhenNoManaToCollect)
			{
				// These objects stay visible only when the level has some mana to collect.
				clickable.SetActive(level.TotalAvailableMana > 0);
			}
		}

		private void UpdateProgress(float currentMana, float totalMana)
		{
			// For example, 30 of 120 gives 0.25, and a total of zero gives 0 instead of dividing
			// by zero.
			m_manaProgress.Value = totalMana > 0 ? currentMana / totalMana : 0;
		}

		public void OnEventReceived(LevelEvent eventData)
		{
			if (eventData.IsEventType(LevelEvent.eLevelEvent.HarvestedMana))
			{
				UpdateProgress(m_startMana + SingletonManager.Get<GUIGameInterface>().GetCommonMagic(), m_totalMana);
			}
		}
	}
}
