using System;
using System.IO;
using Core.DI;
using Core.InternalCommunication;
using System.Linq;
using Host;
using Legacy.GameScene;
using Gender;
using Match;
using Rules;
using Saveable;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class MatchJobsTests : IDisposable
	{
		private readonly string m_folder = Path.Combine(Path.GetTempPath(), "MatchJobsTests-" + Guid.NewGuid().ToString("N"));

		public MatchJobsTests()
		{
			EngineHost.Reset();
			EngineHost.DataFolder = m_folder;
			GameSaver.InitializePersistentDataPath();
			SceneObjects.Install();
			God.Create();
		}

		public void Dispose()
		{
			EngineHost.Reset();
			if (Directory.Exists(m_folder))
				Directory.Delete(m_folder, true);
		}

		/// <summary>
		/// A quick match as the menu creates it (gender chosen, competition and match records
		/// made); the team screens that fill the match are stood in for by the match scene's own
		/// default match (team 1, the player's, below team 2).
		/// </summary>
		private static GameRules StartMatch()
		{
			CoreSceneManager.AddParam("currentGender", GenderType.MEN);
			GameSaveManager l_saves = God.PrayFor<GameSaveManager>();
			l_saves.OnGenderSelected(Match.MatchType.QuickMatch, GenderType.MEN, 0, false);
			l_saves.CurrentGame = null;
			new SceneChangeEvent(SceneName.Game).Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("Game"), 20));
			EngineHost.RunFrames(3);
			return God.PrayFor<GameRules>();
		}

		/// <summary>
		/// One rally won by the team: the point the judge awards, then the frames for its
		/// acceptance.
		/// </summary>
		private static void Point(GameRules rules, int teamId)
		{
			rules.PointRules.AddPointToTeam(teamId);
			EngineHost.RunFrames(50, 0.02f);
		}

		/// <summary>
		/// A set won 25:23 by the team, the points alternating up to 23:23.
		/// </summary>
		private static void PlaySet(GameRules rules, int winnerId)
		{
			for (int i = 0; i < 23; i++)
			{
				Point(rules, rules.TeamDown.TeamId);
				Point(rules, rules.TeamUp.TeamId);
			}
			Point(rules, winnerId);
			Point(rules, winnerId);
		}

		/// <summary>
		/// The set popup's confirm button, once its delayed popup is up.
		/// </summary>
		private static void ConfirmPopup()
		{
			EngineHost.RunFrames(150, 0.02f);
			UnityEngine.Object.FindObjectOfType<MatchPopupManager>().OnConfirmButtonClick();
			EngineHost.RunFrames(5, 0.02f);
		}

		/// <summary>
		/// The match scene joins its two teams to the rules; a match played point by point ends
		/// 3:1 for the player's (lower) team with each set's score recorded, and
		/// the after-match summary opens.
		/// </summary>
		[Fact]
		public void MatchPlayedPointByPointGoesToTheSummary()
		{
			GameRules l_rules = StartMatch();
			int l_down = l_rules.TeamDown.TeamId;
			int l_up = l_rules.TeamUp.TeamId;
			Assert.NotEqual(l_down, l_up);
			GameRulesPointsInfo l_points = l_rules.PointRules.PointsInfo;
			foreach (bool l_downWins in new[] { true, false, true, true })
			{
				int l_winner = l_downWins ? l_down : l_up;
				PlaySet(l_rules, l_winner);
				Assert.Equal(l_rules.IsTeamUp(l_winner) ? 25 : 23, l_points.TeamUpPoints);
				ConfirmPopup();
			}
			Assert.Equal(3, l_points.TeamDownSets);
			Assert.Equal(1, l_points.TeamUpSets);
			Assert.Equal(new[] { l_down, l_up, l_down, l_down }, l_points.SetsHistory.Select(h => h.TeamIdWonSet));
			Assert.All(l_points.SetsHistory, h => Assert.Equal((25, 23), (h.PointsTeamWon, h.PointsTeamLose)));
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("AfterMatchSummary"), 50));
		}

		/// <summary>
		/// After a 0:3 defeat the summary pays the long match's defeat stars once, and its next
		/// button ends the quick match and returns to the menu.
		/// </summary>
		[Fact]
		public void SummaryPaysDefeatStarsAndReturnsToTheMenu()
		{
			GameRules l_rules = StartMatch();
			StoreAssets l_store = God.PrayFor<StoreAssets>();
			// Stars as the summary opens (the match's achievements have paid theirs by then).
			int l_stars = -1;
			SceneManager.sceneLoaded += (scene, mode) => l_stars = scene.name == "AfterMatchSummary" ? l_store.Pr_Stars : l_stars;
			for (int i = 0; i < 3; i++)
			{
				PlaySet(l_rules, l_rules.TeamUp.TeamId);
				ConfirmPopup();
			}
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("AfterMatchSummary"), 50));
			EngineHost.RunFrames(3);
			int l_reward = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(VirtualStoreAssets.CURRENCY_FROM_DEFEAT_LONG);
			Assert.True(l_reward > 0);
			Assert.Equal(l_stars + l_reward, l_store.Pr_Stars);

			UnityEngine.Object.FindObjectOfType<UI.AfterMatchSummary.AfterMatchSummaryManager>().OnNextButtonClick();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("MainMenu"), 50));
			Assert.Null(God.PrayFor<GameSaveManager>().CurrentGame);
		}

		/// <summary>
		/// At 2:2 in sets the fifth set is played to 15 and still needs a two-point lead: 15:14
		/// goes on, 16:14 ends the match.
		/// </summary>
		[Fact]
		public void TieBreakGoesToFifteenWithTwoPointsLead()
		{
			GameRules l_rules = StartMatch();
			int l_down = l_rules.TeamDown.TeamId;
			int l_up = l_rules.TeamUp.TeamId;
			foreach (int l_winner in new[] { l_down, l_up, l_down, l_up })
			{
				PlaySet(l_rules, l_winner);
				ConfirmPopup();
			}
			Assert.True(l_rules.PointRules.IsTieBreak());
			for (int i = 0; i < 14; i++)
			{
				Point(l_rules, l_down);
				Point(l_rules, l_up);
			}
			GameRulesPointsInfo l_points = l_rules.PointRules.PointsInfo;
			Point(l_rules, l_down);
			Assert.Equal(2, l_points.TeamDownSets);
			Point(l_rules, l_down);
			Assert.Equal(3, l_points.TeamDownSets);
			Assert.Equal((16, 14), (l_points.SetsHistory.Last().PointsTeamWon, l_points.SetsHistory.Last().PointsTeamLose));
		}
	}
}
