// Builds, from the game's own classes, what the mini-game prefab held: the PotionPopMinigame HUD, the GameScreen,
// the board with its helpers, rules and combo reactions, and the space, border, piece and FX prefabs they spawn.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Utilities.RuntimeLinking;
using ZalviZo;

namespace GameScenes
{
	/// <summary>
	/// Builds the board mini-game's object tree in code: it creates named child nodes, adds the
	/// game's components to them and fills their private fields through Kit.Set, using the chained
	/// Set calls to keep setting fields on the same component. Build lazily makes four shared
	/// prefabs (FX, piece, space, border) and stores them in static fields, so every mini-game
	/// built afterwards and every FX lookup uses the same instances. BuildMiniGame runs Build
	/// first, then wires the HUD, the board helpers, one rule node per RuleSelection value, the
	/// combo reactions, the screen labels and the camera, and finishes with the tutorial objects.
	/// Nodes the rest of the game looks up are passed to Kit.Claim with Link_ names.
	/// </summary>
	public static class BoardPrefabs
	{
		// The board's own prefabs, built once (pools and the FX table key on them).
		static GameObject s_fx, s_piece, s_space, s_border;

		/// <summary>
		/// Callers can reach the shared FX prefab without building a mini-game, because the getter
		/// runs Build first.
		/// </summary>
		public static GameObject FX { get { Build(); return s_fx; } }

