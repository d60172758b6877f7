// The start's stand-in for what the editor wired by hand in the side jobs' scenes (daily rewards, academy, more games,
// messages, team editor, tutorial): lists of slots and prefabs that the generic fill of SceneObjects can't give, and
// the buttons whose clicks were set in the editor; and the achievements' icons, whose asset bundles are not in the build.
using System;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	internal static class SideJobsScenes
	{
		private static UnityEngine.SceneManagement.Scene s_Scene;

		internal static void Arrange(UnityEngine.SceneManagement.Scene loading, SceneName scene)
		{
			s_Scene = loading;
			switch (scene)
			{
				case SceneName.Initialization:
					UnityEngine.SceneManagement.SceneManager.sceneLoaded += SeedAchievementIcons;
					break;
				case SceneName.EveryDayPointsLegacy:
					ArrangeEveryDayPointsLegacy();
					break;
				case SceneName.Academy:
					ArrangeAcademy();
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
		/// Five day tiles (days 1 to 5), each with a pick-up button that claims its day.
		/// </summary>
		private static void ArrangeEveryDayPointsLegacy()
		{
			var l_grid = Find<UI.EveryDayPointsLegacy.EveryDayPointsGridManagerLegacy>().FirstOrDefault();
			if (l_grid == null)
			{
				return;
			}
			SceneObjects.Fill(l_grid.GetComponent<EveryDayPointsTimer>(), 0);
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
		/// The shop's product entry and redeem-code entry prefabs.
		/// </summary>
		private static void ArrangeAcademy()
		{
			var l_academy = Find<UI.Academy.AcademySceneManager>().FirstOrDefault();
			if (l_academy == null)
			{
				return;
			}
			GameObject l_shopItem = Field<GameObject>(l_academy, "_shopItemPrefab");
			SceneObjects.Fill(l_shopItem.AddComponent<UI.Academy.ShopItem>(), 0);
			l_shopItem.AddComponent<Button>();

			GameObject l_redeem = Field<GameObject>(l_academy, "_redeemBonusCodePrefab");
			l_redeem.AddComponent<Button>();
		}

		/// <summary>
		/// The message entry prefab (an object in no scene; its copies are the list's rows): a button showing a
		/// message's picture, text and date.
		/// </summary>
		private static void ArrangeMessages()
		{
			var l_messages = Find<UI.Messages.MessagesSceneManager>().FirstOrDefault();
			Field<GameObject>(l_messages, "_messagePrefab").SetActive(false);
			GameObject l_record = AssetBundle.LoadFromFile("prefabs").LoadAsset<GameObject>("messagePrefab");
			l_record.AddComponent<RectTransform>();
			SceneObjects.Fill(l_record.AddComponent<UI.Messages.MessageRecord>(), 0);
			l_record.AddComponent<Button>();
			Field(l_messages, "_messagePrefab", l_record);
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
		/// The how-to's pages (one per page title) in the content of its page view.
		/// </summary>
		private static void ArrangeTutorial()
		{
			var l_tutorial = Find<UI.Tutorial.TutorialSceneManager>().FirstOrDefault();
			GameObject l_content = Field<Transform>(l_tutorial, "_content").gameObject;
			var l_pages = (RectTransform)(l_content.GetComponent<RectTransform>() ?? l_content.AddComponent<RectTransform>());
			SetField(l_tutorial, "_content", l_pages);
			for (int l_page = 1; l_page <= Field<string[]>(l_tutorial, "_screenTitlesTags").Length; l_page++)
			{
				var l_slot = new GameObject("page" + l_page, typeof(RectTransform));
				l_slot.transform.SetParent(l_pages, false);
				SceneObjects.Fill(l_slot.AddComponent<UI.Tutorial.TutorialSlot>(), 0);
			}
			var l_snap = Field<UnityEngine.UI.Extensions.HorizontalScrollSnap>(l_tutorial, "_horizontalScrollSnap");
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
			GameObject l_row = Field<GameObject>(l_players, "_prefabRow");
			if (l_row.GetComponent<RectTransform>() == null)
			{
				l_row.AddComponent<RectTransform>();
			}
			SceneObjects.Fill(l_row.AddComponent<TeamEdit.TeamsEditPlayerEdit>(), 0);

			var l_restore = Find<TeamEdit.TeamsEditRestoreDefaultsManager>().FirstOrDefault();
			var l_restoreButton = new GameObject("restoreDefaultsButton");
			l_restoreButton.transform.SetParent(l_restore.transform, false);
			l_restoreButton.AddComponent<Button>().onClick.AddListener(l_restore.OnRestoreDefaultClicked);

			var l_slots = Find<TeamEdit.TeamsEditTeamSlotManager>().FirstOrDefault();
			GameObject l_slot = Field<UI.SelectTeam.TeamSlot>(l_slots, "_teamSlotPrefab").gameObject;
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
				SetField(l_item, "_onAndroid", true);
				SetField(l_item, "_moreGames", l_game);
				SceneObjects.Fill(l_item, 0);
				Field<Button>(l_item, "_gameButton").name = l_game.ToString();
			}
		}

		/// <summary>
		/// The components of the scene being loaded (its objects are not live yet).
		/// </summary>
		private static T[] Find<T>() where T : Component
		{
			return s_Scene.GetRootGameObjects().SelectMany(o => o.GetComponentsInChildren<T>(true)).ToArray();
		}

		private static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		private static T Field<T>(object target, string name, T value = null) where T : class
		{
			var l_field = target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			if (value != null)
			{
				l_field.SetValue(target, value);
			}
			return (T)l_field.GetValue(target);
		}
	}
}
