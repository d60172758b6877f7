// The start's stand-in for what the editor wired by hand in the match's scenes (Game, AfterMatchSummary, Stats,
// IndividualStats): the two teams with their players and parts, the scene's own objects that the match's classes
// reference (pause, popups, challenge, coach time, break, substitutions, debug panel) and the buttons whose clicks
// were set in the editor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Legacy.TeamsAndContenders;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	internal static class MatchScenes
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// A team's players as the editor placed them: one per saved player with a starting position (7 on court
		// positions and the 5 reserves).
		private const int ContendersPerTeam = 12;

		/// <summary>
		/// The match scene's objects, in the order they wake: the ball before the rules' initializer (with the two
		/// teams), whose Awake loads a saved match.
		/// </summary>
		internal static readonly string[] GameClasses =
		{
			"Legacy.GameManager", "Legacy.TeamsAndContenders.SkeletonObjects", "Legacy.TeamsAndContenders.BallScript", "Match.MatchRulesInitializer", "Match.StadiumPresentation",
			"Legacy.TeamsAndContenders.MatchDetailsScript", "UI.InGame.InGameScoresView",
			"BallShadowScript", "BallPhysics.BallPhysicsUnity", "Legacy.TeamsAndContenders.BallMaterial", "Arrow.PlayerArrowPool",
			"Legacy.TeamsAndContenders.NetScript", "Legacy.TeamsAndContenders.ArenaScript", "Legacy.TeamsAndContenders.AntennaScript",
			"Stadium.Stadium", "CameraUtils.CameraOperator", "Legacy.TeamsAndContenders.CrosshairsManager",
			"Legacy.GameScene.PauseManager", "Legacy.GameScene.MatchPopupManager", "Legacy.GameScene.PointPopupManager",
			"Legacy.TeamsAndContenders.ChallengeScript", "Legacy.GameScene.CoachTimeManager", "Legacy.GameScene.CoachTimeStartingPopupManager",
			"Legacy.GameScene.CoachTimeIndicatorManager", "Legacy.GameScene.BreakPopupManager", "Legacy.TeamsAndContenders.PlayerChangesScript",
			"Legacy.TeamsAndContenders.ChangePopupManager", "Match.ShopFromMatchHelper", "Match.EffectsStoreFromMatchHelper", "UI.DebugUI.DebugPanel", "UI.Popups.PopupView",
		};

		// A team's play parts: the user's (lower) team and, in single play, the AI's (upper) team.
		private static readonly string[] UserParts =
		{
			"TeamGamePlayServeUser", "TeamGamePlayDefenseUser", "TeamGamePlayPassUser", "TeamGamePlayStrikeUser",
			"TeamPlayBlockController", "TeamChallengeDecision",
		};

		private static readonly string[] AiParts =
		{
			"Ai.TeamGamePlayServeAI", "TeamGamePlayDefenseUser", "Ai.TeamGamePlayPassAI", "Ai.TeamGamePlayStrikeAI",
			"TeamAIBlockController", "TeamAIChallengeDecision",
		};

		internal static void Arrange(SceneName scene, Dictionary<string, Component> created)
		{
			switch (scene)
			{
				case SceneName.Game:
				case SceneName.GameMultiplayer:
					Link(created);
					ArrangeGame(created);
					break;
				case SceneName.AfterMatchSummary:
					// The stats button; a score label per set for each team; the skill rows' stars.
					var l_summary = (UI.AfterMatchSummary.AfterMatchSummaryManager)created["AfterMatchSummaryManager"];
					Button(l_summary.gameObject, "statsButton", l_summary.OnStatsButtonClick);
					Labels(created["AfterMatchSummarySetTable"], "_setsTeamA", 5);
					Labels(created["AfterMatchSummarySetTable"], "_SetsTeamB", 5);
					SceneObjects.Stars(created);
					break;
				case SceneName.Stats:
					var l_stats = (UI.Stats.StatsSceneManager)created["StatsSceneManager"];
					Button(l_stats.gameObject, "individualLeftButton", l_stats.OnIndividualLeftClick);
					Button(l_stats.gameObject, "individualRightButton", l_stats.OnIndividualRightClick);
					break;
				case SceneName.IndividualStats:
					// A row per player of the team's line-up (its twelve players).
					Component l_content = SceneObjects.Field<Component>(created["IndividualStatsSceneManager"], "_individualStatsContentManager");
					var l_rows = new UI.Stats.StatsRow[ContendersPerTeam];
					for (int l_row = 0; l_row < l_rows.Length; l_row++)
					{
						var l_rowObject = new GameObject("row" + (l_row + 1), typeof(RectTransform));
						l_rowObject.transform.SetParent(l_content.transform, false);
						l_rows[l_row] = l_rowObject.AddComponent<UI.Stats.StatsRow>();
						SceneObjects.Fill(l_rows[l_row], 1);
					}
					SceneObjects.Field<UI.Stats.StatsRow[]>(l_content, "_statsRows")[0].gameObject.SetActive(false);
					SceneObjects.SetField(l_content, "_statsRows", l_rows);
					break;
			}
		}

		private static void ArrangeGame(Dictionary<string, Component> created)
		{
			// The arrow pool's prefab: an object in no scene carrying the arrow.
			GameObject l_arrow = AssetBundle.LoadFromFile("prefabs").LoadAsset<GameObject>("ContenderArrow");
			SceneObjects.Fill(l_arrow.AddComponent<ContenderArrow>(), 1);
			SceneObjects.SetField(created["PlayerArrowPool"], "_arrowPrefab", l_arrow);
			SceneObjects.Field<Camera>(created["CameraOperator"], "_camera").gameObject.tag = "MainCamera";
			// The crosshairs' prefabs: the one the player drags (its touch, on its collider, drives its drag; the
			// networked match tells it whose it is) and the one that only shows.
			Component l_crosshairs = created["CrosshairsManager"];
			foreach (var l_prefab in new[] { ("_prefabCrosshairDrag", typeof(CrosshairDragController)), ("_rotatedPrefabCrosshairDrag", typeof(CrosshairDragController)), ("_prefabCrosshairRenderer", typeof(CrosshairRendererBase)) })
			{
				SceneObjects.Field<GameObject>(l_crosshairs, l_prefab.Item1).SetActive(false);
				GameObject l_crosshair = AssetBundle.LoadFromFile("prefabs").LoadAsset<GameObject>(l_prefab.Item2.Name);
				if (l_prefab.Item2 == typeof(CrosshairDragController))
				{
					var l_touch = l_crosshair.AddComponent<TouchUserInfo>();
					SceneObjects.SetField(l_touch, "_collider", l_crosshair.AddComponent<SphereCollider>());
					l_touch.IsTeamDown = true;
					SceneObjects.Fill(Part(l_crosshair, typeof(Drag)), 1);
				}
				SceneObjects.Fill(Part(l_crosshair, l_prefab.Item2), 1);
				SceneObjects.SetField(l_crosshairs, l_prefab.Item1, l_crosshair);
			}
			// The intro's skip button.
			SceneObjects.Field<GameObject>(created["StadiumPresentation"], "_buttonSkip").AddComponent<Button>();

			// The multiplayer match has its own pause (MultiScenes), and no debug panel.
			if (created.ContainsKey("PauseManager"))
			{
				ArrangePause(created["PauseManager"], created["DebugPanel"]);
			}
			ArrangeManagers(created);

			// The set and match popup, hidden until a set or the match ends, with its confirm button; the point
			// popup it waits for is the point popup manager's.
			var l_matchPopup = (Legacy.GameScene.MatchPopupManager)created["MatchPopupManager"];
			var l_popup = SceneObjects.Field<GameObject>(l_matchPopup, "_popupObj");
			l_popup.SetActive(false);
			Button(l_popup, "confirmButton", l_matchPopup.OnConfirmButtonClick);
			SceneObjects.Field<GameObject>(l_matchPopup, "_pointPopupObj").SetActive(false);
			SceneObjects.SetField(l_matchPopup, "_pointPopupObj", SceneObjects.Field<GameObject>(created["PointPopupManager"], "_popupObject"));
			SceneObjects.Field<GameObject>(created["PointPopupManager"], "_popupObject").SetActive(false);
		}

		/// <summary>
		/// The match's managers: the shop's and the break's pause button is the pause manager's; their
		/// popups, each holding its labels and buttons, start hidden (the challenge's canvas is hidden by its own
		/// Start).
		/// </summary>
		private static void ArrangeManagers(Dictionary<string, Component> created)
		{
			var l_pauseButton = SceneObjects.Field<Button>(created.ContainsKey("PauseManager") ? created["PauseManager"] : created["PauseManagerMulti"], "_pauseButton");
			SceneObjects.Field<Button>(created["ShopFromMatchHelper"], "_pauseButton").gameObject.SetActive(false);
			SceneObjects.SetField(created["ShopFromMatchHelper"], "_pauseButton", l_pauseButton);
			SceneObjects.SetField(created["ShopFromMatchHelper"], "_matchSceneCamera", SceneObjects.Field<Camera>(created["CameraOperator"], "_camera"));

			Component l_challenge = created["ChallengeScript"];
			Panel(l_challenge, SceneObjects.Field<Canvas>(l_challenge, "_challengeCanvas").gameObject, "_challengeButton", "_challengeInfoCount", "_progressAnimator");
			Component l_coachTime = created["CoachTimeManager"];
			Panel(l_coachTime, SceneObjects.Field<GameObject>(l_coachTime, "_viewContent"), "_contenderTeamFlag", "_contenderTeamName", "_leftTrainerTime", "_trainerTalkPrice", "_slotsOverlay").SetActive(false);
			Button(SceneObjects.Field<GameObject>(l_coachTime, "_viewContent"), "backButton", ((Legacy.GameScene.CoachTimeManager)l_coachTime).OnBackBtnClick);
			ArrangeCoachTime(l_coachTime);
			var l_break = (Legacy.GameScene.BreakPopupManager)created["BreakPopupManager"];
			Panel(l_break, l_break.BreakAdsPopup, "BreakSkipPriceText", "BreakTalkAdsRewardsStars", "BreakTalkPriceNewText", "BreakAdsButton", "BreakNoAdsButton", "TrainerExperienceText").SetActive(false);
			Button(l_break.BreakAdsPopup, "talkButton", l_break.OnNewTalkBtnClick);
			Button(l_break.BreakAdsPopup, "skipButton", l_break.OnNewSkipBtnClick);
			l_break.BreakAdsButton.onClick.AddListener(l_break.OnNewAdsBtnClick);
			l_break.BreakNoAdsButton.onClick.AddListener(l_break.OnNoAdsButtonClick);
			Button(l_break.BreakAdsPopup, "trainerExperienceButton", l_break.OnTrainerExperienceBarBtnClick);
			Button(l_break.ExperiencePopup, "shopButton", l_break.OnShopBtnClick);
			Button(l_break.ExperiencePopup, "experienceAdsButton", l_break.OnExperienceAdsBtnClick);
			Button(l_break.ExperiencePopup, "closeButton", l_break.OnAdsCloseClicked);
			l_break.ExperiencePopup.transform.SetParent(l_break.Canvas.transform, false);
			l_break.BreakAdsPopup.transform.SetParent(l_break.Canvas.transform, false);
			l_break.ExperiencePopup.SetActive(false);
			// The extra challenge's popup (bought with stars, an advert or skipped) and its no-advert notice.
			var l_challengeScript = (ChallengeScript)l_challenge;
			Component l_experience = SceneObjects.Field<Component>(l_challenge, "_challengeExperience");
			GameObject l_extra = SceneObjects.Field<GameObject>(l_experience, "_extraChallengePopupObject");
			l_extra.SetActive(false);
			Button(l_extra, "challengeFromStarsButton", l_challengeScript.OnChallangeFromStarsBtnClick);
			Button(l_extra, "skipButton", l_challengeScript.OnSkipBtnClick);
			Button(l_extra, "adsButton", l_challengeScript.OnAdsBtnClick);
			Button(l_extra, "noAdsButton", l_challengeScript.OnNoAdsBtnClick);
			Button(l_extra, "academyButton", l_challengeScript.OnAcademyBtnClick);
			GameObject l_noAds = SceneObjects.Field<GameObject>(l_experience, "_noAdsPopupObj");
			Button(l_noAds, "noAdsConfirmButton", l_challengeScript.OnNoAdsConfirmBtnClick);
			l_noAds.SetActive(false);
			Panel(l_experience, SceneObjects.Field<Canvas>(l_experience, "_challengePopupCanvas").gameObject, "_extraChallengePopupObject", "_noAdsPopupObj").SetActive(false);
			l_break.PauseButton.SetActive(false);
			l_break.PauseButton = l_pauseButton.gameObject;
			Component l_change = created["ChangePopupManager"];
			Panel(l_change, SceneObjects.Field<GameObject>(l_change, "_popupObject"), "_singleChangePanel", "_multiChangePanel", "_tobBarTitle", "_contenderInName", "_contenderOutName", "_multipleChangeText").SetActive(false);
			ArrangeSubstitutions(created["PlayerChangesScript"]);
		}

		/// <summary>
		/// The time-out's panel: four talk slots (each a button, with its icon) and a card per court position.
		/// </summary>
		private static void ArrangeCoachTime(Component coachTime)
		{
			GameObject l_view = SceneObjects.Field<GameObject>(coachTime, "_viewContent");
			SceneObjects.Field<Legacy.GameScene.CoachTimeUISlot[]>(coachTime, "_slots")[0].gameObject.SetActive(false);
			SceneObjects.Field<Legacy.GameScene.CoachTimePlayer[]>(coachTime, "_players")[0].gameObject.SetActive(false);
			var l_slots = new Legacy.GameScene.CoachTimeUISlot[4];
			for (int l_index = 0; l_index < l_slots.Length; l_index++)
			{
				var l_slotObject = new GameObject("talkSlot" + (l_index + 1), typeof(RectTransform));
				l_slotObject.transform.SetParent(l_view.transform, false);
				l_slots[l_index] = l_slotObject.AddComponent<Legacy.GameScene.CoachTimeUISlot>();
				SceneObjects.SetField(l_slots[l_index], "_coachTimeManager", coachTime);
				SceneObjects.Fill(l_slots[l_index], 1);
				l_slotObject.AddComponent<Button>().onClick.AddListener(l_slots[l_index].OnSlotBtnClick);
			}
			SceneObjects.SetField(coachTime, "_slots", l_slots);
			SceneObjects.SetField(coachTime, "_slotsIcon", Enumerable.Range(1, 4).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray());
			var l_players = new Legacy.GameScene.CoachTimePlayer[6];
			for (int l_index = 0; l_index < l_players.Length; l_index++)
			{
				var l_playerObject = new GameObject("coachTimePlayer" + (PositionInMatch.FL + l_index), typeof(RectTransform));
				l_playerObject.transform.SetParent(l_view.transform, false);
				l_players[l_index] = l_playerObject.AddComponent<Legacy.GameScene.CoachTimePlayer>();
				l_players[l_index].Position = PositionInMatch.FL + l_index;
				SceneObjects.Fill(l_players[l_index], 1);
			}
			SceneObjects.SetField(coachTime, "_players", l_players);
		}

		/// <summary>
		/// The substitutions panel: a row per court position and per reserve place, each a button that picks its
		/// player; the popup of possible partners makes a row (a button picking the partner) per partner from its
		/// prefab, and has its close button.
		/// </summary>
		private static void ArrangeSubstitutions(Component changes)
		{
			GameObject l_content = SceneObjects.Field<GameObject>(changes, "_content");
			l_content.SetActive(false);
			Button(l_content, "backButton", ((PlayerChangesScript)changes).OnBackBtnClick);
			foreach (var l_rows in new[] { ("_stadiumPlayers", typeof(ChangeStadiumPlayerObj), PositionInMatch.FL), ("_reservePlayers", typeof(ChangePlayerObj), PositionInMatch.R1) })
			{
				SceneObjects.Field<ChangePlayerObj[]>(changes, l_rows.Item1)[0].gameObject.SetActive(false);
				var l_objects = (ChangePlayerObj[])Array.CreateInstance(l_rows.Item2, 6);
				for (int l_index = 0; l_index < l_objects.Length; l_index++)
				{
					l_objects[l_index] = ChangeRow(l_rows.Item2, l_rows.Item3 + l_index);
					l_objects[l_index].transform.SetParent(l_content.transform, false);
					var l_row = l_objects[l_index];
					l_row.GetComponent<Button>().onClick.AddListener(l_row.OnPlayerBtnClick);
				}
				SceneObjects.SetField(changes, l_rows.Item1, l_objects);
			}
			Component l_popup = SceneObjects.Field<Component>(changes, "_changePopupController");
			GameObject l_popupContent = SceneObjects.Field<GameObject>(l_popup, "_popupContent");
			l_popupContent.transform.SetParent(l_content.transform, false);
			SceneObjects.Field<GameObject>(l_popup, "_buttonContent").transform.SetParent(l_popupContent.transform, false);
			SceneObjects.Field<Text>(l_popup, "_titleText").transform.SetParent(l_popupContent.transform, false);
			Button(l_popupContent, "closeButton", ((ChangePopupController)l_popup).OnCloseBtnClick);
			l_popupContent.SetActive(false);
			SceneObjects.Field<GameObject>(l_popup, "_buttonPrefab").SetActive(false);
			GameObject l_prefab = AssetBundle.LoadFromFile("prefabs").LoadAsset<GameObject>("ChangePlayerButton");
			ChangePlayerObj l_partner = ChangeRow(typeof(ChangePlayerObj), PositionInMatch.R1, l_prefab);
			l_prefab.name = "partnerButton";
			EditorClick.Wire(l_partner.gameObject, l_partner, nameof(ChangePlayerObj.OnPlayerBtnClick));
			SceneObjects.SetField(l_popup, "_buttonPrefab", l_prefab);
		}

		/// <summary>
		/// A substitution row: its player's name and position, and the button that picks the player.
		/// </summary>
		private static ChangePlayerObj ChangeRow(Type type, PositionInMatch position, GameObject gameObject = null)
		{
			gameObject = gameObject ?? new GameObject("player" + position);
			gameObject.name = "player" + position;
			if (gameObject.GetComponent<RectTransform>() == null)
			{
				gameObject.AddComponent<RectTransform>();
			}
			var l_row = (ChangePlayerObj)gameObject.AddComponent(type);
			l_row.Position = position;
			gameObject.AddComponent<Image>();
			gameObject.AddComponent<Button>().image = gameObject.GetComponent<Image>();
			SceneObjects.Fill(l_row, 1);
			return l_row;
		}

		/// <summary>
		/// The pause button (shown when the serve is prepared) and the pause panel's buttons, each wired to its
		/// handler; the debug button opens the debug panel, whose buttons end the match or set the time scale.
		/// </summary>
		private static void ArrangePause(Component pause, Component debug)
		{
			var l_pause = (Legacy.GameScene.PauseManager)pause;
			var l_pauseButton = SceneObjects.Field<Button>(pause, "_pauseButton");
			l_pauseButton.onClick.AddListener(l_pause.OnPauseButtonClick);
			l_pauseButton.gameObject.SetActive(false);
			var l_panel = SceneObjects.Field<GameObject>(pause, "_pausePanel");
			l_panel.SetActive(false);
			Button(l_panel, "continueButton", l_pause.OnContinueButtonClick);
			Button(l_panel, "saveAndCloseButton", l_pause.OnSaveAndCloseBtnClick);
			// The time-out's button carries its option: the time-outs left and the overlay while one is asked for
			// (hidden until then); its click goes to both.
			var l_coachTime = Button(l_panel, "trainerTimeButton", l_pause.OnTrainerTimeBtnClick).gameObject.AddComponent<Legacy.GameScene.CoachTimePauseOptionController>();
			SceneObjects.Fill(l_coachTime, 1);
			SceneObjects.Field<GameObject>(l_coachTime, "_waitingOverlay").SetActive(false);
			l_coachTime.GetComponent<Button>().onClick.AddListener(l_coachTime.OnTrainerTimeBtnClick);
			Button(l_panel, "playerChangeButton", l_pause.OnPlayerChangeButtonClick);
			Button(l_panel, "statsButton", l_pause.OnStatsButtonClick);
			var l_sound = SceneObjects.Field<Image>(pause, "_soundButton");
			l_sound.transform.SetParent(l_panel.transform, false);
			l_sound.gameObject.AddComponent<Button>().onClick.AddListener(l_pause.OnSoundButtonClick);
			var l_effects = SceneObjects.Field<Button>(pause, "_effectsButton");
			l_effects.transform.SetParent(l_panel.transform, false);
			l_effects.image = l_effects.gameObject.AddComponent<Image>();
			l_effects.onClick.AddListener(l_pause.OnEffectsButtonClick);
			var l_debugButton = SceneObjects.Field<Button>(pause, "_debugButton");
			l_debugButton.transform.SetParent(l_panel.transform, false);
			l_debugButton.onClick.AddListener(l_pause.OnDebugButtonClick);

			var l_debug = (UI.DebugUI.DebugPanel)debug;
			SceneObjects.Field<GameObject>(pause, "_debugPanel").SetActive(false);
			SceneObjects.SetField(pause, "_debugPanel", debug.gameObject);
			debug.gameObject.SetActive(false);
			Button(debug.gameObject, "winButton", l_debug.OnWinButtonClick);
			Button(debug.gameObject, "win32Button", l_debug.OnWin32ButtonClick);
			Button(debug.gameObject, "lostButton", l_debug.OnLostButtonClick);
			Button(debug.gameObject, "lost23Button", l_debug.OnLost23ButtonClick);
			Button(debug.gameObject, "timeScale1Button", () => l_debug.OnTimeScaleButtonClick(1));
			Button(debug.gameObject, "timeScale3Button", () => l_debug.OnTimeScaleButtonClick(3));
			Button(debug.gameObject, "closeButton", l_debug.OnCloseButtonClick);
		}

		/// <summary>
		/// The panel of the component holds the objects of its named fields.
		/// </summary>
		private static GameObject Panel(Component component, GameObject panel, params string[] fields)
		{
			foreach (string l_field in fields)
			{
				object l_value = SceneObjects.Field<object>(component, l_field);
				GameObject l_object = l_value as GameObject ?? ((Component)l_value).gameObject;
				l_object.transform.SetParent(panel.transform, false);
			}
			return panel;
		}

		/// <summary>
		/// The component's list of labels, one per entry.
		/// </summary>
		private static void Labels(Component component, string field, int count)
		{
			var l_labels = new Text[count];
			for (int l_index = 0; l_index < count; l_index++)
			{
				var l_label = new GameObject(field.TrimStart('_') + (l_index + 1), typeof(RectTransform));
				l_label.transform.SetParent(component.transform, false);
				l_labels[l_index] = l_label.AddComponent<Text>();
			}
			SceneObjects.Field<Text[]>(component, field)[0].gameObject.SetActive(false);
			SceneObjects.SetField(component, field, l_labels);
		}

		/// <summary>
		/// A button on the panel whose click the editor set to the handler.
		/// </summary>
		internal static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
		{
			var l_object = new GameObject(name, typeof(RectTransform));
			l_object.transform.SetParent(parent.transform, false);
			var l_button = l_object.AddComponent<Button>();
			l_button.image = l_object.AddComponent<Image>();
			l_button.onClick.AddListener(onClick);
			return l_button;
		}

		/// <summary>
		/// The part of that type on the object; one that a part added before requires is there already.
		/// </summary>
		private static Component Part(GameObject gameObject, Type type)
		{
			return gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
		}

		/// <summary>
		/// The elements of the component's lists of game behaviours (the block controller's touch zones ...) are
		/// filled in turn.
		/// </summary>
		private static void FillElements(Component component)
		{
			foreach (FieldInfo l_field in component.GetType().GetFields(Fields))
			{
				if (l_field.FieldType.IsArray && l_field.GetValue(component) is Component[] l_elements)
				{
					foreach (Component l_element in l_elements)
					{
						SceneObjects.Fill(l_element, 1);
					}
				}
			}
		}

		/// <summary>
		/// A reference to one of the scene's own objects (the pause manager's challenge, coach-time and break
		/// managers, the debug panel's pause manager ...) is that object, not a copy of its own: the copy the
		/// generic fill made is set aside.
		/// </summary>
		private static void Link(Dictionary<string, Component> created)
		{
			Assembly l_game = typeof(TeamScript).Assembly;
			foreach (Component l_component in created.Values.SelectMany(c => c.GetComponentsInChildren<Component>(true)).Where(c => c.GetType().Assembly == l_game).ToList())
			{
				for (Type l_type = l_component.GetType(); l_type != typeof(MonoBehaviour) && l_type != null; l_type = l_type.BaseType)
				{
					foreach (FieldInfo l_field in l_type.GetFields(Fields | BindingFlags.DeclaredOnly))
					{
						if (l_field.IsInitOnly || l_field.FieldType.Assembly != l_game || l_field.FieldType.IsAbstract)
						{
							continue;
						}
						Component l_scene = created.Values.FirstOrDefault(c => c != l_component && l_field.FieldType.IsInstanceOfType(c));
						if (l_scene == null)
						{
							continue;
						}
						var l_copy = l_field.GetValue(l_component) as Component;
						if (l_copy != null && l_copy != l_scene && l_copy.transform.parent == l_component.transform)
						{
							l_copy.gameObject.SetActive(false);
						}
						l_field.SetValue(l_component, l_scene);
					}
				}
			}
		}

		/// <summary>
		/// The match scene's two teams as the editor set them up. Each team's object carries its parts (the
		/// components TeamScript reads, its play controller with the serve/defense/pass/strike stages, its block
		/// controller and challenge decision, its court zone), added before the team so they wake first; its twelve
		/// players sit on an object created just before the team's, so that they wake before the team hands them
		/// their saved infos. The upper team is marked IsTeamUp, and is the AI team when <paramref name="upperIsAi"/>
		/// (single play). Also serves GameMultiplayer (with upperIsAi false).
		/// </summary>
		internal static void ArrangeTeams(Component initializer, bool upperIsAi)
		{
			foreach (FieldInfo l_field in initializer.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (l_field.FieldType != typeof(TeamScript))
				{
					continue;
				}
				bool l_up = l_field.Name == "_temaUp";
				bool l_ai = l_up && upperIsAi;
				string l_name = l_field.Name.TrimStart('_');

				var l_players = new GameObject(l_name + "Contenders");
				l_players.transform.SetParent(initializer.transform, false);
				var l_contenders = new ContenderScript[ContendersPerTeam];
				for (int l_index = 0; l_index < l_contenders.Length; l_index++)
				{
					l_contenders[l_index] = Contender(l_players, l_name + "Contender" + (l_index + 1));
				}

				var l_object = new GameObject(l_name);
				l_object.transform.SetParent(initializer.transform, false);
				var l_parts = typeof(TeamScript).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
					.Where(f => f.GetCustomAttribute<SerializeField>() != null && f.FieldType.Assembly == typeof(TeamScript).Assembly)
					.Where(f => f.FieldType != typeof(TeamChallengeDecision))
					.Select(f => (Field: f, Part: Part(l_object, f.FieldType)))
					.ToList();
				var l_stages = (l_ai ? AiParts : UserParts).Select(n => Part(l_object, typeof(TeamScript).Assembly.GetType("Legacy.TeamsAndContenders." + n))).ToArray();
				var l_controller = (TeamGamePlayControllerMatch)Part(l_object, typeof(TeamGamePlayControllerMatch));
				var l_zone = (ArenaZones.ZoneController)Part(l_object, typeof(ArenaZones.ZoneController));
				var l_team = (TeamScript)Part(l_object, typeof(TeamScript));
				l_team.IsTeamUp = l_up;
				l_team.IsBotAI = l_ai;
				l_team.Contenders = l_contenders;
				l_team.GamePlayController = l_controller;
				l_team.BlockController = (TeamPlayBlockController)l_stages[4];
				l_team.ChallengeDecision = (TeamChallengeDecision)l_stages[5];
				l_team.Zone = l_zone;
				l_controller.Serve = (TeamGamePlayServe)l_stages[0];
				l_controller.Defense = (TeamGamePlayDefense)l_stages[1];
				l_controller.Pass = (TeamGamePlayPass)l_stages[2];
				l_controller.Strike = (TeamGamePlayStrike)l_stages[3];
				foreach (var l_part in l_parts)
				{
					l_part.Field.SetValue(l_team, l_part.Part);
				}
				// Where the team's players may stand: their half of the court (9 by 9) with the space around it and
				// the bench beside it.
				var l_zoneObject = new GameObject("globalZoneCollider");
				l_zoneObject.transform.SetParent(l_object.transform, false);
				var l_globalZone = l_zoneObject.AddComponent<BoxCollider>();
				l_globalZone.center = new Vector3(0f, 0f, l_up ? 7f : -7f);
				l_globalZone.size = new Vector3(24f, 4f, 14f);
				SceneObjects.SetField(l_team, "_globalZoneCollider", l_globalZone);
				foreach (Component l_component in l_object.GetComponents<Component>())
				{
					SceneObjects.Fill(l_component, 1);
					FillElements(l_component);
				}
				l_field.SetValue(initializer, l_team);
			}
		}

		/// <summary>
		/// One player: every part ContenderScript reads sits on the player's own object.
		/// </summary>
		private static ContenderScript Contender(GameObject parent, string name)
		{
			var l_object = new GameObject(name);
			l_object.transform.SetParent(parent.transform, false);
			foreach (FieldInfo l_field in typeof(ContenderScript).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (l_field.GetCustomAttribute<SerializeField>() != null && typeof(Component).IsAssignableFrom(l_field.FieldType))
				{
					Part(l_object, l_field.FieldType);
				}
			}
			// The player's three ball colliders, each with its collision settings.
			foreach (string l_collider in new[] { "_worstCollider", "_defenseDownCollider", "_strikeCollider" })
			{
				var l_colliderObject = new GameObject(l_collider.TrimStart('_'));
				l_colliderObject.transform.SetParent(l_object.transform, false);
				SceneObjects.SetField(l_object.GetComponent<ContenderColliderArea>(), l_collider, l_colliderObject.AddComponent<BoxCollider>());
				SceneObjects.Fill(l_colliderObject.AddComponent<Collisions.ColliderSettings>(), 2);
			}
			// The Spine animations the editor picked for the player's skeleton.
			var l_animation = l_object.GetComponent<ContenderAnimation>();
			l_animation.Run = "run";
			l_animation.BallBounceTop = "ball_bounce_top";
			l_animation.BallBounceBottom = "ball_bounce_bottom";
			l_animation.Attack = "attack";
			l_animation.AttackJump = "attack_jump";
			l_animation.Block = "block";
			l_animation.Trick = "trick";
			l_animation.IdleAnimation = new[] { "idle" };
			// A part that requires the player has brought it already.
			var l_contender = (ContenderScript)Part(l_object, typeof(ContenderScript));
			// One skeleton, shared by the parts that animate, dress and read it, starting on its idle loop.
			var l_skeletonObject = new GameObject("skeleton");
			l_skeletonObject.transform.SetParent(l_object.transform, false);
			var l_skeleton = l_skeletonObject.AddComponent<Spine.Unity.SkeletonAnimation>();
			l_skeleton.AnimationName = "idle";
			SceneObjects.SetField(l_animation, "_skeletonAnimation", l_skeleton);
			SceneObjects.SetField(l_object.GetComponent<ContenderCostume>(), "_skeletonAnimation", l_skeleton);
			SceneObjects.SetField(l_object.GetComponent<ContenderSkeleton>(), "_skeleton", l_skeleton);
			foreach (Component l_component in l_object.GetComponents<Component>())
			{
				SceneObjects.Fill(l_component, 1);
			}
			return l_contender;
		}
	}
}