		public static Main.PotionPopMinigame BuildMiniGame()
		{
			// Must come first: the fields below take s_space, s_border and s_piece, which would
			// still be null otherwise. A second call reuses those prefabs but builds a whole new
			// root tree.
			Build();
			// Every Node call makes a fresh object, so each call of this method builds its own
			// HUD, board and screen.
			GameObject root = Prefabs.Create("PotionPopMinigame");
			GameObject settings = Node(root, "SettingsButton"), mana = Node(root, "ManaBar");
			GameObject screen = Node(root, "GameScreen"), board = Node(root, "Board");
			GameObject rules = Node(board, "Rules"), display = Node(board, "Display"), grid = Node(display, "Grid"), pieces = Node(display, "Pieces");
			GameObject dim = Node(display, "Dim"), show = Node(display, "LastHurrah"), fx = Node(display, "FX");
			GameObject cam = Node(display, "BoardCamera"), uiFx = Node(root, "FXUI"), uiFront = Node(root, "FXUIFront");
			GameObject reactions = Node(board, "ComboReactions"), scoreLabel = Node(screen, "Score"), movesTarget = Node(screen, "MovesTarget");

			Kit.Claim(root, "Link_UIScreenRoot");
			settings.AddComponent<tk2dUIItem>();
			settings.AddComponent<BoxCollider>();
			Main.PotionPopMinigame game = root.AddComponent<Main.PotionPopMinigame>();
			Kit.Set(game, "m_settingsButton", settings.GetComponent<tk2dUIItem>());
			Kit.Set(game, "m_manaProgress", mana.AddComponent<tk2dUIProgressBar>());
			// The mana node holds the progress bar and is also the only object in the list that is
			// disabled when there is no mana to collect.
			Kit.Set(game, "m_disableTheseWhenNoManaToCollect", new[] { mana });

			// All board helpers sit as components on the one board node beside GameBoard, and the
			// fields below link them to each other.
			GameBoard gb = board.AddComponent<GameBoard>();
			LastHurrah hurrah = board.AddComponent<LastHurrah>();
			Digger digger = board.AddComponent<Digger>();
			PanicShuffler shuffler = board.AddComponent<PanicShuffler>();
			PieceCreationAlgorithms creator = board.AddComponent<PieceCreationAlgorithms>();
			SearchTools search = board.AddComponent<SearchTools>();
			ScoreCalculator scorer = board.AddComponent<ScoreCalculator>();
			DamagePatterns damage = board.AddComponent<DamagePatterns>();
			ComboTracker combos = board.AddComponent<ComboTracker>();
			BoardSpeechTriggers speech = board.AddComponent<BoardSpeechTriggers>();
			GameRuleSelection selection = rules.AddComponent<GameRuleSelection>();
			BoardDim boardDim = dim.AddComponent<BoardDim>();
			Kit.Claim(board, "Link_BoardController");

			ScoringData scoring = Resources.Load<ScoringData>("Scoring/DefaultScoring");
			Kit.Set(gb, "m_spacePrefab", s_space);
			Kit.Set(gb, "m_borderPrefab", s_border);
			// Cells of 92 units on nodes scaled so the board spans about 2 world units: pieces that fall below
			// ActivePiece.m_offScreenY (-1.1) re-enter at the top.
			Kit.Set(gb, "m_tileWidth", 92);
			Kit.Set(gb, "m_tileHeight", 92);
			// Grid and pieces share this scale, so pieces line up with their spaces: one 92-unit
			// cell is 92 × 0.0025 = 0.23 world units.
			grid.transform.localScale = pieces.transform.localScale = Vector3.one * 0.0025f;
			Kit.Set(gb, "m_scoringData", scoring);
			Kit.Set(gb, "m_gridLocationNode", grid.transform);
			Kit.Set(gb, "m_shuffler", shuffler);
			Kit.Set(gb, "m_matchableIsland", Islands());
			Kit.Set(gb, "m_ruleSelections", selection);
			Kit.Set(gb, "m_pieceCreator", creator);
			Kit.Set(gb, "m_damagePatterns", damage);
			Kit.Set(gb, "m_comboTracker", combos);
			Kit.Set(gb, "m_combinationData", Array.ConvertAll(new[] { "StripeStripe", "StripeBomb", "StripeRainbow", "BombBomb", "BombRainbow", "RainbowRainbow", "RainbowPlain" },
				n => Resources.Load<SpecialCombination>("Combinations/Combo_" + n)));
			Kit.Set(gb, "m_matchConsequences", Array.ConvertAll(new[] { "Match5Line", "Match5Shape", "Match4Line", "Match3" }, n => Resources.Load<MatchConsequence>("MatchConsequences/" + n)));
			Kit.Set(gb, "m_searchTools", search);
			Kit.Set(gb, "m_scoreCalculator", scorer);
			Kit.Set(gb, "m_gameScreen", screen.AddComponent<GameScreen>());
			Kit.Set(gb, "m_digger", digger);
			Kit.Set(gb, "m_boardSpeechTriggers", speech);
			// The four direct neighbours of a cell: left, right, down and up.
			Kit.Set(gb, "m_avoidOffsets", new[] { new GameBoard.Offset(-1, 0), new GameBoard.Offset(1, 0), new GameBoard.Offset(0, -1), new GameBoard.Offset(0, 1) });
			Kit.Set(shuffler, "m_board", gb);
			Kit.Set(search, "m_gameBoard", gb);
			Kit.Set(creator, "m_board", gb);
			Kit.Set(creator, "m_tilePrefab", s_piece);
			Kit.Set(creator, "m_pieceLocationNode", pieces.transform);
			Kit.Set(creator, "m_searchTools", search);
			Kit.Set(creator, "m_temporaryPieceScale", Vector3.one);
			Kit.Set(scorer, "m_scoreData", scoring);
			Kit.Set(hurrah, "m_board", gb);
			Kit.Set(hurrah, "m_searchTools", search);
			// Listed in the same order as the effect types on the next line: horizontal stripe
			// first, then vertical.
			Kit.Set(hurrah, "m_modifications", new PieceModificationReference[] { Mod("StripeHorizontalMod"), Mod("StripeVerticalMod") });
			Kit.Set(hurrah, "m_effectTypes", new[] { BoardEffects.EffectType.CreateStripeHorizontal, BoardEffects.EffectType.CreateSpriteVertical });
			Kit.Set(hurrah, "m_maxAtOnce", 3);
			Kit.Set(hurrah, "m_showHierarchy", show);
			Kit.Set(hurrah, "m_scoringSystem", scorer);
			// The last-hurrah display starts hidden.
			show.SetActive(false);
			Kit.Set(digger, "m_digPieceTypeREF", new PieceTypeReference(Resources.Load<PieceType>("Pieces/SoilPiece")));
			Kit.Set(damage, "m_verticalPieceModREF", Mod("StripeVerticalMod"));
			Kit.Set(damage, "m_horizontalPieceModREF", Mod("StripeHorizontalMod"));
			Kit.Set(damage, "m_glowingPieceModREF", Mod("BombMod"));
			Kit.Set(damage, "m_boardDim", boardDim);
			// An empty array, not null, so the speech triggers have no thresholds to check.
			Kit.Set(speech, "m_thresholds", new BoardSpeechTriggers.SpeechTriggerThreshold[0]);
			Kit.Set(boardDim, "m_dimActivateObject", dim);
			Kit.Set(boardDim, "m_minimumDimDisplay", 0.5f);
			Kit.Set(boardDim, "m_showDim", true);
			Kit.Clips(dim, 0.3f, "BoardDimUp", "BoardDimDown");

			foreach (GameRules.RuleSelection r in Enum.GetValues(typeof(GameRules.RuleSelection)))
			{
				GameObject node = Node(rules, r.ToString());
				// The component's class is looked up by name in the GameRules assembly: "GameRule"
				// plus the value's name, except OrderedSpecifiedMatches, which maps to
				// GameRuleOrderedExactHarvest. With throwOnError set, an enum value without a
				// matching class throws here.
				GameRules rule = (GameRules)node.AddComponent(typeof(GameRules).Assembly.GetType(r == GameRules.RuleSelection.OrderedSpecifiedMatches ? "GameRuleOrderedExactHarvest" : "GameRule" + r, true));
				Kit.Set(rule, "m_activeForRuleType", r);
				if (rule is GameRuleDig)
					Kit.Set(rule, "m_digger", digger);
				// Only the MultiPlayGather rule gets a gather panel, built on the root beside the
				// cauldron.
				GatherTypeDetails gather = rule is GameRuleMultiPlayGather ? Gather(root) : null;
				if (gather != null)
					Kit.Set(rule, "m_gatherDetails", gather);
				// The displays reading the board's rule data sit in the rule's GameModeUI panel, shown once a board is set up.
				if (r != GameRules.RuleSelection.Endless)
				{
					GameObject mode = Node(screen, r + "Mode");
					Kit.Set(mode.AddComponent<GameModeUI>(), "m_ruleSet", r);
					// Each mode panel gets a moves label that starts hidden.
					Label(Node(mode, "Moves"), GameGUIValue.ValueToDisplay.NumberOfMovesRemaining, "Moves {0}").SetActive(false);
					ModeDisplays(mode, rule, gb, gather);
				}
				// Only the Harvest, Clear and ordered rule nodes get link names.
				if (r == GameRules.RuleSelection.Harvest || r == GameRules.RuleSelection.Clear)
					Kit.Claim(node, "Link_" + r + "Rule");
				if (r == GameRules.RuleSelection.OrderedSpecifiedMatches)
					Kit.Claim(node, "Link_OrderedRule");
			}

			// Seven combos, each loaded from "Combos/" plus the colour plus "Combo", for example
			// "Combos/RedCombo".
			Kit.Set(combos, "m_validCombosREF", Array.ConvertAll(new[] { "Red", "Green", "Blue", "Yellow", "Orange", "Purple", "White" },
				c => new ComboHarvestableReference(Resources.Load<ComboHarvestable>("Combos/" + c + "Combo"))));
			Kit.Set(combos, "m_ruleSelection", selection);
			Kit.Set(combos, "m_comboCauldron", Cauldron(Node(root, "Cauldron")));
			// One reaction node per result type. Each reaction type names its own target field:
			// moves reactions fly to movesTarget and the points reaction flies to the score label.
			// The currency reaction gets no board.
			Kit.Set(combos, "m_reactionTypes", new ComboReaction[]
			{
				Reaction<AddMovesComboReaction>(reactions, ComboHarvestable.ComboResultType.AddMoves, gb, "m_movesTarget", movesTarget.transform),
				Reaction<AddExtremeMovesComboReaction>(reactions, ComboHarvestable.ComboResultType.AddExtremeMoves, gb, "m_movesTarget", movesTarget.transform),
				Reaction<ScoreBonusComboReaction>(reactions, ComboHarvestable.ComboResultType.AddPoints, gb, "m_scoreTarget", scoreLabel.transform),
				Reaction<DestroyBlockerComboReaction>(reactions, ComboHarvestable.ComboResultType.RemoveBlockers, gb, null, null),
				Reaction<SpawnSpecialComboReaction>(reactions, ComboHarvestable.ComboResultType.AddSpecials, gb, null, null),
				Reaction<EarnCurrencyComboReaction>(reactions, ComboHarvestable.ComboResultType.AddBeans, null, null, null),
				Reaction<WinterSpecialComboReaction>(reactions, ComboHarvestable.ComboResultType.SpecialEventCombo, gb, "m_movesTarget", movesTarget.transform),
			});

			// GameScreen was already added at the m_gameScreen assignment, so GetComponent returns
			// that same instance.
			screen.AddComponent<UIScreen>();
			Kit.Set(screen.GetComponent<GameScreen>(), "m_boardDisplay", display);
			Kit.Set(screen.GetComponent<GameScreen>(), "m_gameBoard", gb);
			Kit.Claim(screen, "Link_GameScreen");
			Label(scoreLabel, GameGUIValue.ValueToDisplay.PlayerCurrentScore, "Score {0}");
			GameObject levelName = Node(screen, "LevelName"); // the level's name from its text format
			// Both fields are set on the same LevelLabel.
			Kit.Set(levelName.AddComponent<LevelLabel>(), "m_textMesh", levelName.AddComponent<tk2dTextMesh>()).Set("m_board", gb);

			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			// An orthographic size of 2 shows 4 world units from top to bottom, which leaves room
			// around a board of about 2 units.
			camera.orthographicSize = 2f;
			cam.tag = "MainCamera";
			cam.transform.localPosition = new Vector3(0f, 0f, -10f);
			// One camera serves as both the game camera and the UI camera.
			Kit.Claim(cam, "Link_GameCamera");
			Kit.Claim(cam, "Link_UICamera");
			Kit.Claim(fx, "Link_FXGame");
			Kit.Claim(uiFx, "Link_FXUI");
			Kit.Claim(uiFront, "Link_FXUIFront");
			// The tutorial objects are built last, once the root, display and camera exist.
			TutorialPrefabs.Build(root, display, cam);
			return game;
		}

