using System;
using System.IO;
using Core.DI;
using Core.InternalCommunication;
using System.Linq;
using Host;
using Legacy.GameScene;
using Legacy.TeamsAndContenders;
using Gender;
using Match;
using Rules;
using Saveable;
using TeamsAndContenders;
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
			MenuWalk.CloseOpenPopups();
			EngineHost.IsDebugBuild = false;
			EngineHost.Reset();
			EngineHost.SceneLoading = null;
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

		private static GameRules Rules => God.PrayFor<GameRules>();

		/// <summary>
		/// A new user's quick match from the menu (men unless told, easy, short sets, the first team and the second
		/// as the opponent, bought with stars), Play on the pre-match screen, the intro skipped; returns once the
		/// match has loaded and its serve is being prepared (the pause button shows), no player's animation failing.
		/// </summary>
		private static void PlayQuickMatch(string gender = "Men")
		{
			MenuWalk.WalkToQuickMatch("easyButton", "shortButton", gender);
			EngineHost.IsDebugBuild = true;
			MenuWalk.Click("greenButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Game.ToString()));
			MenuWalk.Click("buttonSkip");
			Assert.True(MenuWalk.RunUntil(() => Shown("pauseButton")));
			Assert.DoesNotContain(EngineHost.Errors, e => e.StartsWith("Exception") || e.Contains("ArgumentNullException"));
		}

		private static bool Shown(string name)
		{
			return SceneObjects.ActiveObjects().Any(o => o.name == name);
		}

		/// <summary>
		/// The short match's defeat and victory rewards whose amounts the screen shows.
		/// </summary>
		private static string[] ShownRewards()
		{
			return new[] { VirtualStoreAssets.CURRENCY_FROM_DEFEAT_SHORT, VirtualStoreAssets.CURRENCY_FROM_VICTORY_SHORT }
				.Where(a => MenuWalk.Texts().Contains(VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(a).ToString())).ToArray();
		}

		/// <summary>
		/// The development build's way to end a match: pause, the debug button, a win or lose button of the
		/// debug panel, then the match popup's confirm.
		/// </summary>
		private static void EndMatchFromTheDebugPanel(string button)
		{
			MenuWalk.Click("pauseButton");
			MenuWalk.Click("debugButton");
			MenuWalk.Click(button);
			Assert.True(MenuWalk.RunUntil(() => Shown("confirmButton")));
			MenuWalk.Click("confirmButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.AfterMatchSummary.ToString()));
			MenuWalk.Run(300);
		}

		/// <summary>
		/// A women's match loads with both teams, the serve phase begins and the match is saved; save and leave
		/// from the pause menu goes to the menu, and after a restart the match resumes from its save slot, its ball
		/// awake when the saved match loads.
		/// </summary>
		[Fact]
		public void QuickMatchStartsIsSavedAndResumesFromItsSlot()
		{
			PlayQuickMatch("Women");
			Assert.True(Rules.TeamUp.TeamInitiated && Rules.TeamDown.TeamInitiated && Rules.TeamUp.IsBotAI);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Value(Rules.SavedGame).MatchStarted && Rules.GameState != GameState.GamePrepare));
			int l_player = MenuWalk.Value(Rules.SavedGame).PlayerTeamId;
			MenuWalk.Click("pauseButton");
			MenuWalk.Click("saveAndCloseButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MainMenu.ToString()));

			string l_data = EngineHost.DataFolder;
			EngineHost.Reset();
			EngineHost.DataFolder = l_data;
			typeof(Legacy.TeamsAndContenders.BallScript).GetProperty("Instance").SetValue(null, null); // no ball yet, as in a new process
			SceneObjects.Install();
			SceneManager.LoadScene((int)SceneName.Initialization);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MainMenu.ToString(), 20000));
			MenuWalk.Run(1000);
			MenuWalk.Click("quickMatchButton");
			Assert.True(MenuWalk.RunUntil(() => Shown("thisSlotButton")));
			object l_ball = null;
			EventHandler l_loaded = (s, e) => l_ball = Legacy.TeamsAndContenders.BallScript.Instance;
			CoreGameEventsManager.Subscribe<Match.InGameEvents.GameLoadedEvent>(l_loaded);
			MenuWalk.Click("thisSlotButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Game.ToString() && Rules.GameLoaded));
			Assert.True(MenuWalk.Value(Rules.SavedGame).MatchStarted);
			Assert.Equal(l_player, Rules.TeamDown.TeamId);
			Assert.True(MenuWalk.RunUntil(() => Rules.IsGameServing || Rules.IsGamePlaying));
			CoreGameEventsManager.Unsubscribe<Match.InGameEvents.GameLoadedEvent>(l_loaded);
			Assert.NotNull(l_ball);
		}

		/// <summary>
		/// The device's back key pauses and the pause menu resumes, the debug panel at three times the speed; the
		/// coach-time button asks for the player's time-out (it waits for the next break: the pause shows the overlay
		/// and the time-outs left) and with none left says so; a substitution picked on the panel is queued in
		/// the saved line-up, and the second libero, who may not come on, gets the warning instead.
		/// </summary>
		[Fact]
		public void PauseMenuResumesAsksForCoachTimeAndQueuesASubstitution()
		{
			PlayQuickMatch();
			MenuWalk.Key(KeyCode.Escape);
			Assert.True(Shown("continueButton"));
			Assert.Equal(0f, Time.timeScale);
			MenuWalk.Click("continueButton");
			Assert.False(Shown("continueButton"));
			Assert.Equal(1f, Time.timeScale);
			MenuWalk.Click("pauseButton");
			MenuWalk.Click("debugButton");
			MenuWalk.Click("timeScale3Button");
			Assert.Equal(3f, Time.timeScale);

			var l_coachTime = Rules.CoachTimeController.CoachTimeInfo;
			MenuWalk.Click("pauseButton");
			MenuWalk.Click("trainerTimeButton");
			Assert.True(l_coachTime.IsWaitingTeamDown);
			Assert.False(Shown("continueButton"));
			l_coachTime.TeamDownCoachTimesLeft = 0;
			MenuWalk.Click("pauseButton");
			Assert.True(Shown("waitingOverlay") && MenuWalk.Texts().Contains("0 <color=#55C7F0>/</color> 2"));
			l_coachTime.IsWaitingTeamDown = false;
			MenuWalk.Click("trainerTimeButton");
			Assert.False(l_coachTime.IsWaitingTeamDown);
			Assert.True(Shown("continueButton"));
			Assert.Contains("No time-outs are left in this set.", MenuWalk.Texts());
			MenuWalk.Click("positiveButton");

			MenuWalk.Click("playerChangeButton");
			int l_out = Rules.TeamDown.CurrentlyPlayingPlayers[0].ContenderInfo.Id;
			MenuWalk.Click("playerFL");
			MenuWalk.Click("partnerButton(Clone)");
			var l_queued = Assert.Single(Rules.TeamDown.TeamInfo.ChangesInfo.PlayersToChanges);
			Assert.Equal(l_out, l_queued.PlayerOutId);
			MenuWalk.Click("playerR6");
			Assert.True(MenuWalk.RunUntil(() => Shown("positiveButton")));
			Assert.Single(Rules.TeamDown.TeamInfo.ChangesInfo.PlayersToChanges);
		}

		/// <summary>
		/// Points won on the other team's serve rotate the team once each: after two it stands in
		/// its third position set, which names itself Pos3, and the libero's automatic change is
		/// offered on that set's FR and BL.
		/// </summary>
		[Fact]
		public void TeamRotatedTwiceStandsInItsThirdPositionSet()
		{
			GameRules l_rules = StartMatch();
			TeamScript l_team = null;
			for (int i = 0; i < 12 && l_team == null; i++)
			{
				l_rules.PointRules.AddPointToTeam(i % 2 == 0 ? l_rules.TeamUp.TeamId : l_rules.TeamDown.TeamId);
				EngineHost.RunFrames(400, 0.02f);
				l_team = new[] { l_rules.TeamDown, l_rules.TeamUp }.FirstOrDefault(t => t.Positions.PositionInfo.CurrentPositionIndex == 2);
			}
			Assert.NotNull(l_team);
			Assert.Equal(TeamPosition.Pos3, l_team.Positions.PositionInfo.CurrentPosition);
			Assert.Equal(new[] { PositionInMatch.FR, PositionInMatch.BL }, l_team.Change.GetAutomaticChangesPositions());
		}

		/// <summary>
		/// A call the player challenges with none left offers the extra challenge; an advert that does not
		/// play declines it and closes the popup, so the declined challenge can no longer be bought.
		/// </summary>
		[Fact]
		public void ExtraChallengeClosesWhenItsAdvertDoesNotPlay()
		{
			PlayQuickMatch();
			MenuWalk.Value(Rules.SavedGame).ChallengeInfo.TeamDownChallengesLeft = 0;
			Rules.Judge.JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(new Vector3(0, 0, -4), JudgeDecision.Out, false, false, false, false, null);
			Rules.PointRules.AddPointToTeam(Rules.TeamUp.TeamId);
			Assert.True(MenuWalk.RunUntil(() => Shown("challengeButton")));
			MenuWalk.Click("challengeButton");
			Assert.True(Shown("adsButton"));
			MenuWalk.Click("adsButton");
			Assert.False(Shown("adsButton") || Shown("challengeFromStarsButton"));
			Assert.True(MenuWalk.RunUntil(() => Rules.PointRules.PointsInfo.TeamUpPoints == 1 && !Rules.PointRules.PointsInfo.ChallengeTaken));
		}

		/// <summary>
		/// The computer's team with no challenges left lets a wrong call against it stand.
		/// </summary>
		[Fact]
		public void ComputerWithNoChallengesLeftAcceptsTheCall()
		{
			PlayQuickMatch();
			MenuWalk.Value(Rules.SavedGame).ChallengeInfo.TeamUpChallengesLeft = 0;
			var l_call = new GameRulesJudgeEntry(new Vector3(0, 0, 4), JudgeDecision.Field, false, false, false, false, null);
			l_call.DecisionShouldBeMade = JudgeDecision.Out;
			l_call.SuffererTeam = Rules.TeamUp.TeamId;
			Rules.Judge.JudgeInfo.LastJudgeDecision = l_call;
			Rules.PointRules.AddPointToTeam(Rules.TeamDown.TeamId);
			MenuWalk.Run(5000);
			Assert.False(Rules.PointRules.PointsInfo.ChallengeTaken);
			Assert.Equal((1, 0), (Rules.PointRules.PointsInfo.TeamDownPoints, Rules.PointRules.PointsInfo.TeamUpPoints));
		}

		/// <summary>
		/// A match of a trained team lost from the debug panel opens the summary, which pays the short match's
		/// defeat stars once; its next button ends the quick match and returns to the menu.
		/// </summary>
		[Fact]
		public void LostMatchPaysDefeatStarsAndGoesBackToTheMenu()
		{
			PlayQuickMatch();
			MenuWalk.Value(God.PrayFor<GameSaveManager>().CurrentGame).PlayerTeamInfo.TeamStrength.Attack++;
			StoreAssets l_store = God.PrayFor<StoreAssets>();
			int l_stars = -1;
			SceneManager.sceneLoaded += (scene, mode) => l_stars = scene.name == "AfterMatchSummary" ? l_store.Pr_Stars : l_stars;
			EndMatchFromTheDebugPanel("lostButton");
			Assert.Equal(3, MenuWalk.Value(God.PrayFor<GameSaveManager>().CurrentGame).RulesPoints.TeamUpSets);
			int l_reward = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(VirtualStoreAssets.CURRENCY_FROM_DEFEAT_SHORT);
			Assert.True(l_reward > 0);
			Assert.Equal(l_stars + l_reward, l_store.Pr_Stars);
			Assert.Equal(new[] { VirtualStoreAssets.CURRENCY_FROM_DEFEAT_SHORT }, ShownRewards());

			MenuWalk.Click("greenButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MainMenu.ToString()));
			Assert.Null(God.PrayFor<GameSaveManager>().CurrentGame);
		}

		/// <summary>
		/// After a 3:0 win the summary shows each set's score, and the stats lead to the individual stats
		/// of the left and the right team, each listing its players.
		/// </summary>
		[Fact]
		public void WonMatchShowsItsSetsAndBothTeamsIndividualStats()
		{
			PlayQuickMatch();
			GameSaveMatchData l_match = MenuWalk.Value(God.PrayFor<GameSaveManager>().CurrentGame);
			EndMatchFromTheDebugPanel("winButton");
			Assert.Equal(3, l_match.RulesPoints.TeamDownSets);
			string l_winnerPoints = l_match.RulesPoints.MaxPointsInSet.ToString();
			Assert.Equal(3, MenuWalk.Texts().Count(t => t == l_winnerPoints));
			Assert.Equal(new[] { VirtualStoreAssets.CURRENCY_FROM_VICTORY_SHORT }, ShownRewards());

			MenuWalk.Click("statsButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Stats.ToString()));
			foreach (var l_side in new[] { ("individualLeftButton", l_match.TeamDownInfo), ("individualRightButton", l_match.TeamUpInfo) })
			{
				MenuWalk.Click(l_side.Item1);
				Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.IndividualStats.ToString()));
				MenuWalk.Run(200);
				Assert.Contains(l_side.Item2.Contenders[0].Info.Name, MenuWalk.Texts());
				MenuWalk.Key(KeyCode.Escape);
				Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Stats.ToString()));
			}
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
