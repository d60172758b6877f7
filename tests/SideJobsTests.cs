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
	public class SideJobsTests
	{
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

		// ---- walking the game -----------------------------------------------------------------------------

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
			RunUntil(() => SceneManager.GetActiveScene().name != l_scene, 1500);
			RunUntil(() => false, 300);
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