		static void Build()
		{
			// Only s_fx is checked, because one pass assigns all four prefabs.
			if (s_fx != null)
				return;
			s_fx = Prefabs.Create("BoardFX");
			// The shared FX burst uses pooling; the cauldron's bursts are built with pooling off.
			Burst(s_fx.AddComponent<FXBurst>(), true);

			s_piece = Prefabs.Create("Piece");
			// The order matters: the first four parts feed the four sprite fields in the loop
			// below, index 4 holds the boost renderer and index 5 the 3D root.
			GameObject[] parts = { Node(s_piece, "Sprite"), Node(s_piece, "Special"), Node(s_piece, "Behaviour"), Node(s_piece, "BehaviourBehind"), Node(s_piece, "Boost"), Node(s_piece, "Model") };
			ActivePiece piece = s_piece.AddComponent<ActivePiece>();
			Kit.Clips(s_piece, 0.2f, "Standard", "PieceDropping", "PieceLand", "PieceDestroy", "PieceBump");
			string[] sprites = { "m_texture", "m_additionalTexture", "m_behModTexture", "m_behModBehindTexture" };
			for (int i = 0; i < 4; i++)
				Kit.Set(piece, sprites[i], Sprite(parts[i]));
			Kit.Set(piece, "m_boostIndicatorRenderer", parts[4].AddComponent<MeshRenderer>());
			Kit.Set(piece, "m_3dHierarchyRoot", parts[5].transform);
			Kit.Set(piece, "m_destroyDuration", 0.2f);
			// Flat curves that stay at 1 from time 0 to 1, so drops and moves are not eased.
			foreach (string f in new[] { "m_dropCurve", "m_standardMovementCurve", "m_accelerationMultiplier" })
				Kit.Set(piece, f, new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));

