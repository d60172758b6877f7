// The start's stand-in for what the editor wired by hand in the side jobs' scenes (daily rewards, academy, more games,
// messages, team editor, tutorial): lists of slots and prefabs that the generic fill of SceneObjects can't give, and
// the buttons whose clicks were set in the editor; the views the menus share (the star balance in the top bar, the
// "not enough stars" popup, the first-time help panels, the sound toggle, the debug tools of a development build); the
// store's prices; the achievement info panel (hidden) with its close button; and the achievements' icons, whose asset
// bundles are not in the build.
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UI.EveryDayPoints;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	internal static class SideJobsScenes
	{
		private static UnityEngine.SceneManagement.Scene s_Scene;

		// The scenes whose top bar shows the star balance, with the place a click on it reports; in the shop itself
		// the click is overridden (null).
		private static readonly Dictionary<SceneName, ExperienceReportPlace?> StarBalances = new Dictionary<SceneName, ExperienceReportPlace?>
		{
			{ SceneName.Academy, null },
			{ SceneName.Achievements, ExperienceReportPlace.Achievements },
			{ SceneName.SelectTeam, ExperienceReportPlace.Team },
			{ SceneName.SelectTeamMulti, ExperienceReportPlace.Team },
			{ SceneName.BeforeMatchSummary, ExperienceReportPlace.BeforeMatch },
			{ SceneName.Training, ExperienceReportPlace.Training },
			{ SceneName.SelectStadium, ExperienceReportPlace.Stadium },
			{ SceneName.StadiumPreview, ExperienceReportPlace.Stadium },
			{ SceneName.BallSelect, ExperienceReportPlace.Ball },
			{ SceneName.EffectSelect, ExperienceReportPlace.Effect },
			{ SceneName.EffectPreview, ExperienceReportPlace.Effect },
			{ SceneName.AfterMatchSummary, ExperienceReportPlace.AfterMatch },
			{ SceneName.EveryDayPoints, ExperienceReportPlace.Achievements },
			{ SceneName.EveryDayPointsLegacy, ExperienceReportPlace.Achievements },
			{ SceneName.Game, ExperienceReportPlace.MotivationTalk },
		};

		// The scenes with a help panel, and the one-time help each shows on its first visit (the top bar's help button
		// shows it again). The match's panel only shows the help its code asks for.
		private static readonly Dictionary<SceneName, InstructionType> HelpPanels = new Dictionary<SceneName, InstructionType>
		{
			{ SceneName.EveryDayPoints, InstructionType.EveryDayPoints },
			{ SceneName.EveryDayPointsLegacy, InstructionType.EveryDayPoints },
			{ SceneName.SelectTeam, InstructionType.SelectTeam },
			{ SceneName.Achievements, InstructionType.Achievement },
			{ SceneName.Training, InstructionType.Training },
			{ SceneName.StartingLineUp, InstructionType.StartingLineup },
			{ SceneName.BeforeMatchSummary, InstructionType.BeforeMatch },
			{ SceneName.Game, InstructionType.None },
		};

		// The store's price list (what the store's console holds for the game's products), in US dollars.
		private static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>
		{
			{ Saveable.StoreAssets.STARS_PACKAGE_100_ID, 0.99m },
			{ Saveable.StoreAssets.STARS_PACKAGE_250_ID, 1.99m },
			{ Saveable.StoreAssets.STARS_PACKAGE_400_ID, 2.99m },
			{ Saveable.StoreAssets.STARS_PACKAGE_800_ID, 4.99m },
			{ Saveable.StoreAssets.STARS_PACKAGE_1700_ID, 9.99m },
			{ Saveable.StoreAssets.STARS_PACKAGE_3600_ID, 19.99m },
		};

		internal static void Arrange(UnityEngine.SceneManagement.Scene loading, SceneName scene)
		{
			s_Scene = loading;
			PlaceSharedViews(scene);
			switch (scene)
			{
				case SceneName.Initialization:
					UnityEngine.SceneManagement.SceneManager.sceneLoaded += SeedAchievementIcons;
					UnityEngine.SceneManagement.SceneManager.sceneLoaded += KeepSoundManager;
					foreach (var l_price in Prices)
					{
						EngineHost.StorePrices[l_price.Key] = (l_price.Value, "USD", "$" + l_price.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
				case SceneName.MainMenu:
					ArrangeSoundToggle();
					break;
				case SceneName.EveryDayPointsLegacy:
					ArrangeEveryDayPointsLegacy();
					break;
				case SceneName.Academy:
					ArrangeAcademy();
					break;
				case SceneName.Achievements:
					// The achievement info panel starts hidden; its close button.
					var l_info = Find<UI.Achievements.AchievementsGridActionController>().First().InfoPanel;
					GameObject l_panel = SceneObjects.Field<GameObject>(l_info, "_panel");
					l_panel.SetActive(false);
					MatchScenes.Button(l_panel, "closeButton", l_info.OnCloseButtonClicked);
					break;
				case SceneName.MoreGames:
					ArrangeMoreGames();
					break;
				case SceneName.Messages:
					ArrangeMessages();
					break;
				case SceneName.TeamsEdit:
					GiveScrollSnapsAScrollRect();
					ArrangeTeamsEdit();
					break;
				case SceneName.Tutorial:
					ArrangeTutorial();
					GiveScrollSnapsAScrollRect();
					break;
			}
		}

		/// <summary>
		/// The star balance in the top bar (and, in the match, on its own), the "not enough stars" popup beside it,
		/// and the scene's help panel; the top bar's help button shows that panel's help. In a development build the
		/// debug tools stand in the match scenes.
		/// </summary>
		private static void PlaceSharedViews(SceneName scene)
		{
			var l_topBar = Find<UI.Controls.TopBarView>().FirstOrDefault();
			if (StarBalances.TryGetValue(scene, out ExperienceReportPlace? l_place))
			{
				Place<UI.Experience.ExperienceView>(l_topBar?.transform, l_view =>
				{
					SceneObjects.SetField(l_view, "_experienceReportPlace", l_place ?? default(ExperienceReportPlace));
					SceneObjects.SetField(l_view, "_overrideExperienceBarClick", l_place == null);
				});
				if (Find<UI.Popups.ExperiencePopupView>().Length == 0)
				{
					Place<UI.Popups.ExperiencePopupView>(null);
				}
			}
			if (HelpPanels.TryGetValue(scene, out InstructionType l_help))
			{
				Place<InstructionView>(null, l_view =>
				{
					SceneObjects.SetField(l_view, "_canvasGroup", l_view.GetComponent<CanvasGroup>());
					SceneObjects.SetField(l_view, "_defaultInstructionType", l_help);
				});
				if (l_topBar != null)
				{
					SceneObjects.SetField(l_topBar, "_instructionType", l_help);
				}
			}
			if (EngineHost.IsDebugBuild && scene == SceneName.Game)
			{
				// The frame rate and the event log over the match; R reloads it.
				Place<FPSHUD>(null);
				Place<ScreenLogText>(null);
				Place<ReloadSceneOnKeyDown>(null);
			}
			if (EngineHost.IsDebugBuild && scene == SceneName.GameMultiplayer)
			{
				// The round-trip time to the match server.
				Place<Multi.MultiDebug>(null);
			}
		}

		/// <summary>
		/// A filled behaviour on a new object (under the parent, or at the scene's root); what the editor set on it
		/// is set first.
		/// </summary>
		private static T Place<T>(Transform parent, Action<T> set = null) where T : Component
		{
			var l_object = new GameObject(char.ToLowerInvariant(typeof(T).Name[0]) + typeof(T).Name.Substring(1), typeof(RectTransform));
			if (parent != null)
			{
				l_object.transform.SetParent(parent, false);
			}
			T l_component = l_object.AddComponent<T>();
			set?.Invoke(l_component);
			SceneObjects.Fill(l_component, 0);
			return l_component;
		}

		/// <summary>
		/// The sound manager stands in the first scene and is kept through the scene changes (the music goes on).
		/// </summary>
		private static void KeepSoundManager(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= KeepSoundManager;
			foreach (var l_sound in scene.GetRootGameObjects().Select(o => o.GetComponent<Sounds.SoundManager>()).Where(s => s != null))
			{
				UnityEngine.Object.DontDestroyOnLoad(l_sound.gameObject);
			}
		}

		/// <summary>
		/// The menu's sound button is a toggle whose icon shows the sound setting.
		/// </summary>
		private static void ArrangeSoundToggle()
		{
			var l_buttons = Find<UI.MainMenu.MainMenuBottomButtonsView>().FirstOrDefault();
			GameObject l_sound = SceneObjects.Field<Button>(l_buttons, "_soundButton").gameObject;
			if (l_sound.GetComponent<Image>() == null)
			{
				l_sound.AddComponent<Image>();
			}
			var l_toggle = l_sound.AddComponent<UI.MainMenu.MenuSoundToggleButton>();
			foreach (string l_icon in new[] { "soundOn", "soundOff" })
			{
				Sprite l_sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
				l_sprite.name = l_icon;
				SceneObjects.SetField(l_toggle, l_icon == "soundOn" ? "_positiveSprite" : "_negativeSprite", l_sprite);
			}
		}

		/// <summary>
		/// The achievements' icon bundles are not in the build: the icons (one named by each achievement's
		/// id, and the six difficulty badges) are put in as placeholders once the start has built the
		/// container, before the game loads the bundles.
		/// </summary>
		private static void SeedAchievementIcons(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SeedAchievementIcons;
			var l_bundles = Core.DI.God.PrayFor<Resources.ResourcesManagement.AssetBundleManager>();
			int l_count = Core.DI.God.PrayFor<Achievements.AchievementsManager>().Achievements.Max(a => a.Id) + 1;
			for (int l_id = 0; l_id < l_count; l_id++)
			{
				l_bundles.GetAssetFromBundle<Sprite>("achievements_icons", l_id.ToString());
			}
			foreach (string l_badge in new[] { "easy_locked", "easy_unlocked", "normal_locked", "normal_unlocked", "hard_locked", "hard_unlocked" })
			{
				l_bundles.GetAssetFromBundle<Sprite>("achievements_difficulty", l_badge);
			}
		}

		/// <summary>
		/// Five day tiles (days 1 to 5), each with a pick-up button that claims its day; the timer's text in the time bar.
		/// </summary>
		private static void ArrangeEveryDayPointsLegacy()
		{
			var l_grid = Find<UI.EveryDayPointsLegacy.EveryDayPointsGridManagerLegacy>().FirstOrDefault();
			if (l_grid == null)
			{
				return;
			}
			SceneObjects.Fill(l_grid.GetComponent<EveryDayPointsTimer>(), 0);
			l_grid.GetComponent<EveryDayPointsTimer>().TimeText.transform.SetParent(l_grid.GetComponent<UI.EveryDayPointsLegacy.EveryDayPointsSceneManagerLegacy>().TimeBar.transform, false);
			l_grid.Items = new EveryDayPointsGridItemLegacy[5];
			for (int l_day = 1; l_day <= 5; l_day++)
			{
				var l_tile = new GameObject("day" + l_day);
				l_tile.transform.SetParent(l_grid.transform, false);
				EveryDayPointsGridItemLegacy l_item = l_tile.AddComponent<EveryDayPointsGridItemLegacy>();
				l_item.Day = l_day;
				SceneObjects.Fill(l_item, 0);
				l_item.StarsText = new[] { l_item.StarText };
				var l_button = new GameObject("pickUpDay" + l_day);
				l_button.transform.SetParent(l_item.DayPickUpObj.transform, false);
				l_button.AddComponent<Button>().onClick.AddListener(l_item.OnPickUpBtnClick);
				l_grid.Items[l_day - 1] = l_item;
			}
		}

		/// <summary>
		/// The shop's product entry (a button that buys its pack) and redeem-code entry prefabs, and the restore
		/// purchases button.
		/// </summary>
		private static void ArrangeAcademy()
		{
			var l_academy = Find<UI.Academy.AcademySceneManager>().FirstOrDefault();
			if (l_academy == null)
			{
				return;
			}
			GameObject l_shopItem = PrefabFor(l_academy, "_shopItemPrefab");
			var l_item = l_shopItem.AddComponent<UI.Academy.ShopItem>();
			SceneObjects.Fill(l_item, 0);
			EditorClick.Wire(l_shopItem, l_item, nameof(UI.Academy.ShopItem.OnButtonClick));

			GameObject l_redeem = PrefabFor(l_academy, "_redeemBonusCodePrefab");
			l_redeem.AddComponent<Button>();

			var l_restore = new GameObject("restoreButton");
			l_restore.transform.SetParent(l_academy.transform, false);
			l_restore.AddComponent<Button>().onClick.AddListener(l_academy.OnRestoreButtonClick);
		}

		/// <summary>
		/// The message entry prefab (an object in no scene; its copies are the list's rows): a button showing a
		/// message's picture, text and date; the failure popup's button.
		/// </summary>
		private static void ArrangeMessages()
		{
			var l_messages = Find<UI.Messages.MessagesSceneManager>().FirstOrDefault();
			SceneObjects.Field<GameObject>(l_messages, "_messagePrefab").SetActive(false);
			GameObject l_record = AssetBundle.LoadFromFile("prefabs").LoadAsset<GameObject>("messagePrefab");
			l_record.AddComponent<RectTransform>();
			SceneObjects.Fill(l_record.AddComponent<UI.Messages.MessageRecord>(), 0);
			l_record.AddComponent<Button>();
			SceneObjects.SetField(l_messages, "_messagePrefab", l_record);
			// The failure popup starts hidden; its button goes back to the menu.
			GameObject l_failed = SceneObjects.Field<GameObject>(l_messages, "_failedPopup");
			l_failed.SetActive(false);
			MatchScenes.Button(l_failed, "failedPopupButton", l_messages.OnBackButtonClick);
		}

		/// <summary>
		/// A paged scroll view sits on a scroll rect whose content holds the pages.
		/// </summary>
		private static void GiveScrollSnapsAScrollRect()
		{
			foreach (var l_snap in Find<UnityEngine.UI.Extensions.ScrollSnapBase>())
			{
				if (l_snap.GetComponent<RectTransform>() == null)
				{
					l_snap.gameObject.AddComponent<RectTransform>();
				}
				ScrollRect l_scrollRect = l_snap.GetComponent<ScrollRect>() ?? l_snap.gameObject.AddComponent<ScrollRect>();
				if (l_scrollRect.content == null)
				{
					var l_content = new GameObject("content", typeof(RectTransform));
					l_content.transform.SetParent(l_snap.transform, false);
					l_scrollRect.content = (RectTransform)l_content.transform;
				}
			}
		}

		/// <summary>
		/// The how-to's pages (one per page title, each with its text) in the content of its page view, one screen
		/// wide: only the pages beside the current one are shown.
		/// </summary>
		private static void ArrangeTutorial()
		{
			var l_tutorial = Find<UI.Tutorial.TutorialSceneManager>().FirstOrDefault();
			GameObject l_content = SceneObjects.Field<Transform>(l_tutorial, "_content").gameObject;
			var l_pages = (RectTransform)(l_content.GetComponent<RectTransform>() ?? l_content.AddComponent<RectTransform>());
			SceneObjects.SetField(l_tutorial, "_content", l_pages);
			foreach (string l_title in SceneObjects.Field<string[]>(l_tutorial, "_screenTitlesTags"))
			{
				var l_slot = new GameObject("page" + (l_pages.childCount + 1), typeof(RectTransform));
				l_slot.transform.SetParent(l_pages, false);
				var l_page = l_slot.AddComponent<UI.Tutorial.TutorialSlot>();
				var l_text = new GameObject("pageText");
				l_text.transform.SetParent(l_slot.transform, false);
				SceneObjects.SetField(l_page, "_texts", new[] { new UI.Tutorial.TutorialText { TextTag = l_title.Replace("_TITLE", "_TEXT"), Text = l_text.AddComponent<Text>() } });
				SceneObjects.Fill(l_page, 0);
			}
			var l_snap = SceneObjects.Field<UnityEngine.UI.Extensions.HorizontalScrollSnap>(l_tutorial, "_horizontalScrollSnap");
			var l_view = (RectTransform)(l_snap.GetComponent<RectTransform>() ?? l_snap.gameObject.AddComponent<RectTransform>());
			l_view.sizeDelta = new Vector2(EngineHost.ScreenWidth, EngineHost.ScreenHeight);
			l_snap.MaskArea = l_view;
			(l_snap.GetComponent<ScrollRect>() ?? l_snap.gameObject.AddComponent<ScrollRect>()).content = l_pages;
		}

		/// <summary>
		/// The player row prefab (a name field with its edit button), the restore-defaults button and the
		/// team slot prefab laid out in the page view.
		/// </summary>
		private static void ArrangeTeamsEdit()
		{
			var l_players = Find<TeamEdit.TeamsEditPlayersDataManager>().FirstOrDefault();
			if (l_players == null)
			{
				return;
			}
			GameObject l_row = PrefabFor(l_players, "_prefabRow");
			var l_edit = l_row.AddComponent<TeamEdit.TeamsEditPlayerEdit>();
			SceneObjects.Fill(l_edit, 0);
			EditorClick.Wire(SceneObjects.Field<Button>(l_edit, "_editButton").gameObject, l_edit, nameof(TeamEdit.TeamsEditPlayerEdit.OnDoneBtnClick));

			var l_restore = Find<TeamEdit.TeamsEditRestoreDefaultsManager>().FirstOrDefault();
			var l_restoreButton = new GameObject("restoreDefaultsButton");
			l_restoreButton.transform.SetParent(l_restore.transform, false);
			l_restoreButton.AddComponent<Button>().onClick.AddListener(l_restore.OnRestoreDefaultClicked);

			// The scene's one page view of the teams: the manager follows the page changes of the view the slots fill.
			var l_slots = Find<TeamEdit.TeamsEditTeamSlotManager>().FirstOrDefault();
			var l_manager = Find<TeamEdit.TeamsEditSceneManager>().FirstOrDefault();
			SceneObjects.Field<UI.Controls.HorizontalScrollSnapScaler>(l_manager, "_horizontalScrollSnapScaler").gameObject.SetActive(false);
			SceneObjects.SetField(l_manager, "_horizontalScrollSnapScaler", SceneObjects.Field<UI.Controls.HorizontalScrollSnapScaler>(l_slots, "_scrollSnap"));
			GameObject l_slot = SceneObjects.Field<UI.SelectTeam.TeamSlot>(l_slots, "_teamSlotPrefab").gameObject;
			if (l_slot.GetComponent<RectTransform>() == null)
			{
				l_slot.AddComponent<RectTransform>();
			}
		}

		/// <summary>
		/// One entry per listed game, shown on Android, its button named after the game.
		/// </summary>
		private static void ArrangeMoreGames()
		{
			foreach (UI.MoreGames.MoreGames l_game in Enum.GetValues(typeof(UI.MoreGames.MoreGames)))
			{
				var l_entry = new GameObject("moreGames" + l_game);
				UI.MoreGames.MoreGamesItem l_item = l_entry.AddComponent<UI.MoreGames.MoreGamesItem>();
				SceneObjects.SetField(l_item, "_onAndroid", true);
				SceneObjects.SetField(l_item, "_moreGames", l_game);
				SceneObjects.Fill(l_item, 0);
				SceneObjects.Field<Button>(l_item, "_gameButton").name = l_game.ToString();
			}
		}

		/// <summary>
		/// A prefab (an object in no scene, which wakes only in its copies) in place of the scene object the generic
		/// fill gave the field, which is put away.
		/// </summary>
		private static GameObject PrefabFor(Component owner, string field)
		{
			SceneObjects.Field<GameObject>(owner, field).SetActive(false);
			GameObject l_prefab = AssetBundle.LoadFromFile("prefabs").LoadAsset<GameObject>(field.TrimStart('_'));
			l_prefab.AddComponent<RectTransform>();
			SceneObjects.SetField(owner, field, l_prefab);
			return l_prefab;
		}

		/// <summary>
		/// The components of the scene being loaded (its objects are not live yet).
		/// </summary>
		private static T[] Find<T>() where T : Component
		{
			return s_Scene.GetRootGameObjects().SelectMany(o => o.GetComponentsInChildren<T>(true)).ToArray();
		}
	}
}
