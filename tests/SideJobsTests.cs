using System;
using System.IO;
using System.Linq;
using Core.DI;
using Core.InternalCommunication;
using Saveable;
using UI;
using UI.EveryDayPoints;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The player's side jobs (daily rewards, achievements, academy shop, stars, team editor, tutorial, news,
	/// more games), walked from the main menu of a started game as the player walks them.
	/// </summary>
	[Collection("Game")]
	public class SideJobsTests : IDisposable
	{
		public void Dispose()
		{
			EngineHost.SceneLoading = null;
		}

		/// <summary>
		/// The menu's rewards button opens the daily rewards; collecting day 1 pays its stars and the tile
		/// can't be collected again.
		/// </summary>
		[Fact]
		public void DailyRewardFromTheMenuPaysDayOneOnce()
		{
			StartGame();
			int l_stars = Stars;

			Click("rewardsButton");
			Assert.Equal(SceneName.EveryDayPointsLegacy.ToString(), SceneManager.GetActiveScene().name);
			Click("pickUpDay1");

			Assert.Equal(l_stars + VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_every_day_points_day_1"), Stars);
			Assert.Null(Button("pickUpDay1"));
		}

		/// <summary>
		/// The server's daily reward of the login day is grabbed with its token once; a second grab of the
		/// same day pays nothing.
		/// </summary>
		[Fact]
		public void ServerDailyRewardGrabbedTwicePaysOnce()
		{
			StartGame();
			var l_manager = God.PrayFor<EveryDayPointsManager>();
			Assert.True(l_manager.IsActiveReward(RewardDay.Day1));
			int l_stars = Stars;
			int l_reward = TestServer.Server.State.DailyRewards.First(r => r.RewardDay == 1).Currency.Quantity;

			Assert.True(Grab(RewardDay.Day1));
			Assert.Equal(l_stars + l_reward, Stars);
			Assert.Equal(DayRewardState.PickedUp, l_manager.RewardsStates[RewardDay.Day1]);

			Assert.False(Grab(RewardDay.Day1));
			Assert.Equal(l_stars + l_reward, Stars);
		}

		/// <summary>
		/// The academy opened from the menu lists the six star packs with their prices. Tapping a pack asks the
		/// store, which takes no money here, so nothing is credited; restore runs; a purchase the store completes
		/// (only a test can complete one) credits the pack's stars (and, the first time, the in-app purchase achievement's).
		/// </summary>
		[Fact]
		public void AcademyCreditsStarsOnlyForAPaidPack()
		{
			StartGame();
			Click("academyButton");
			Assert.Equal(SceneName.Academy.ToString(), SceneManager.GetActiveScene().name);
			UI.Academy.ShopItem[] l_items = ShopItems();
			Assert.Equal(StoreAssets.AllShopItems.Length, l_items.Length);
			Saveable.Achievement l_boughtInApp = God.PrayFor<Achievements.AchievementsManager>().AchievementsRoot[22];
			bool l_paidBefore = Completed(l_boughtInApp);
			int l_stars = Stars;

			foreach (UI.Academy.ShopItem l_item in l_items)
			{
				EngineHost.Click(l_item.gameObject);
			}
			RunUntil(() => false, 300);
			Assert.Equal(l_stars, Stars);
			Assert.Contains(EngineHost.Errors, e => e.Contains("OnPurchaseFailed") && e.Contains(StoreAssets.STARS_PACKAGE_3600_ID));
			Click("restoreButton");
			Assert.Contains(EngineHost.Errors, e => e.Contains("RestorePurchases"));

			Assert.True(EngineHost.CompletePurchaseForTest(StoreAssets.STARS_PACKAGE_250_ID));
			RunUntil(() => false, 100);
			Assert.Equal(l_stars + StoreAssets.GetQuantityOnConsumableProductForSinglePurchase(StoreAssets.STARS_PACKAGE_250_ID)
				+ (l_paidBefore ? 0 : l_boughtInApp.Reward), Stars);
		}

		/// <summary>
		/// On the redeem screen (the academy's redeem entry) an empty field keeps submit locked; a ten-character
		/// bonus code sent from it is checked against the bonus database; with the placeholder key nothing
		/// decrypts, the failure popup shows and no stars are added.
		/// </summary>
		[Fact]
		public void RedeemWithThePlaceholderKeyFails()
		{
			StartGame();
			CoreGameEventsManager.Publish(null, new SceneChangeEvent(SceneName.RedeemBonusKey));
			RunUntil(() => SceneManager.GetActiveScene().name == SceneName.RedeemBonusKey.ToString(), 1500);
			Assert.Equal(SceneName.RedeemBonusKey.ToString(), SceneManager.GetActiveScene().name);
			int l_stars = Stars;
			Assert.False(Button("submitButton").GetComponent<UnityEngine.UI.Selectable>().IsInteractable());

			Host.SceneObjects.ActiveObjects().First(o => o.name == "bonusKeyInputField").GetComponent<UnityEngine.UI.InputField>().text = "ABCDE12345";
			Click("submitButton");
			RunUntil(() => Named("submitFailedPopup") != null, 5000);

			Assert.NotNull(Named("submitFailedPopup"));
			Assert.Equal(l_stars, Stars);
		}

		/// <summary>
		/// The achievements screen from the menu shows a tile per achievement; unlocking a locked tile costs
		/// its unlock price in stars and opens its info, which the close button closes.
		/// </summary>
		[Fact]
		public void AchievementsShowEveryTileAndUnlockingCostsItsPrice()
		{
			StartGame();
			Click("achievementsButton");
			var l_records = Host.SceneObjects.ActiveObjects().Select(o => o.GetComponent<UI.Achievements.AchievementGridRecord>()).Where(r => r != null && r.name != "achievementGridRecordPrefab").ToList();
			var l_manager = God.PrayFor<Achievements.AchievementsManager>();
			Assert.Equal(l_manager.Achievements.Count, l_records.Count);

			var l_locked = l_manager.Achievements.First(a => !a.Unlocked && (a.SavedAchievement == null || !a.SavedAchievement.Unlocked));
			GameObject l_lockButton = l_records[l_manager.Achievements.IndexOf(l_locked)].transform.Cast<Transform>()
				.Select(t => t.gameObject).First(o => o.name == "lockButton");
			int l_stars = Stars;
			EngineHost.Click(l_lockButton);
			RunUntil(() => false, 100);

			Assert.Equal(l_stars - l_locked.UnlockPrice, Stars);
			Assert.True(l_locked.SavedAchievement.Unlocked);
			Click("closeButton");
			Assert.Null(Named("panel"));
		}

		/// <summary>
		/// Opening more games counts toward its achievement (paid once), and a listed game opens its store page.
		/// </summary>
		[Fact]
		public void MoreGamesPaysItsAchievementAndOpensTheStore()
		{
			StartGame();
			Saveable.Achievement l_achievement = God.PrayFor<Achievements.AchievementsManager>().AchievementsRoot[24];
			bool l_paidBefore = Completed(l_achievement);
			int l_stars = Stars;

			Click("moreGamesButton");
			Assert.Equal(SceneName.MoreGames.ToString(), SceneManager.GetActiveScene().name);
			Assert.True(Completed(l_achievement));
			Assert.Equal(l_stars + (l_paidBefore ? 0 : l_achievement.Reward), Stars);
			Assert.True(l_paidBefore || l_achievement.Reward > 0);

			Click("Bomber");
			Assert.Contains(EngineHost.OpenedUrls, u => u.StartsWith("https://play.google.com/store/apps/details?id=com.example.bomber"));
		}

		/// <summary>
		/// Out of stars, a locked achievement can't be bought: the experience popup offers the academy, and no
		/// ad (none is ever shown) so watching one for stars gives nothing.
		/// </summary>
		[Fact]
		public void OutOfStarsNoAdGivesStars()
		{
			StartGame();
			Click("achievementsButton");
			God.PrayFor<StoreAssets>().ConsumeProduct(Stars);
			CoreGameEventsManager.Publish(null, new UI.Experience.RefreshExperienceViewEvent());
			Assert.Equal(0, Stars);

			Click("lockButton");
			Assert.NotNull(Button("noAdsButton"));
			Assert.NotNull(Button("academyButton"));
			Assert.Null(Button("adsButton"));

			bool l_adResult = false;
			God.PrayFor<Ads.AdsManager>().ShowAd(r => l_adResult = true);
			Click("noAdsButton");
			Assert.True(l_adResult);
			Assert.Equal(0, Stars);
			Assert.Equal("0", Named("experienceValueLabel").GetComponent<UnityEngine.UI.Text>().text);

			Click("lockButton");
			Click("academyButton");
			Assert.Equal(SceneName.Academy.ToString(), SceneManager.GetActiveScene().name);
		}

		/// <summary>
		/// The team editor (Teams, then a gender) pages the men's teams from id 1 and shows each team's players.
		/// </summary>
		[Fact]
		public void TeamEditorPagesToATappedTeam()
		{
			StartGame();
			OpenTeamEditor(Gender.GenderType.MEN);
			var l_teams = UnityEngine.Object.FindObjectOfType<TeamEdit.TeamsEditTeamSlotManager>().Teams;
			Assert.Contains(l_teams, t => t.Id == 1);
			Assert.All(l_teams, t => Assert.InRange(t.Id, 1, 100));
			var l_rows = Host.SceneObjects.ActiveObjects().Select(o => o.GetComponent<TeamEdit.TeamsEditPlayerEdit>()).Where(r => r != null && r.name != "prefabRow").ToList();
			Assert.Equal(14, l_rows.Count);

			// A tap on the second team's slot pages to it and its players are shown.
			EngineHost.Click(Host.SceneObjects.ActiveObjects().Where(o => o.name == "slotButton").ElementAt(1));
			RunUntil(() => false, 1500);
			Assert.Equal(l_teams[1].Contenders.Values.OrderBy(c => c.Id).First().Name, FirstNameField().text);
		}

		/// <summary>
		/// A player renamed in the editor is saved when the editor is left and kept when the team is loaded
		/// again; restoring the team's defaults gives the original name back.
		/// </summary>
		[Fact]
		public void RenamedPlayerSurvivesAReloadUntilDefaultsAreRestored()
		{
			StartGame();
			OpenTeamEditor(Gender.GenderType.WOMEN);
			TeamInfo l_team = UnityEngine.Object.FindObjectOfType<TeamEdit.TeamsEditTeamSlotManager>().Teams[0];
			Assert.InRange(l_team.Id, 101, 200);
			l_team.Init(); // the teams are loaded once per process: their saves go to this test's data folder from here on
			ContenderInfo l_first = l_team.Contenders.Values.OrderBy(c => c.Id).First();
			string l_original = l_first.Name;

			UnityEngine.UI.InputField l_name = FirstNameField();
			Assert.Equal(l_original, l_name.text);
			l_name.Select();
			l_name.text = "Renamed Player";
			l_name.DeactivateInputField();
			Click("backButton");
			Assert.Equal(SceneName.MainMenu.ToString(), SceneManager.GetActiveScene().name);

			l_team.Init();
			Assert.Equal("Renamed Player", l_team.Contenders[l_first.Id].Name);

			OpenTeamEditor(Gender.GenderType.WOMEN);
			Click("restoreDefaultsButton");
			Click("positiveButton");
			Assert.Equal(l_original, FirstNameField().text);
			l_team.Init();
			Assert.Equal(l_original, l_team.Contenders[l_first.Id].Name);
		}

		/// <summary>
		/// A first quick match offers the how-to; paging it to its last page completes the how-to-play
		/// achievement, and Next there goes back to the menu.
		/// </summary>
		[Fact]
		public void FirstQuickMatchOffersTheHowToWhichPagesToTheEnd()
		{
			StartGame();
			Click("quickMatchButton");
			Click("positiveButton");
			Assert.Equal(SceneName.Tutorial.ToString(), SceneManager.GetActiveScene().name);
			Assert.True(Tutorials.TutorialsManager.PlayerSawTutorial);

			var l_pages = UnityEngine.Object.FindObjectOfType<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
			int l_count = l_pages.GetComponent<UnityEngine.UI.ScrollRect>().content.childCount;
			for (int l_page = 1; l_page < l_count; l_page++)
			{
				Click("nextButton");
				EngineHost.RunUntil(() => !l_pages.Lerp, 2000);
			}
			Assert.Equal(l_count - 1, l_pages.CurrentPage);
			Assert.True(Completed(God.PrayFor<Achievements.AchievementsManager>().AchievementsRoot[23]));

			Click("nextButton");
			Assert.Equal(SceneName.MainMenu.ToString(), SceneManager.GetActiveScene().name);
		}

		/// <summary>
		/// The CMS posts of the player's language are listed in Messages (title, text, date, the picture from its
		/// address), their count shows on the menu until they are read, and tapping one opens it; with no CMS to
		/// reach the inbox shows its failure popup.
		/// </summary>
		[Fact]
		public void MessagesListTheServersNewsAndOpenOne()
		{
			var l_state = TestServer.Server.State;
			l_state.Media["post.png"] = new Texture2D(4, 2).EncodeToPNG();
			l_state.Posts = Newtonsoft.Json.Linq.JArray.Parse(@"[
				{ 'id': 2, 'title': 'New stadiums', 'body': 'Three courts [n]to play in', 'media': '{server}media/post.png', 'category': [ { 'name': 'EN' } ], 'modified': '2026-06-01T09:30:00' },
				{ 'id': 1, 'title': 'Beach', 'body': 'Sand', 'media': '', 'category': [ { 'name': 'EN' } ], 'modified': '2026-05-01T09:00:00' },
				{ 'id': 3, 'title': 'Plaża', 'body': 'Piasek', 'media': '', 'category': [ { 'name': 'PL' } ], 'modified': '2026-05-01T09:00:00' } ]");
			string l_cms = Environment.GetEnvironmentVariable("VOLLEYBALL_CMS_URL");
			string Amount() => Named("amount")?.GetComponent<UnityEngine.UI.Text>().text;
			bool Shown() => UnityEngine.Object.FindObjectOfType<UI.Messages.FullScreenImage>() != null;
			try
			{
				StartGame();
				Assert.True(RunUntil(() => Amount() == "2", 5000));
				Click("messagesButton");
				Assert.Equal(SceneName.Messages.ToString(), SceneManager.GetActiveScene().name);
				string[] l_contents = Host.SceneObjects.ActiveObjects().Select(o => o.GetComponent<TMPro.TextMeshProUGUI>()?.text).Where(t => t != null).ToArray();
				Assert.Equal(new[] { "<b>NEW STADIUMS</b>\n\nThree courts \nto play in", "<b>BEACH</b>\n\nSand" }, l_contents);
				Assert.Contains("09:30, 01.06.2026", Texts("date"));
				Assert.Contains(Host.SceneObjects.ActiveObjects(), o => o.name == "image" && o.GetComponent<UnityEngine.UI.Image>().sprite?.rect.width == 4);

				Click("messagePrefab(Clone)");
				Assert.Equal(SceneName.SingleMessage.ToString(), SceneManager.GetActiveScene().name);
				Assert.False(Shown()); Click("imageButton"); Assert.True(Shown());
				Click("button"); Assert.True(RunUntil(() => !Shown(), 3000));
				Click("backButton");
				Click("backButton");
				Assert.True(string.IsNullOrEmpty(Amount()));

				// A start with no CMS to reach: the news stay unassigned and the inbox shows its failure popup.
				Environment.SetEnvironmentVariable("VOLLEYBALL_CMS_URL", "http://127.0.0.1:" + TestServer.FreePort() + "/");
				typeof(UI.Messages.NewsHolder).GetField("_news", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
				StartGame();
				Click("messagesButton");
				Assert.True(RunUntil(() => Button("failedPopupButton") != null, 5000));
			}
			finally
			{
				Environment.SetEnvironmentVariable("VOLLEYBALL_CMS_URL", l_cms);
				l_state.Posts.Clear();
				l_state.Media.Remove("post.png");
			}
		}

		/// <summary>
		/// A post whose picture the server doesn't have (an error status) is still listed, with the posts after it,
		/// and the loading popup goes.
		/// </summary>
		[Fact]
		public void MessagesListPostsWhosePictureFails()
		{
			var l_state = TestServer.Server.State;
			l_state.Posts = Newtonsoft.Json.Linq.JArray.Parse(@"[
				{ 'id': 12, 'title': 'Lost picture', 'body': 'Gone', 'media': '{server}media/missing.png', 'category': [ { 'name': 'EN' } ], 'modified': '2026-06-01T09:30:00' },
				{ 'id': 11, 'title': 'Beach', 'body': 'Sand', 'media': '', 'category': [ { 'name': 'EN' } ], 'modified': '2026-05-01T09:00:00' } ]");
			try
			{
				StartGame();
				RunUntil(() => Named("amount")?.GetComponent<UnityEngine.UI.Text>().text == "2", 5000);
				Click("messagesButton");
				RunUntil(() => Named("loadingPopup") == null, 3000);
				string[] l_contents = Host.SceneObjects.ActiveObjects().Select(o => o.GetComponent<TMPro.TextMeshProUGUI>()?.text).Where(t => t != null).ToArray();
				Assert.Equal(new[] { "<b>LOST PICTURE</b>\n\nGone", "<b>BEACH</b>\n\nSand" }, l_contents);
				Assert.Null(Named("loadingPopup"));
			}
			finally
			{
				l_state.Posts.Clear();
			}
		}

		/// <summary>
		/// The how-to's pages show their texts in the chosen language; the daily rewards' help panel comes up on
		/// the first visit only.
		/// </summary>
		[Fact]
		public void TutorialTextsInBothLanguagesAndHelpShownOnce()
		{
			StartGame();
			Click("tutorialButton");
			Assert.Contains(Texts("pageText"), t => t.StartsWith("TOUCH THE COURT"));
			Click("backButton");
			Click("polishLanguageButton");
			Click("tutorialButton");
			Assert.Contains(Texts("pageText"), t => t.StartsWith("DOTKNIJ BOISKA"));
			Click("backButton");
			Click("englishLanguageButton"); // the language is the process's

			Click("rewardsButton");
			Assert.Contains(Texts("content"), t => t.Length > 0);
			Click("hideButton");
			RunUntil(() => false, 1000);
			Assert.Null(Named("hideButton"));
			Click("backButton");
			Click("rewardsButton");
			Assert.Null(Named("hideButton"));
		}

		/// <summary>
		/// Share hands Android's share chooser the translated message; the share achievement pays once.
		/// </summary>
		[Fact]
		public void ShareStartsTheChooserAndPaysItsAchievementOnce()
		{
			StartGame();
			Saveable.Achievement l_share = God.PrayFor<Achievements.AchievementsManager>().AchievementsRoot[26];
			int l_stars = Stars;

			Click("shareButton");
			Click("shareButton");

			Assert.Equal(2, EngineHost.StartedActivities.Count);
			Assert.Contains("android.intent.extra.TEXT=" + God.PrayFor<GameTranslator>().Translate("SHARE_MSG"), EngineHost.StartedActivities[0].ToString());
			Assert.True(Completed(l_share));
			Assert.Equal(l_stars + l_share.Reward, Stars);
		}

		/// <summary>
		/// The sound button turns the sound off: the menu music stops and the icon shows it; again turns it back on.
		/// </summary>
		[Fact]
		public void SoundButtonStopsTheMusicAndSwitchesTheIcon()
		{
			StartGame();
			var l_music = UnityEngine.Object.FindObjectOfType<Sounds.SoundManager>().GetComponentsInChildren<AudioSource>().First(a => a.name == "menuBackgroundAudioSource");
			Assert.True(l_music.isPlaying);

			Click("soundButton");
			RunUntil(() => !l_music.isPlaying, 3000);
			Assert.False(Sounds.SoundManager.SoundIsOn);
			Assert.False(l_music.isPlaying);
			Assert.Equal("soundOff", Named("soundButton").GetComponent<UnityEngine.UI.Image>().sprite.name);

			Click("soundButton");
			Assert.True(l_music.isPlaying);
		}

		/// <summary>
		/// In a development build the match scene's reload key loads the scene again.
		/// </summary>
		[Fact]
		public void DevelopmentBuildHasTheMatchDebugTools()
		{
			StartGame();
			EngineHost.IsDebugBuild = true;
			try
			{
				SceneManager.LoadScene(SceneName.Game.ToString());
				RunUntil(() => false, 200);
				int l_loads = 0;
				UnityEngine.Events.UnityAction<Scene, LoadSceneMode> l_loaded = (s, m) => l_loads++;
				SceneManager.sceneLoaded += l_loaded;
				EngineHost.KeyDown(KeyCode.R);
				RunUntil(() => l_loads > 0, 500);
				EngineHost.KeyUp(KeyCode.R);
				Assert.Equal(1, l_loads);
				SceneManager.sceneLoaded -= l_loaded;
			}
			finally
			{
				EngineHost.IsDebugBuild = false;
			}
		}

		// ---- walking the game -----------------------------------------------------------------------------

		private static bool Completed(Saveable.Achievement achievement)
		{
			return achievement.SavedAchievement != null && achievement.SavedAchievement.CompletedHard;
		}

		private static int Stars => God.PrayFor<StoreAssets>().Pr_Stars;

		private static void StartGame()
		{
			EngineHost.Reset();
			EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "sidejobs-" + Guid.NewGuid().ToString("N"));
			Host.SceneObjects.Install();
			SceneManager.LoadScene((int)SceneName.Initialization);
			Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == SceneName.MainMenu.ToString(), 20000));
			RunUntil(() => false, 300);
		}

		private static UnityEngine.UI.InputField FirstNameField()
		{
			return Host.SceneObjects.ActiveObjects().Where(o => o.name == "input" && o.transform.parent.name != "prefabRow")
				.Select(o => o.GetComponent<UnityEngine.UI.InputField>()).First();
		}

		private static void OpenTeamEditor(Gender.GenderType gender)
		{
			CoreSceneManager.AddParam("currentGender", gender);
			God.PrayFor<GameSaveManager>().OnGenderSelected(Match.MatchType.QuickMatch, gender, 0, true);
			RunUntil(() => SceneManager.GetActiveScene().name == SceneName.TeamsEdit.ToString(), 1500);
			RunUntil(() => false, 300);
		}

		private static bool Grab(RewardDay day)
		{
			bool? l_grabbed = null;
			EventHandler l_handler = (s, e) => l_grabbed = ((DailyRewardGrabbedEvent)e).Grabbed;
			CoreGameEventsManager.Subscribe<DailyRewardGrabbedEvent>(l_handler);
			try
			{
				CoreGameEventsManager.Publish(null, new GrabDailyRewardEvent(day));
				RunUntil(() => l_grabbed.HasValue, 5000);
				RunUntil(() => false, 100);
				return l_grabbed == true;
			}
			finally
			{
				CoreGameEventsManager.Unsubscribe<DailyRewardGrabbedEvent>(l_handler);
			}
		}

		private static UI.Academy.ShopItem[] ShopItems()
		{
			return Host.SceneObjects.ActiveObjects().Select(o => o.GetComponent<UI.Academy.ShopItem>())
				.Where(i => i != null && i.name != "shopItemPrefab").ToArray();
		}

		private static string[] Texts(string name)
		{
			return Host.SceneObjects.ActiveObjects().Where(o => o.name == name).Select(o => o.GetComponent<UnityEngine.UI.Text>().text).ToArray();
		}

		private static GameObject Named(string name)
		{
			return Host.SceneObjects.ActiveObjects().FirstOrDefault(o => o.name == name);
		}

		private static GameObject Button(string name)
		{
			return Host.SceneObjects.ActiveObjects()
				.FirstOrDefault(o => o.name == name && o.GetComponent<UnityEngine.UI.Selectable>() != null);
		}

		private static void Click(string name)
		{
			GameObject l_button = Button(name);
			Assert.True(l_button != null, "no active button " + name);
			string l_scene = SceneManager.GetActiveScene().name;
			EngineHost.Click(l_button);
			RunUntil(() => SceneManager.GetActiveScene().name != l_scene, 500);
			RunUntil(() => false, 100);
		}

		/// <summary>
		/// Runs frames in real time (network answers arrive on other threads) until the condition holds.
		/// </summary>
		private static bool RunUntil(Func<bool> until, int milliseconds)
		{
			var l_deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
			while (!until() && DateTime.UtcNow < l_deadline)
			{
				EngineHost.Step();
				System.Threading.Thread.Sleep(2);
			}
			return until();
		}
	}
}