			s_space = Prefabs.Create("Space");
			GameObject spaceSprite = Node(s_space, "Sprite");
			GameBoardSpace space = s_space.AddComponent<GameBoardSpace>();
			// The tk2dUIItem is shared: DragCalculator and the space both get the same item, and
			// the BoxCollider sits on the same object.
			tk2dUIItem item = s_space.AddComponent<tk2dUIItem>();
			DragCalculator drag = s_space.AddComponent<DragCalculator>();
			s_space.AddComponent<BoxCollider>();
			Kit.Set(drag, "m_uiItem", item);
			Kit.Set(space, "m_texture", Sprite(spaceSprite));
			Kit.Set(space, "m_minDragDist", 0.1f);
			Kit.Set(space, "m_uiItem", item);
			Kit.Set(space, "m_dragCalculator", drag);

			s_border = Prefabs.Create("Border");
			GameObject edge = Node(s_border, "Edge"), corner = Node(s_border, "Corner");
			BorderRenderer border = s_border.AddComponent<BorderRenderer>();
			Kit.Set(border, "m_borderSpriteFormat", "Border{0}");
			Kit.Set(border, "m_cornerSpriteFormat", "Corner{0}");
			Kit.Set(border, "m_borderSprite", new tk2dSprite[] { Sprite(edge), Sprite(corner) });
			Kit.Set(border, "m_borderRenderer", new Renderer[] { edge.GetComponent<Renderer>(), corner.GetComponent<Renderer>() });
			// Sixteen flags where only index 0 is false. The secondary set gets a clone, so the
			// two arrays can change separately.
			bool[] shown = new bool[16];
			for (int i = 1; i < 16; i++)
				shown[i] = true;
			Kit.Set(border, "m_primaryEnabledValues", shown);
			Kit.Set(border, "m_secondaryEnabledValues", shown.Clone());
		}

