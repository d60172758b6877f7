using System;
using System.Collections.Generic;
using System.Linq;
using Core.DI;
using Firebase.Database;
using Firebase.RemoteConfig;
using Saveable;
using UI;
using UnityEngine;
using VolleyballChampionshipsMultiWebServiceProvider.Types;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs that rest on the web-service stand-in's data: the catalogue (women's teams), the news and the CMS
	/// popups.
	/// </summary>
	[Collection("Game")]
	public class ServerJobsTests : IDisposable
	{
		public void Dispose()
		{
			MenuWalk.CloseOpenPopups();
			EngineHost.Reset();
			EngineHost.SceneLoading = null;
		}

		/// <summary>
		/// With the stand-in's data, the start shows the install promo from the database (its stars paid on
		/// Collect) and the banner whose tap opens the ad's address.
		/// </summary>
		[Fact]
		public void StartFromTheDataShowsThePromoAndTheBanner()
		{
			WithTheData(() =>
			{
				MenuWalk.StartToMainMenu();
				// The menu's step runs once a process (the container's one instance): on the process's first start
				// the news come before the promo.
				bool l_newsFirst = MenuWalk.RunUntil(() => MenuWalk.Texts().Any(t => t.StartsWith("Women's teams are here")), 1500);
				if (l_newsFirst)
				{
					MenuWalk.Click("positiveButton");
				}
				Assert.True(MenuWalk.RunUntil(() => MenuWalk.Texts().Contains("Thanks for installing. Here are 100 stars.")));
				int l_stars = God.PrayFor<StoreAssets>().Pr_Stars;
				MenuWalk.Click("positiveButton");
				Assert.Equal(l_stars + 100, God.PrayFor<StoreAssets>().Pr_Stars);
				MenuWalk.Click("imageButton");
				Assert.Contains("https://www.studio.example/contest", EngineHost.OpenedUrls);
			});
		}

		/// <summary>
		/// An update message with one button (no second button's fields in the database) shows its popup with that
		/// one button, which opens the store.
		/// </summary>
		[Fact]
		public void OneButtonUpdateMessageShowsItsPopup()
		{
			WithTheData(() =>
			{
				var l_state = TestServer.Server.State;
				l_state.RemoteConfig["update_normal"] = "2000000";
				l_state.RemoteConfig["install_promo"] = "0";
				foreach (string l_language in new[] { "en", "pl" })
				{
					l_state.Database["updates"]["normal"][l_language] = Newtonsoft.Json.Linq.JObject.Parse(
						"{ 'title': 'Update', 'msg': 'A new version is out.', 'button1_text': 'Get it', 'button1_action': 'open_url', 'button1_extra_android': 'https://store.example/volleyball' }");
				}
				MenuWalk.StartToMainMenu();
				if (MenuWalk.RunUntil(() => MenuWalk.Texts().Any(t => t.StartsWith("Women's teams are here")), 1500))
				{
					MenuWalk.Click("positiveButton");
				}
				Assert.True(MenuWalk.RunUntil(() => MenuWalk.Texts().Contains("A new version is out.")));
				Assert.DoesNotContain(Host.SceneObjects.ActiveObjects(), o => o.name == "negativeButton");
				MenuWalk.Click("positiveButton");
				Assert.Contains("https://store.example/volleyball", EngineHost.OpenedUrls);
			});
		}

		/// <summary>
		/// Women → the women's Nations Cup → the team screen lists the 32 women's teams; Unlock pays the
		/// current team's price (its men's team's) in stars and unlocks it.
		/// </summary>
		[Fact]
		public void WomensTeamsShowOnTheTeamScreenAndUnlockWithStars()
		{
			MenuWalk.StartToMainMenu();
			MenuWalk.Click("tournamentButton");
			if (MenuWalk.Texts().Contains("This is your first tournament. Would you like to see how to play first?"))
			{
				MenuWalk.Click("negativeButton");
			}
			MenuWalk.Click("button", 3);
			MenuWalk.Click("button", 2);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Difficulty.ToString()));
			MenuWalk.Click("easyButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MatchLength.ToString()));
			MenuWalk.Click("shortButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectTeam.ToString()));
			Assert.Equal(32, Host.SceneObjects.ActiveObjects().Count(o => o.name == "slotButton"));

			var l_store = God.PrayFor<StoreAssets>();
			var l_shop = God.PrayFor<VirtualStoreAssets>();
			int l_stars = l_store.Pr_Stars;
			List<int> l_locked = l_shop.GetTeams().Where(t => t.Pr_Id > 100 && t.Pr_IsLock).Select(t => t.Pr_Id).ToList();
			MenuWalk.Click("unlockButton");

			TeamProduct l_unlocked = l_shop.GetTeams().Single(t => l_locked.Contains(t.Pr_Id) && !t.Pr_IsLock);
			// The price is paid; the first unlocked team's achievement pays less back.
			Assert.True(l_store.Pr_Stars < l_stars);
			Assert.Equal(l_shop.GetTeam(l_unlocked.Pr_Id - 100).Pr_Price, l_unlocked.Pr_Price);
		}

		/// <summary>
		/// Runs the walk with the tests' stand-in holding the data file's news, Remote Config, database and bonus
		/// keys (the game asks Remote Config of the stand-in), and empties them afterwards.
		/// </summary>
		private static void WithTheData(Action walk)
		{
			var l_state = TestServer.Server.State;
			string l_previous = Environment.GetEnvironmentVariable(FirebaseRemoteConfig.URL_VARIABLE);
			l_state.Load(GameServer.ServiceState.DataFile);
			Environment.SetEnvironmentVariable(FirebaseRemoteConfig.URL_VARIABLE, TestServer.Server.RemoteConfigUrl);
			try
			{
				walk();
			}
			finally
			{
				Environment.SetEnvironmentVariable(FirebaseRemoteConfig.URL_VARIABLE, l_previous);
				l_state.NewsVersion = 0;
				l_state.NewsText.Clear();
				l_state.RemoteConfig.Clear();
				l_state.Database = new Newtonsoft.Json.Linq.JObject();
				l_state.Posts.Clear();
				l_state.Catalogue.Clear();
				l_state.Media.Clear();
				l_state.HowToTexts.Clear();
				l_state.BonusKeys.Clear();
				FirebaseRemoteConfig.Clear();
				FirebaseDatabase.Clear();
			}
		}

		/// <summary>
		/// The server's price and the player's items reach a women's team product as they do a men's.
		/// </summary>
		[Fact]
		public void ServerPriceAndOwnedItemReachAWomensTeam()
		{
			var l_owned = new Item(105, 0, "team_105", new Currency { Quantity = 333 }, ItemCategory.team, 1);

			VirtualShopState l_state = new VirtualShopState().InitShopItems(new List<Item> { l_owned }, new List<Item> { l_owned });

			TeamProduct l_team = l_state.Pr_Teams.Single(t => t.Pr_Id == 105);
			Assert.Equal(333, l_team.Pr_Price);
			Assert.False(l_team.Pr_IsLock);
			Assert.Equal(l_state.Pr_Teams.Single(t => t.Pr_Id == 6).Pr_Price, l_state.Pr_Teams.Single(t => t.Pr_Id == 106).Pr_Price);
		}
	}
}
