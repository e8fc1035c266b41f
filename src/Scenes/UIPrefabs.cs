/*
 * The UI prefabs: screens, the hub and its widgets, popups and list items, with the serialized fields their
 * classes read. Buttons and texts have plain names for the host's `click` and `screen`.
 */
using GameUI;
using GameUI.GameHub;
using GameUI.InfoPopups;
using GameUI.ItemUpgrade;
using GameUI.LevelListPopup;
using GameUI.TaskListPopup;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace GameScenes
{
	/// <summary>
	/// Builds every UI object in code rather than loading it. Each factory creates a root (through
	/// Kit.Screen, Prefabs.CreateUI or a parent), adds child objects and wires them into the
	/// component's fields with chained Set calls. It returns the finished component so that a
	/// caller can nest one factory's result inside another.
	/// </summary>
	public static class UIPrefabs
	{
		/// <summary>
		/// The title text is created but not stored in any field, so nothing changes it after
		/// creation.
		/// </summary>
		public static StartScreen StartScreen()
		{
			StartScreen s = Kit.Screen<StartScreen>("StartScreen");
			Kit.Text("Title", s.transform, "The Castle of Potions");
			s.Set("m_playButton", Kit.Button("PlayButton", s.transform, "Play"));
			s.Set("m_unlockAllLevels", Kit.Add<Toggle>("UnlockAllLevels", s.transform));
			return s;
		}

		public static TransitionScreen Transition(string name, Transform parent)
		{
			// With a null parent the transition becomes its own UI root; otherwise it is nested
			// under the given parent.
			GameObject go = parent == null ? Prefabs.CreateUI(name) : Kit.Go(name, parent);
			// Both clips come from this one Animation and are looked up again by name, so these
			// names must match the GetClip calls below.
			Animation anim = Kit.Clips(go, 0.3f, "TransitionIn", "TransitionOut");
			// The object starts inactive, so the screen is hidden until something activates it.
			go.SetActive(false);
			return go.AddComponent<TransitionScreen>().Set("m_inClip", anim.GetClip("TransitionIn"))
				.Set("m_outClip", anim.GetClip("TransitionOut")).Set("m_animationComponent", anim);
		}

		public static DialogueUI Dialogue()
		{
			DialogueUI d = Kit.Screen<DialogueUI>("DialogueUI");
			d.gameObject.AddComponent<CanvasGroup>().ignoreParentGroups = true; // takes clicks while the intro locks the canvas
			d.Set("m_background", Kit.Add<Image>("Background", d.transform)).Set("m_text", Kit.Text("DialogueText", d.transform));
			ButtonCall.Join(Kit.Button("ContinueButton", d.transform, "Continue"), d, "Continue");
			return d;
		}

		public static SpeechBubbleUI SpeechBubble()
		{
			SpeechBubbleUI s = Kit.Screen<SpeechBubbleUI>("SpeechBubbleUI");
			return s.Set("m_textField", Kit.Text("BubbleText", s.transform));
		}

		/// <summary>
		/// Shared by the star, energy and common magic widgets. The scale curve runs linearly from
		/// 1 at time 0 to 1 at 0.8, so the scale stays at 1 for the whole 0.8 span.
		/// </summary>
		static T Spendable<T>(T w, string icon) where T : SpendableUI
		{
			return w.Set("m_spendableGraphic", Kit.Add<Image>(icon, w.transform)).Set("m_timeCurve", Kit.Curve(0.8f))
				.Set("m_scaleCurve", AnimationCurve.Linear(0f, 1f, 0.8f, 1f));
		}

		/// <summary>
		/// With no link the object is never passed to Claim; SpecialMagicUI is the only hub widget
		/// built that way.
		/// </summary>
		static T Widget<T>(string name, string link = null) where T : Component
		{
			GameObject go = Prefabs.CreateUI(name);
			if (link != null)
				go.Claim(link);
			return go.AddComponent<T>();
		}

		public static HubUI Hub()
		{
			HubUI hub = Kit.Screen<HubUI>("HubUI");
			hub.Set("m_canvasGroup", hub.gameObject.AddComponent<CanvasGroup>());

			// Each widget is a separate UI root made by Widget, not a child of the hub, and the
			// hub keeps it only through the fields set at the end.
			PrestigeUI prestige = Widget<PrestigeUI>("PrestigeUI", "Link_HubPrestige");
			prestige.Set("m_currentPrestigeLevel", Kit.Text("Level", prestige.transform)).Set("m_currentPrestigeProgress", Kit.Text("Progress", prestige.transform))
				.Set("m_progress", Kit.Add<Image>("ProgressBar", prestige.transform))
				.Set("m_fillBarFX", Kit.Add<ParticleSystem>("FillBarFX", prestige.transform)).Set("m_levelUpFX", Kit.Add<ParticleSystem>("LevelUpFX", prestige.transform));
			StarVaultUI stars = Spendable(Widget<StarVaultUI>("StarVaultUI", "Link_HubStars"), "StarIcon");
			stars.Set("m_numberOfStarsInBank", Kit.Text("Stars", stars.transform));
			EnergyUI energy = Spendable(Widget<EnergyUI>("EnergyUI", "Link_HubEnergy"), "EnergyIcon");
			energy.Set("m_energyBalance", Kit.Text("Energy", energy.transform)).Set("m_getMoreEnergyButton", Kit.Button("MoreEnergyButton", energy.transform, "+"));
			// Coins and special magic skip Spendable, so they get no icon or animation curves.
			PremiumCurrencyUI coins = Widget<PremiumCurrencyUI>("PremiumCurrencyUI", "Link_HubCoins");
			coins.Set("m_currencyBalance", Kit.Text("Coins", coins.transform)).Set("m_getMoreCurrencyButton", Kit.Button("MoreCoinsButton", coins.transform, "+"));
			CommonMagicUI magic = Spendable(Widget<CommonMagicUI>("CommonMagicUI", "Link_HubMagic"), "MagicIcon");
			magic.Set("m_commonMagicBalance", Kit.Text("Magic", magic.transform));
			SpecialMagicUI special = Widget<SpecialMagicUI>("SpecialMagicUI");
			special.Set("m_specialMagicBalance", Kit.Text("SpecialMagic", special.transform));
			ShowLevelListUI levels = Widget<ShowLevelListUI>("ShowLevelListUI", "Link_HubLevelListButton");
			levels.Set("m_onShowLevelListPopup", Kit.Button("LevelsButton", levels.transform, "Levels"));
			ShowTaskListUI tasks = Widget<ShowTaskListUI>("ShowTaskListUI", "Link_HubTaskListButton");
			tasks.Set("m_onShowTaskListPopup", Kit.Button("TasksButton", tasks.transform, "Tasks"));

			// Wires all eight widgets into the hub. A widget left out here would still exist as an
			// object but the hub would hold no reference to it.
			return hub.Set("m_prestigeUIPrefab", prestige).Set("m_starVaultUIPrefab", stars).Set("m_energyUIPrefab", energy)
				.Set("m_currencyUIPrefab", coins).Set("m_commonMagicUIPrefab", magic).Set("m_specialMagicUIPrefab", special)
				.Set("m_showLevelListPrefab", levels).Set("m_showTaskListPrefab", tasks);
		}

		// The finger a hand-hold task action shows on the button it waits for; its asset name is what the action names.
		public static void HandHold()
		{
			GameObject h = Prefabs.CreateUI("HandHold");
			Kit.Add<Image>("Finger", h.transform);
			Kit.Text("Hint", h.transform, "Tap here");
			// The finger is stored by the object's own name, so a lookup must use exactly that
			// name.
			Assets.Register(h.name, h);
		}

		public static ProgressBarUI ProgressBar(string name, Transform parent)
		{
			ProgressBarUI bar = Kit.Add<ProgressBarUI>(name, parent);
			// The cast assumes Kit.Go gives the object a RectTransform; a plain Transform would
			// throw InvalidCastException here.
			return bar.Set("m_background", (RectTransform)Kit.Go("Background", bar.transform).transform)
				.Set("m_progressBar", Kit.Add<Image>("Fill", bar.transform)).Set("m_progressText", Kit.Text("Text", bar.transform));
		}

		public static LevelItemUI LevelItem()
		{
			// Each level item holds two alternative hierarchies, Locked and Unlocked, and each has
			// its own "Number" text.
			LevelItemUI item = Prefabs.CreateUI("LevelItemUI").AddComponent<LevelItemUI>();
			GameObject locked = Kit.Go("Locked", item.transform);
			GameObject unlocked = Kit.Go("Unlocked", item.transform);
			Text number = Kit.Text("Number", unlocked.transform);
			item.Set("m_lockedHierarchy", locked).Set("m_unlockedHierarchy", unlocked).Set("m_lockedLevelNumber", Kit.Text("Number", locked.transform))
				.Set("m_levelNumber", number).Set("m_fullyCompletedIndicator", Kit.Go("Completed", item.transform))
				.Set("m_progressBar", ProgressBar("ManaBar", unlocked.transform))
				.Set("m_starUnfilled", Kit.Go("StarEmpty", unlocked.transform).transform).Set("m_starFilled", Kit.Go("StarFilled", unlocked.transform).transform);
			// The rename uses the unlocked number, so an item whose text reads "3" becomes
			// "Level3".
			NameFromText.Add(item.gameObject, "Level", number);
			return item;
		}

		public static LevelListUI LevelList()
		{
			LevelListUI list = Kit.Screen<LevelListUI>("LevelListUI");
			Kit.Text("Title", list.transform, "Levels");
			ScrollRect scroll = Kit.Add<ScrollRect>("Scroll", list.transform);
			// The scroll content and m_levelListGroup are the same transform, so level items
			// placed in the group scroll with the ScrollRect.
			scroll.content = (RectTransform)Kit.Go("Levels", scroll.transform).transform;
			return list.Set("m_closeButton", Kit.Button("CloseButton", list.transform, "Close")).Set("m_scrollRect", scroll)
				.Set("m_levelListGroup", scroll.content).Set("m_levelItemPrefab", LevelItem());
		}

		static GameObject[] Targets(Transform parent)
		{
			// Always three target slots. The names use i + 1, so they run Target1 to Target3, each
			// with a Count text and an Icon.
			GameObject[] roots = new GameObject[3];
			for (int i = 0; i < roots.Length; i++)
			{
				roots[i] = Kit.Go("Target" + (i + 1), parent);
				Kit.Text("Count", roots[i].transform);
				Kit.Add<Image>("Icon", roots[i].transform);
			}
			return roots;
		}

		public static PregamePopupUI Pregame()
		{
			PregamePopupUI p = Kit.Screen<PregamePopupUI>("PregamePopupUI");
			// The button is made without a label; its label is added separately and stored as
			// m_buttonText so the text can be changed.
			Button play = Kit.Button("PlayButton", p.transform);
			GameObject lostLife = Kit.Go("LostLife", p.transform);
			Kit.Text("Text", lostLife.transform, "-1 energy");
			// The lost-life notice starts hidden.
			lostLife.SetActive(false);
			return p.Set("m_levelTitle", Kit.Text("Title", p.transform)).Set("m_levelType", Kit.Text("LevelType", p.transform))
				.Set("m_playButton", play).Set("m_buttonText", Kit.Text("Label", play.transform, "Play"))
				.Set("m_closeButton", Kit.Button("CloseButton", p.transform, "Close")).Set("m_lostLifeHierarchy", lostLife)
				.Set("m_targetRoots", Targets(p.transform));
		}
		public static WinLevelPopupUI WinLevel()
		{
			WinLevelPopupUI w = Kit.Screen<WinLevelPopupUI>("WinLevelPopupUI");
			Kit.Text("Title", w.transform, "Level complete!");
			// Star and NoStar are separate children, giving the popup two alternative hierarchies
			// for the star result.
			GameObject star = Kit.Go("Star", w.transform);
			Kit.Text("Text", star.transform, "You earned a star");
			return w.Set("m_progressBarUI", ProgressBar("ManaBar", w.transform)).Set("m_tapToContinue", Kit.Button("ContinueButton", w.transform, "Continue"))
				.Set("m_starHierarchy", star.transform).Set("m_noStarHierarchy", Kit.Go("NoStar", w.transform).transform);
		}

		/// <summary>
		/// Shared field setup for the out-of-moves popup and its quit-level subtype. The extra-move
		/// cost and amount texts are children of the continue button, so they sit on it.
		/// </summary>
		static T OutOfMovesFields<T>(T p) where T : OutOfMovesPopupUI
		{
			Button cont = Kit.Button("ContinueButton", p.transform);
			return p.Set("m_progressBarUI", ProgressBar("ManaBar", p.transform)).Set("m_title", Kit.Text("Title", p.transform))
				.Set("m_levelType", Kit.Text("LevelType", p.transform)).Set("m_extraMovesCost", Kit.Text("ExtraMovesCost", cont.transform))
				.Set("m_extraMovesAmount", Kit.Text("ExtraMoves", cont.transform)).Set("m_tapToContinue", cont)
				.Set("m_buttonText", Kit.Text("Label", cont.transform, "Continue")).Set("m_closeButton", Kit.Button("CloseButton", p.transform, "Close"))
				.Set("m_targetRoots", Targets(p.transform));
		}

		public static OutOfMovesPopupUI OutOfMoves()
		{
			return OutOfMovesFields(Kit.Screen<OutOfMovesPopupUI>("OutOfMovesPopupUI"));
		}

		public static QuitLevelPopupUI QuitLevel()
		{
			// Gets every out-of-moves field first, then adds the quit button only this subtype
			// has.
			QuitLevelPopupUI q = OutOfMovesFields(Kit.Screen<QuitLevelPopupUI>("QuitLevelPopupUI"));
			return q.Set("m_quitButton", Kit.Button("QuitButton", q.transform, "Quit"));
		}

		public static TaskListUI TaskList()
		{
			// The task item is its own UI root, kept only as m_taskItemUIPrefab, not placed under
			// the list.
			TaskItemUI item = Prefabs.CreateUI("TaskItemUI").AddComponent<TaskItemUI>();
			Button buy = Kit.Button("BuyButton", item.transform);
			Kit.Add<Image>("StarIcon", buy.transform);
			Text title = Kit.Text("Title", item.transform);
			// The cost text is a child of the buy button next to the star icon.
			item.Set("m_taskTitle", title).Set("m_taskImage", Kit.Add<Image>("Image", item.transform))
				.Set("m_taskCost", Kit.Text("Cost", buy.transform)).Set("m_taskButton", buy);
			// The prefix ends in a space, so the title follows after a gap.
			NameFromText.Add(item.gameObject, "Task ", title);

			TaskListUI list = Kit.Screen<TaskListUI>("TaskListUI");
			return list.Set("m_closeButton", Kit.Button("CloseButton", list.transform, "Close")).Set("m_roomTitle", Kit.Text("Title", list.transform))
				.Set("m_progressBar", ProgressBar("Progress", list.transform)).Set("m_taskItemUIPrefab", item)
				.Set("m_listTransform", (RectTransform)Kit.Go("Tasks", list.transform).transform);
		}

		public static ItemUpgradeUI ItemUpgrade()
		{
			ItemUpgradeUI u = Kit.Screen<ItemUpgradeUI>("ItemUpgradeUI");
			Kit.Text("Title", u.transform, "Upgrade");
			Button buy = Kit.Button("BuyButton", u.transform, "Buy");
			return u.Set("m_xpAward", Kit.Text("XpAward", u.transform)).Set("m_upgradeTime", Kit.Text("UpgradeTime", u.transform))
				.Set("m_nextUpgradePreview", Kit.Add<Image>("Preview", u.transform)).Set("m_standardCost", Kit.Text("MagicCost", buy.transform))
				.Set("m_rareCost", Kit.Text("CoinCost", buy.transform)).Set("m_buyUpgradeButton", buy)
				.Set("m_closeButton", Kit.Button("CloseButton", u.transform, "Close"));
		}

		public static BuyCoinsPopupUI BuyCoins()
		{
			BuyCoinsPopupUI b = Kit.Screen<BuyCoinsPopupUI>("BuyCoinsPopupUI");
			Kit.Text("Title", b.transform, "Buy coins");
			// Field names are built from the pack name. "Tiny" gives m_buyTinyPack and
			// m_tinyPackCost, while "Medium" is shortened and gives m_buyMediumPack but
			// m_medPackCost.
			foreach (string pack in new[] { "Tiny", "Small", "Medium", "Large" })
			{
				GameObject root = Kit.Go(pack + "Pack", b.transform);
				// The status text of each pack is created but stored in no field.
				Kit.Text("Status", root.transform);
				Button buy = Kit.Button("BuyButton", root.transform);
				b.Set("m_buy" + pack + "Pack", buy).Set("m_" + (pack == "Medium" ? "med" : pack.ToLower()) + "PackCost", Kit.Text("Cost", buy.transform));
			}
			return b.Set("m_closeButton", Kit.Button("CloseButton", b.transform, "Close"));
		}

		public static MagicPopupUI Magic()
		{
			MagicPopupUI m = Kit.Screen<MagicPopupUI>("MagicPopupUI");
			Kit.Text("Title", m.transform, "Not enough magic");
			Button buy = Kit.Button("BuyButton", m.transform, "Buy");
			// The coin cost text sits on the buy button, and the magic-needed text sits on the
			// popup itself.
			return m.Set("m_excessMagicNeeded", Kit.Text("MagicNeeded", m.transform)).Set("m_coinsNeededToBuyExcess", Kit.Text("CoinCost", buy.transform))
				.Set("m_buyCoinsButton", buy).Set("m_closeButton", Kit.Button("CloseButton", m.transform, "Close"));
		}

		public static EnergyPopupUI Energy()
		{
			EnergyPopupUI e = Kit.Screen<EnergyPopupUI>("EnergyPopupUI");
			Kit.Text("Title", e.transform, "Energy");
			Button refill = Kit.Button("RefillButton", e.transform, "Refill");
			// The refill cost text is a child of the refill button.
			return e.Set("m_refillEnergyButton", refill).Set("m_refillEnergyCost", Kit.Text("Cost", refill.transform))
				.Set("m_timeToNextRefill", Kit.Text("NextRefill", e.transform)).Set("m_closeButton", Kit.Button("CloseButton", e.transform, "Close"));
		}
	}

	// Names a list item after its text ("Level3", "Task Repair the table"), so the host can click one item of a list.
	public class NameFromText : MonoBehaviour
	{
		public Text m_text;
		public string m_prefix;

		/// <summary>
		/// The rename happens once, at Start, so it uses whatever the text holds by then. Later
		/// text changes do not rename the object, and a missing m_text would throw here.
		/// </summary>
		private void Start()
		{
			name = m_prefix + m_text.text;
		}

		/// <summary>
		/// Used by the level and task item factories so each item is renamed from its own text.
		/// </summary>
		public static void Add(GameObject go, string prefix, Text text)
		{
			NameFromText n = go.AddComponent<NameFromText>();
			n.m_prefix = prefix;
			n.m_text = text;
		}
	}
}
