using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.DI;
using Firebase.Database;
using Firebase.RemoteConfig;
using Localization;
using Saveable;
using Sounds;
using UI;
using UI.MainMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Walks the program as a player would: the start's scene objects (Host.SceneObjects), frames of the player loop in
	/// real time (the web-service stand-in answers), clicks on buttons by name.
	/// </summary>
	internal static class MenuWalk
	{
		public static string Scene => SceneManager.GetActiveScene().name;

		/// <summary>
		/// A fresh data folder, the start's scenes, and the start up to the main menu; no save slot is taken.
		/// </summary>
		public static void StartToMainMenu()
		{
			CloseOpenPopups();
			EngineHost.Reset();
			EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));
			Host.SceneObjects.Install();
			SceneManager.LoadScene((int)SceneName.Initialization);
			Assert.True(RunUntil(() => Scene == SceneName.MainMenu.ToString(), 20000));
			Value(God.PrayFor<GameSaveManager>().SavedGames).Games.Clear();
			Run(200);
		}

		/// <summary>
		/// Menu → the mode's button → no tutorial → the gender (men unless told), with stars enough to buy teams.
		/// </summary>
		public static void WalkToGender(string modeButton, string gender = "Men")
		{
			StartToMainMenu();
			God.PrayFor<StoreAssets>().Pr_Stars = 1000;
			Click(modeButton);
			Click("negativeButton");
			ClickRow(gender);
		}

		public static void ChooseLevelAndLength(string difficultyButton, string lengthButton)
		{
			Assert.True(RunUntil(() => Scene == SceneName.Difficulty.ToString()), Scene + ": " + string.Join(" | ", Texts()));
			Click(difficultyButton);
			Assert.True(RunUntil(() => Scene == SceneName.MatchLength.ToString()));
			Click(lengthButton);
			Assert.True(RunUntil(() => Scene == SceneName.SelectTeam.ToString() && Texts().Count > 3), string.Join("\n", EngineHost.Errors.Skip(EngineHost.Errors.Count - 2)));
		}

		/// <summary>
		/// A quick match up to its pre-match screen: the player's team, then the second team as the opponent.
		/// </summary>
		public static void WalkToQuickMatch(string difficultyButton, string lengthButton, string gender = "Men")
		{
			WalkToGender("quickMatchButton", gender);
			ChooseLevelAndLength(difficultyButton, lengthButton);
			BuyOrChooseTeam();
			Assert.True(RunUntil(() => Texts().Contains("Now choose the team you want to play against.")));
			Click("positiveButton");
			Click("slotButton", 2);
			Run(1000);
			BuyOrChooseTeam();
			Assert.True(RunUntil(() => Scene == SceneName.BeforeMatchSummary.ToString() && Texts().Count > 4));
		}

		/// <summary>
		/// Unlocks the team shown (with stars) or, when an earlier walk in this process bought it already, chooses it.
		/// </summary>
		public static void BuyOrChooseTeam()
		{
			bool l_locked = Host.SceneObjects.ActiveObjects().Any(o => o.name == "unlockButton");
			Click(l_locked ? "unlockButton" : "chooseButton");
		}

		/// <summary>
		/// Closes (as cancelled) the popups a walk left open: the popup view model is shared by the whole process, and
		/// an open popup would hold back every later one and take the back key.
		/// </summary>
		public static void CloseOpenPopups()
		{
			UI.Popups.PopupViewModel l_popups;
			try
			{
				l_popups = God.PrayFor<UI.Popups.PopupViewModel>();
			}
			catch (InvalidOperationException)
			{
				return;
			}
			var l_flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			var l_current = typeof(UI.Popups.PopupViewModel).GetField("_current", l_flags);
			for (int l_open = 0; l_open < 20 && l_current.GetValue(l_popups) != null; l_open++)
			{
				typeof(UI.Popups.PopupViewModel).GetMethod("OnCancelButtonClick", l_flags).Invoke(l_popups, null);
			}
		}

		/// <summary>
		/// The record's value (the game reads it internally).
		/// </summary>
		public static T Value<T>(GameSaver.SaveRecord<T> record)
		{
			return (T)typeof(GameSaver.SaveRecord<T>).GetProperty("Value", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(record);
		}

		public static bool RunUntil(Func<bool> until, int milliseconds = 5000)
		{
			var l_deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
			while (!until() && DateTime.UtcNow < l_deadline)
			{
				EngineHost.Step();
				System.Threading.Thread.Sleep(1);
			}
			return until();
		}

		public static void Run(int milliseconds)
		{
			RunUntil(() => false, milliseconds);
		}

		/// <summary>
		/// Clicks the n-th active button of that name and lets the frames after it run.
		/// </summary>
		public static void Click(string name, int nth = 1)
		{
			GameObject l_button = Host.SceneObjects.ActiveObjects()
				.Where(o => o.name == name && o.GetComponent<UnityEngine.UI.Selectable>() != null)
				.Skip(nth - 1).FirstOrDefault();
			Assert.True(l_button != null, "no active button " + name + " #" + nth);
			EngineHost.Click(l_button);
			Run(150);
		}

		/// <summary>
		/// Clicks the button that sits beside the text (a row made from a prefab: its label and its button).
		/// </summary>
		public static void ClickRow(string text, string button = "button")
		{
			Transform l_row = Host.SceneObjects.ActiveObjects()
				.Where(o => o.GetComponent<UnityEngine.UI.Text>() != null && o.GetComponent<UnityEngine.UI.Text>().text == text)
				.Select(o => o.transform.parent).FirstOrDefault();
			Assert.True(l_row != null, "no row showing " + text);
			GameObject l_button = l_row.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.name == button);
			EngineHost.Click(l_button);
			Run(150);
		}

		/// <summary>
		/// The texts the screen shows now.
		/// </summary>
		public static List<string> Texts()
		{
			return Host.SceneObjects.ActiveObjects()
				.Select(o => o.GetComponent<UnityEngine.UI.Text>())
				.Where(t => t != null && !string.IsNullOrEmpty(t.text))
				.Select(t => t.text)
				.ToList();
		}

		public static void Key(KeyCode key)
		{
			EngineHost.KeyDown(key);
			EngineHost.Step();
			EngineHost.KeyUp(key);
			Run(150);
		}
	}

	[Collection("Game")]
	public class MenuJobsTests : IDisposable
	{
		public void Dispose()
		{
			MenuWalk.CloseOpenPopups();
			EngineHost.Reset();
			EngineHost.SceneLoading = null;
		}

		/// <summary>
		/// From the main menu the player switches the language, turns the sound off, opens the Facebook page and
		/// the privacy policy, and quits after saying yes to the exit question.
		/// </summary>
		[Fact]
		public void MainMenuSettingsLinksAndQuit()
		{
			MenuWalk.StartToMainMenu();

			MenuWalk.Click("polishLanguageButton");
			Assert.Equal(GameLanguage.PL, LanguagesManager.CurrentLanguage);
			Assert.Equal((int)GameLanguage.PL, PlayerPrefs.GetInt(LanguagesManager.KEY_GAME_LANGUAGE));
			MenuWalk.Click("englishLanguageButton");
			Assert.Equal(GameLanguage.ENG, LanguagesManager.CurrentLanguage);

			bool l_sound = SoundManager.SoundIsOn;
			MenuWalk.Click("soundButton");
			Assert.Equal(!l_sound, SoundManager.SoundIsOn);

			MenuWalk.Click("fbButton");
			MenuWalk.Click("privacyPolicyButton");
			Assert.Equal(new[] { "https://www.facebook.com/examplegamepage/", "https://www.studio.example/policies/privacypolicy.html" }, EngineHost.OpenedUrls);

			MenuWalk.Key(KeyCode.Escape);
			MenuWalk.Click("positiveButton");
			Assert.True(EngineHost.QuitRequested);
		}

		/// <summary>
		/// The back key asks first; answering no keeps the game running on the main menu.
		/// </summary>
		[Fact]
		public void BackOnTheMainMenuQuitsOnlyAfterYes()
		{
			MenuWalk.StartToMainMenu();

			MenuWalk.Key(KeyCode.Escape);
			Assert.Contains("Do you really want to quit the game?", MenuWalk.Texts());
			MenuWalk.Click("negativeButton");

			Assert.False(EngineHost.QuitRequested);
			Assert.Equal(SceneName.MainMenu.ToString(), MenuWalk.Scene);
			Assert.DoesNotContain("Do you really want to quit the game?", MenuWalk.Texts());
		}

		/// <summary>
		/// News the player has not seen comes up once in a popup; closing it ends the step, and the version is
		/// remembered, so the next start asks for newer news only and, with none, ends the step at once.
		/// </summary>
		[Fact]
		public void WhatsNewShowsUnseenNewsOnce()
		{
			MenuWalk.StartToMainMenu();
			var l_state = TestServer.Server.State;
			l_state.NewsVersion = 7;
			l_state.NewsText[Language.EN] = "Beach courts are here";
			try
			{
				var l_action = new MainMenuOrderedActionWhatsNewPopup(God.PrayFor<VolleyballChampionshipsMultiWebServiceProvider.WebServiceProvider>());
				bool l_finalized = false;
				l_action.OnFinalize += () => l_finalized = true;
				l_action.Execute();
				Assert.True(MenuWalk.RunUntil(() => MenuWalk.Texts().Contains("Beach courts are here")));
				Assert.Equal(7, PlayerPrefs.GetInt("lastSeenNewsVersion"));
				MenuWalk.Click("positiveButton");
				Assert.True(l_finalized);

				var l_again = new MainMenuOrderedActionWhatsNewPopup(God.PrayFor<VolleyballChampionshipsMultiWebServiceProvider.WebServiceProvider>());
				bool l_againFinalized = false;
				l_again.OnFinalize += () => l_againFinalized = true;
				l_again.Execute();
				Assert.True(MenuWalk.RunUntil(() => l_againFinalized));
				Assert.DoesNotContain("Beach courts are here", MenuWalk.Texts());
			}
			finally
			{
				l_state.NewsVersion = 0;
				l_state.NewsText.Clear();
			}
		}

		/// <summary>
		/// A normal-update version from remote config at or above the game's brings the CMS message from the
		/// database up at the start; its first button does what the message says (here: opens the store page).
		/// </summary>
		[Fact]
		public void RemoteConfigUpdateBringsTheCmsMessage()
		{
			FirebaseRemoteConfig.SetFetchedValue("update_normal", 2000000);
			FirebaseDatabase.SetValue("updates/normal/en", new Dictionary<string, object>
			{
				{ "title", "Update" }, { "msg", "A new version is out" },
				{ "button1_text", "Get it" }, { "button1_action", "open_url" }, { "button1_extra_ios", "" }, { "button1_extra_android", "https://store.example/volley" },
				{ "button2_text", "Later" }, { "button2_action", "cancel" }, { "button2_extra_ios", "" }, { "button2_extra_android", "" },
			});
			try
			{
				MenuWalk.StartToMainMenu();
				Assert.True(MenuWalk.RunUntil(() => MenuWalk.Texts().Contains("A new version is out")));
				MenuWalk.Click("positiveButton");
				Assert.Contains("https://store.example/volley", EngineHost.OpenedUrls);
			}
			finally
			{
				FirebaseRemoteConfig.Clear();
				FirebaseDatabase.Clear();
			}
		}
	}
}