		// Moves that complete a line: the two matching cells around a piece that moves one step (GameBoard.cs:1967-2030).
		static GameBoard.MatchableIsland[] Islands()
		{
			// Each row holds two offsets (dx1, dy1, dx2, dy2). The first four rows are straight
			// runs, for example {0, 2, 0, 3} for the cells at y+2 and y+3. The next six are
			// vertical pairs one column over, and the last six are horizontal pairs one row over:
			// sixteen islands in all.
			int[][] o =
			{
				new[] { 0, 2, 0, 3 }, new[] { 0, -2, 0, -3 }, new[] { 2, 0, 3, 0 }, new[] { -2, 0, -3, 0 },
				new[] { 1, 1, 1, 2 }, new[] { 1, -1, 1, -2 }, new[] { 1, -1, 1, 1 }, new[] { -1, 1, -1, 2 }, new[] { -1, -1, -1, -2 }, new[] { -1, -1, -1, 1 },
				new[] { 1, 1, 2, 1 }, new[] { -1, 1, -2, 1 }, new[] { -1, 1, 1, 1 }, new[] { 1, -1, 2, -1 }, new[] { -1, -1, -2, -1 }, new[] { -1, -1, 1, -1 },
			};
			// ConvertAll keeps the row order.
			return Array.ConvertAll(o, a => new GameBoard.MatchableIsland { m_offsets = new[] { new GameBoard.Offset(a[0], a[1]), new GameBoard.Offset(a[2], a[3]) } });
		}

		static T Reaction<T>(GameObject parent, ComboHarvestable.ComboResultType type, GameBoard gb, string target, Transform to) where T : ComboReaction
		{
			// Each reaction gets its own child node, named after its class.
			T r = Node(parent, typeof(T).Name).AddComponent<T>();
			Kit.Set(r, "m_resultType", type);
			if (gb != null)
				Kit.Set(r, "m_gameBoard", gb);
			// The FX field goes by either name. When neither exists, the reaction gets no FX
			// prefab.
			FieldInfo fx = Kit.Field(typeof(T), "m_fxPrefab") ?? Kit.Field(typeof(T), "m_effectPrefab");
			if (fx != null)
				fx.SetValue(r, s_fx);
			if (target != null)
				Kit.Set(r, target, to);
			if (r is DestroyBlockerComboReaction)
			{
				Kit.Set(r, "m_blockersToDestroyREF", new[] { new BehaviourModificationReference(Resources.Load<BehaviourModification>("Behaviours/WebBlocker")) });
				Kit.Set(r, "m_piecesToDestroyREF", new[] { new PieceTypeReference(Resources.Load<PieceType>("Pieces/RockPiece")) });
			}
			if (r is SpawnSpecialComboReaction)
				Kit.Set(r, "m_specialsREF", new PieceModificationReference[] { Mod("StripeHorizontalMod"), Mod("StripeVerticalMod"), Mod("BombMod") });
			if (r is WinterSpecialComboReaction)
				Kit.Set(r, "m_rainbowPiece", new PieceTypeReference(Resources.Load<PieceType>("Pieces/RainbowPiece"))).Set("m_trickOrTreatSpinner", Spinner())
					.Set("m_chanceSetUp", new[] { new WinterSpecialComboReaction.ChanceSetUp { m_result = WinterSpecialComboReaction.ChanceResult.Rainbows, m_numberGiven = 2, m_chanceAmt = 1, m_spinnerAngles = new float[0] } });
			return r;
		}

		// The winter special's spinner: its wheel turns between its on and off clips, then it goes.
		static GameObject Spinner()
		{
			// Each call makes a new spinner, one for each winter reaction built.
			GameObject go = Prefabs.Create("Spinner");
			// Kit.Clips returns the Animation, and the on and off clips are then read from it by
			// name.
			Animation anim = Kit.Clips(go, 0.3f, "SpinnerOn", "SpinnerOff");
			Kit.Set(go.AddComponent<SpecialComboSpinner>(), "m_spinTimeMinimum", 1f).Set("m_spinTimeMaximum", 1.5f).Set("m_completeBeforeEndTime", 0.3f)
				.Set("m_transformToRotate", Node(go, "Wheel").transform).Set("m_rotationCompletionCurve", Kit.Curve(1f))
				.Set("m_onAnim", anim.GetClip("SpinnerOn")).Set("m_offAnim", anim.GetClip("SpinnerOff")).Set("m_onAnimDelay", 0.3f).Set("m_offAnimDelay", 0.3f);
			return go;
		}

		// The cauldron HUD character: every serialized part gets a placeholder child (sprites, renderers, particles,
		// flash/smoke effects, the bolt source), the clips go on its Animation.
		static ComboCauldronCharacter Cauldron(GameObject go)
		{
			Animation anim = go.AddComponent<Animation>();
			ComboCauldronCharacter c = go.AddComponent<ComboCauldronCharacter>();
			// Walks the class and its base classes up to MonoBehaviour. DeclaredOnly makes each
			// field come up only once, in the class that declares it.
			for (Type t = typeof(ComboCauldronCharacter); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft;
					// Fields without SerializeField are skipped. SetFXProperty fields get an empty
					// array instead of a part.
					if (!f.IsDefined(typeof(SerializeField), false) || et == typeof(SetFXProperty))
					{
						if (et == typeof(SetFXProperty))
							f.SetValue(c, new SetFXProperty[0]);
						continue;
					}
					object v = null;
					if (ft == typeof(AnimationClip))
					{
						// The name drops the first two characters, so a field m_foo gives a clip
						// "foo" 0.5 seconds long, added to the Animation under that name.
						AnimationClip clip = new AnimationClip { name = f.Name.Substring(2), length = 0.5f };
						anim.AddClip(clip, clip.name);
						v = clip;
					}
					else if (ft == typeof(string))
						v = "CAULDRON_" + f.Name.Substring(2).ToUpperInvariant();
					else if (et.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(et))
					{
						// Plain classes are created even with a non-public constructor, and each
						// of their non-public instance fields is set to "Cauldron_" plus its name.
						v = Activator.CreateInstance(ft, true);
						foreach (FieldInfo n in ft.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
							n.SetValue(v, "Cauldron_" + n.Name);
					}
					else if (typeof(Component).IsAssignableFrom(et))
					{
						// Component fields get a child named after the field. Sprites and
						// renderers get a MeshRenderer first. Base types are swapped for concrete
						// ones: tk2dBaseSprite becomes tk2dSprite, Renderer becomes MeshRenderer
						// and FXTrigger becomes FXBurst. A Transform field takes the child's own
						// transform.
						GameObject part = Node(go, f.Name.Substring(2));
						if (typeof(tk2dBaseSprite).IsAssignableFrom(et) || typeof(Renderer).IsAssignableFrom(et))
							part.AddComponent<MeshRenderer>();
						Component comp = et == typeof(Transform) ? part.transform : part.AddComponent(et == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : et == typeof(Renderer) ? typeof(MeshRenderer) : et == typeof(FXTrigger) ? typeof(FXBurst) : et);
						if (comp is FXBurst)
							Burst((FXBurst)comp, false);
						// Array fields get a one-element array that holds the new component.
						if (ft.IsArray)
						{
							Array a = Array.CreateInstance(et, 1);
							a.SetValue(comp, 0);
							v = a;
						}
						else
							v = comp;
					}
					// Field types that match no branch keep their default value.
					if (v != null)
						f.SetValue(c, v);
				}
			return c;
		}

		// Each mode's own displays, hidden until its board is set up: the score target, clear's uncleared spaces, dig's depth,
		// ordered's progress and next targets, harvest's target rows, and the count gathered (the gather panel's counter).
		static void ModeDisplays(GameObject mode, GameRules rule, GameBoard gb, GatherTypeDetails gather)
		{
			// Whichever display is stored in node gets hidden at the end. The ordered mode's
			// Orders label is hidden on its own line, since node moves on to Targets.
			GameObject node = null;
			switch (rule.GetRuleType())
			{
				case GameRules.RuleSelection.ScoreMoveLimit:
					node = Label(Node(mode, "Target"), GameGUIValue.ValueToDisplay.PlayerTargetScore, "Target {0}");
					break;
				case GameRules.RuleSelection.Clear:
					node = Label(Node(mode, "Uncleared"), GameGUIValue.ValueToDisplay.NumberOfUnclearedPiecesRemaining, "Uncleared {0}");
					break;
				case GameRules.RuleSelection.Dig:
					node = Label(Node(mode, "Depth"), GameGUIValue.ValueToDisplay.DigDepthTargetCurrentCombo, "Depth {0}/{1}");
					break;
				case GameRules.RuleSelection.OrderedSpecifiedMatches:
					Label(Node(mode, "Orders"), GameGUIValue.ValueToDisplay.OrderTargetAndProgress, "Orders {0}/{1}").SetActive(false);
					node = Node(mode, "Targets");
					// Ordered rows get no count format, so they have no counter; their grid has 3
					// columns, where harvest's has 4.
					Kit.Set(node.AddComponent<ShowOrderedHarvestDetails>(), "m_harvestDetailsPrefab", HarvestRow(null)).Set("m_boardController", gb)
						.Set("m_orderedHarvestController", rule).Set("m_layoutGrid", Grid(node, 3));
					break;
				case GameRules.RuleSelection.Harvest:
					node = Node(mode, "Targets");
					Kit.Set(node.AddComponent<ShowHarvestDetails>(), "m_harvestDetailsPrefab", HarvestRow("{0} left")).Set("m_layoutGrid", Grid(node, 4));
					break;
				case GameRules.RuleSelection.MultiPlayGather:
					node = Node(mode, "Gathered");
					// The gather panel itself is the counter source that feeds this display.
					Counter(node, "Gathered {0}", gather);
					break;
			}
			if (node != null)
				node.SetActive(false);
		}

		// A harvest target's row: its piece's icon, and (with a format) the count left, read from the row's counter.
		static GameObject HarvestRow(string format)
		{
			// Every call makes a fresh row prefab, one for each panel that shows rows.
			GameObject row = Prefabs.Create("TargetRow"), count = Node(row, "Count");
			HarvestTypeDetails details = row.AddComponent<HarvestTypeDetails>();
			Kit.Set(details, "m_detailsLabel", count.AddComponent<tk2dTextMesh>()).Set("m_nameLabel", Node(row, "Name").AddComponent<tk2dTextMesh>())
				.Set("m_typeSprite", Sprite(Node(row, "Icon"))).Set("m_tickSprite", Node(row, "Tick")).Set("m_detailsBackground", Node(row, "Background"));
			if (format != null)
				Counter(count, format, details);
			return row;
		}

		static void Counter(GameObject go, string format, SmartCounterFetch counter)
		{
			// Reuses a text mesh the node already has, such as a harvest row's count label, and
			// adds one only when there is none.
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>() ?? go.AddComponent<tk2dTextMesh>();
			Kit.Set(go.AddComponent<SmartCounterDisplay>(), "m_textMesh", text).Set("m_format", format).Set("m_rampToTime", 0.3f).Set("m_smartCounter", counter);
		}

		static LayoutGrid Grid(GameObject go, int columns)
		{
			// Every cell is 100 by 100.
			return Kit.Set(go.AddComponent<LayoutGrid>(), "m_numberOfColumns", columns).Set("m_cellDimensions", new Vector2(100f, 100f));
		}

		// The gather-mode HUD panel (a progress bar, reward tier marks and target icons) on the mini-game itself, beside
		// the cauldron and mana bar: awake when the board sets it up, before the game screen is shown.
		static GatherTypeDetails Gather(GameObject root)
		{
			// The panel hangs on the mini-game root, not on the game screen, while the item and
			// reward rows are separate prefab objects.
			GameObject panel = Node(root, "Gather"), bar = Node(panel, "Progress"), items = Node(panel, "Targets"), rewards = Node(panel, "Rewards");
			GameObject item = Prefabs.Create("GatherItem"), reward = Prefabs.Create("RewardItem"), earnt = Node(reward, "Earnt");
			Kit.Set(item.AddComponent<GatherDetailsItem>(), "m_typeSprite", Sprite(Node(item, "Icon")));
			Kit.Set(reward.AddComponent<DailyChallengeRewardItem>(), "m_earntHierarchy", earnt);
			Kit.Set(items.AddComponent<FixedLayout>(), "m_numberOfColumns", 4).Set("m_cellDimensions", new Vector2(100f, 100f));
			GatherTypeDetails details = panel.AddComponent<GatherTypeDetails>();
			Kit.Set(details, "m_progressBar", bar.AddComponent<tk2dUIProgressBar>());
			Kit.Set(details, "m_rampTime", 0.5f);
			Kit.Set(details, "m_gatherDetailItemPrefab", item);
			Kit.Set(details, "m_gatherItemParentTransform", items.transform);
			Kit.Set(details, "m_rewardItemPrefab", reward);
			Kit.Set(details, "m_rewardItemParentTransform", rewards.transform);
			return details;
		}

		static void Burst(FXBurst burst, bool pooled)
		{
			// Empty arrays leave the burst with no particles, property setters or animations to
			// play.
			foreach (string f in new[] { "m_particlesChargeBurst", "m_particlesChargeLoop", "m_particlesBurst" })
				Kit.Set(burst, f, new ParticleSystemHelper[0]);
			Kit.Set(burst, "m_fxPropertySetters", new SetFXProperty[0]);
			Kit.Set(burst, "m_animationsToPlay", new Animation[0]);
			Kit.Set(burst, "m_returnToPoolDelay", 0.5f);
			// When pooling is on, the burst goes back to the pool 0.5 seconds after it plays.
			Kit.Set(burst, "m_usePooling", pooled);
		}

		static GameObject Label(GameObject go, GameGUIValue.ValueToDisplay value, string format)
		{
			// Returns the node rather than the component, so callers can hide it or pass it on.
			GameGUIValue v = go.AddComponent<GameGUIValue>();
			Kit.Set(v, "m_label", go.AddComponent<tk2dTextMesh>());
			Kit.Set(v, "m_valueToDisplay", value);
			Kit.Set(v, "m_format", format);
			return go;
		}

		static PieceModificationReference Mod(string name)
		{
			// Loads the named asset from the Modifications folder under Resources.
			return new PieceModificationReference(Resources.Load<PieceModification>("Modifications/" + name));
		}

		static tk2dSprite Sprite(GameObject go)
		{
			// The MeshRenderer goes on before the sprite, so the tk2dSprite finds a renderer on
			// its object.
			go.AddComponent<MeshRenderer>();
			return go.AddComponent<tk2dSprite>();
		}

		internal static GameObject Node(GameObject parent, string name)
		{
			GameObject go = Prefabs.Create(name);
			// With worldPositionStays false, the child keeps its local position and scale as
			// created, so it ends up inside the parent's scale, as the grid's pieces and spaces
			// do.
			go.transform.SetParent(parent.transform, false);
			return go;
		}
	}
}
