using System.Collections.Generic;
using System.Linq;
using Gender;
using Localization;
using Rules;
using Saveable;
using Tournament;
using UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The tournament's progress between matches: the player's result is recorded, the other matches are
	/// simulated, the group standings sorted, and the next screen chosen per competition and phase
	/// (Tournament.TournamentManager, as the TimeTable, Playoffs and AfterMatchSummary screens call it).
	/// </summary>
	[Collection("Game")]
	public class TournamentJobsTests : System.IDisposable
	{
		private TeamsDataManager m_teams;
		private TournamentManager m_tournament;
		private GameSaveManager m_saves;

		public TournamentJobsTests()
		{
			UnityEngine.EngineHost.DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TournamentJobsTests_" + System.Guid.NewGuid().ToString("N"));
			GameSaver.InitializePersistentDataPath();
			m_teams = new TeamsDataManager();
			m_tournament = new TournamentManager(m_teams);
			m_saves = new GameSaveManager(m_teams, new GameStateManager(), m_tournament);
		}

		public void Dispose()
		{
			UnityEngine.EngineHost.IsDebugBuild = false;
		}

		/// <summary>
		/// What the setup screens leave behind (SelectTeamViewModel.PrepareTournament): a saved tournament
		/// with its first stage filled, the player's team being the first team of the competition.
		/// </summary>
		private int SetUp(CompetitionType competitionType, GenderType gender)
		{
			m_saves.AddNewGame(competitionType, gender, 0);
			var l_competition = (GameSaveCompetitionInfo)m_saves.CurrentCompetition;
			l_competition.DifficultySelected = true;
			l_competition.SetLength = 25;
			l_competition.TieBreakLength = 15;
			l_competition.PlayerTeamId = m_teams.GetTeamByCompetitionType(competitionType, gender).First().Id;
			m_tournament.InitForTournamentBasicData(m_saves);
			m_tournament.FillWithTeams(true, 0, m_saves);
			return l_competition.PlayerTeamId;
		}

		/// <summary>
		/// The result of the player's next match as the match scene leaves it: three sets to the winner.
		/// </summary>
		private TournamentMatchDaySaved PlayerPlays(int playerTeamId, bool playerWins)
		{
			var l_match = m_tournament.GetFirstUnplayedMatch(playerTeamId);
			int l_winner = (l_match.FirstTeamId == playerTeamId) == playerWins ? l_match.FirstTeamId : l_match.SecondTeamId;
			l_match.Sets = Enumerable.Range(0, 3).Select(i => new GameRulesSetHistoryEntry(i, 25, 20, l_winner)).ToList();
			m_tournament.SetMatchResult(l_match, false);
			return l_match;
		}

		/// <summary>
		/// The TimeTable's green button until the stage is over: the player's matches are played with the
		/// given outcome, the others simulated; then the next stage is filled as the screen does. A group position
		/// given puts the player there in the final standings.
		/// </summary>
		private void PlayStage(int playerTeamId, bool playerWins, int playerPosition = -1)
		{
			var l_stage = m_tournament.TournamentSaved.GetCurrentStage();
			while (!l_stage.CheckIfStageCompleted())
			{
				if (m_tournament.ProceedToClosestPlayerMatch().Count == 0 && m_tournament.GetFirstUnplayedMatch(playerTeamId) != null)
				{
					PlayerPlays(playerTeamId, playerWins);
				}
			}
			if (playerPosition >= 0)
			{
				var l_group = l_stage.GetGroupContainsTeam(playerTeamId);
				var l_player = l_group.GetGroupTeamInfoByTeamId(playerTeamId);
				l_group.TeamsInfo.First(t => t.PosEnding == playerPosition).PosEnding = l_player.PosEnding;
				l_player.PosEnding = playerPosition;
			}
			m_tournament.FillWithTeamsForNextStage(m_tournament.TournamentData.GetNextStageId(l_stage.StageId));
		}

		[Fact]
		public void PlayersResultAndSimulatedMatchesSortTheGroupAndLeadOnToThePlayoffs()
		{
			int l_player = SetUp(CompetitionType.CEV, GenderType.MEN);
			Assert.Equal(SceneName.Table, m_tournament.GetNextSceneName());
			Assert.True(m_tournament.IsReadyToPlay());

			var l_played = PlayerPlays(l_player, true);
			var l_simulated = m_tournament.ProceedToClosestPlayerMatch();

			Assert.NotEmpty(l_simulated);
			Assert.All(l_simulated, m => Assert.True(m.MatchCompleted && !m.IsTeamInvolved(l_player) && m.Sets.Count >= 3));
			var l_group = m_tournament.TournamentSaved.FindGroupByMatchId(l_played.MatchId);
			var l_top = l_group.GroupTeamsInfoSortedByPosEnding.First();
			Assert.Equal(l_player, l_top.TeamId);
			Assert.Equal(3, l_top.Points);
			Assert.Equal(75, l_top.SmallPointsScored);
			var l_points = l_group.GroupTeamsInfoSortedByPosEnding.Select(t => t.MatchesWon * 100 + t.Points).ToList();
			Assert.Equal(l_points.OrderByDescending(p => p), l_points);
			Assert.Equal(SceneName.Table, m_tournament.GetNextSceneName());

			PlayStage(l_player, true);

			Assert.Equal(TournamentPhase.Playoffs, m_tournament.TournamentData.GetStageById(m_tournament.TournamentSaved.GetCurrentStage().StageId).Phase);
			Assert.Equal(SceneName.Playoffs, m_tournament.GetNextSceneName());
			Assert.False(m_tournament.IsGameOver());
		}

		[Fact]
		public void TeamsEqualOnEveryCountAreOrderedByTheirMatchAgainstEachOther()
		{
			SetUp(CompetitionType.CEV, GenderType.MEN);
			var l_group = m_tournament.TournamentSaved.GetCurrentStage().GroupsSortedById.First();
			var l_match = l_group.Matches.First();
			foreach (var l_team in l_group.TeamsInfo)
			{
				// Two teams level on wins, points, sets and small points; the others behind.
				bool l_inMatch = l_match.IsTeamInvolved(l_team.TeamId);
				l_team.MatchesWon = l_inMatch ? 2 : 1;
				l_team.Points = l_inMatch ? 6 : 3;
				l_team.SetsWon = 6;
				l_team.SetsLost = 3;
				l_team.SmallPointsScored = 200;
				l_team.SmallPointsLost = 180;
			}
			// The second team of the pair won their match, and stands below the first before sorting.
			l_match.Sets = Enumerable.Range(0, 3).Select(i => new GameRulesSetHistoryEntry(i, 25, 20, l_match.SecondTeamId)).ToList();
			l_match.MatchCompleted = true;
			l_match.FirstTeamWon = false;
			l_group.TeamsInfo = l_group.TeamsInfo.OrderBy(t => t.TeamId == l_match.FirstTeamId ? 0 : t.TeamId == l_match.SecondTeamId ? 1 : 2).ToList();

			m_tournament.SortTeamsOnGroup(m_tournament.TournamentData, l_group);

			var l_order = l_group.GroupTeamsInfoSortedByPosEnding.Select(t => t.TeamId).ToList();
			Assert.Equal(new[] { l_match.SecondTeamId, l_match.FirstTeamId }, l_order.Take(2));
		}

		/// <summary>
		/// The player second in the group plays in the playoffs, whose unplayed matches are no losses: the
		/// Playoffs screen's green button shows the list, plays the matches before theirs, then opens the pre-match
		/// screen for their match.
		/// </summary>
		[Fact]
		public void PlayerSecondInTheGroupGoesFromThePlayoffsScreenToTheirMatch()
		{
			StartTheGame();
			int l_player = SetUp(CompetitionType.CEV, GenderType.MEN);
			PlayStage(l_player, true, 1);
			Assert.Equal(0, m_tournament.TournamentSaved.GetMatchesLostByTeam(l_player));

			Core.InternalCommunication.CoreGameEventsManager.Publish(null, new SceneChangeEvent(SceneName.Playoffs));
			Assert.True(RunUntilScene(SceneName.Playoffs));
			for (int l_press = 0; l_press < 6 && MenuWalk.Scene == SceneName.Playoffs.ToString(); l_press++)
			{
				UnityEngine.EngineHost.RunFrames(5);
				UnityEngine.EngineHost.Click(Host.SceneObjects.ActiveObjects().Last(o => o.name == "greenButton" && o.GetComponent<UnityEngine.UI.Selectable>() != null));
				UnityEngine.EngineHost.RunFrames(20);
			}
			Assert.Equal(SceneName.BeforeMatchSummary.ToString(), MenuWalk.Scene);
		}

		[Fact]
		public void PlayerLastInTheGroupIsOutOfTheCevPlayoffs()
		{
			int l_player = SetUp(CompetitionType.CEV, GenderType.MEN);

			PlayStage(l_player, false);

			Assert.Equal(SceneName.Playoffs, m_tournament.GetNextSceneName());
			Assert.True(m_tournament.IsGameOver());
			Assert.False(m_tournament.IsReadyToPlay());
		}

		/// <summary>
		/// The start up to the main menu, then the container's managers (which the screens inject) take over.
		/// </summary>
		private void StartTheGame()
		{
			UnityEngine.EngineHost.Reset();
			UnityEngine.EngineHost.DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TournamentJobsTests_" + System.Guid.NewGuid().ToString("N"));
			Host.SceneObjects.Install();
			UnityEngine.SceneManagement.SceneManager.LoadScene((int)SceneName.Initialization);
			Assert.True(RunUntilScene(SceneName.MainMenu));
			m_teams = Core.DI.God.PrayFor<TeamsDataManager>();
			m_tournament = Core.DI.God.PrayFor<TournamentManager>();
			m_saves = Core.DI.God.PrayFor<GameSaveManager>();
			// The container, and so the achievements' progress, lives as long as the process: the progress is read
			// again from the fresh data folder, as a first start reads it.
			typeof(Achievements.AchievementsManager).GetMethod("LoadSavedData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Invoke(Core.DI.God.PrayFor<Achievements.AchievementsManager>(), null);
		}

		/// <summary>
		/// Frames in real time, as the start's login awaits the network.
		/// </summary>
		private static bool RunUntilScene(SceneName scene)
		{
			var l_deadline = System.DateTime.UtcNow.AddSeconds(20);
			while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != scene.ToString() && System.DateTime.UtcNow < l_deadline)
			{
				UnityEngine.EngineHost.Step();
				System.Threading.Thread.Sleep(2);
			}
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene.ToString();
		}

		private static string ShownText(string objectName)
		{
			return Host.SceneObjects.ActiveObjects().First(o => o.name == objectName).GetComponent<UnityEngine.UI.Text>().text;
		}

		private static bool HasButton(string name)
		{
			return Host.SceneObjects.ActiveObjects().Any(o => o.name == name && o.GetComponent<UnityEngine.UI.Selectable>() != null);
		}

		/// <summary>
		/// A tournament of each format (groups, bracket, a women's one), set up from the menu, is carried match
		/// after match through its screens to the victory screen: each of the player's matches is won from the
		/// development build's debug panel, the others are simulated as the screens' green buttons go on; the bracket
		/// names its 32 teams.
		/// </summary>
		[Theory]
		[InlineData("Men", "World Championship", new[] { "Table", "TimeTable", "RoundSummary", "SemiFinal", "Final" })]
		[InlineData("Men", "Nations Cup", new[] { "TournamentBracket" })]
		[InlineData("Women", "Women's European Championship", new[] { "Table", "TimeTable", "WomenPlayoffs", "MatchList", "SemiFinal", "Final" })]
		public void TournamentIsPlayedThroughItsScreensToTheVictory(string gender, string competition, string[] screens)
		{
			MenuWalk.StartToMainMenu();
			UnityEngine.EngineHost.IsDebugBuild = true;
			Core.DI.God.PrayFor<StoreAssets>().Pr_Stars = 1000;
			while (HasButton("positiveButton"))
			{
				MenuWalk.Click("positiveButton");
			}
			MenuWalk.Click("tournamentButton");
			MenuWalk.Click("negativeButton");
			MenuWalk.ClickRow(gender);
			MenuWalk.ClickRow(competition);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Difficulty.ToString()));
			MenuWalk.Click("normalButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MatchLength.ToString()));
			MenuWalk.Click("shortButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectTeam.ToString() && HasButton("unlockButton")));
			MenuWalk.Click("unlockButton");
			if (MenuWalk.RunUntil(() => HasButton("predefinedButton"), 1500))
			{
				MenuWalk.Click("predefinedButton");
			}

			var l_seen = new HashSet<string>();
			for (int l_matches = 0; l_matches < 20 && MenuWalk.Scene != SceneName.FinalVictory.ToString(); )
			{
				string l_scene = MenuWalk.Scene;
				l_seen.Add(l_scene);
				UnityEngine.EngineHost.Errors.Clear();
				if (l_scene == SceneName.Game.ToString())
				{
					// The pause opens once the stadium's intro is over.
					for (int l_try = 0; l_try < 10 && !HasButton("debugButton"); l_try++)
					{
						Assert.True(MenuWalk.RunUntil(() => HasButton("pauseButton")));
						MenuWalk.Click("pauseButton");
						MenuWalk.RunUntil(() => HasButton("debugButton"), 1000);
					}
					MenuWalk.Click("debugButton");
					MenuWalk.Click("winButton");
					Assert.True(MenuWalk.RunUntil(() => HasButton("confirmButton"), 8000));
					MenuWalk.Click("confirmButton");
					Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.AfterMatchSummary.ToString(), 8000));
					l_matches++;
					continue;
				}
				// The green button (the top bar's, or the screen's own) goes on: the next match, day or round.
				Assert.True(MenuWalk.RunUntil(() => HasButton("greenButton")), l_scene);
				Assert.True(l_scene != SceneName.TournamentBracket.ToString() || Host.SceneObjects.ActiveObjects().Where(o => o.name == "teamFirstName" || o.name == "teamSecondName").Select(o => o.GetComponent<UnityEngine.UI.Text>().text).Distinct().Count(t => t != "") == 32);
				UnityEngine.EngineHost.Click(Host.SceneObjects.ActiveObjects().Last(o => o.name == "greenButton" && o.GetComponent<UnityEngine.UI.Selectable>() != null));
				MenuWalk.RunUntil(() => MenuWalk.Scene != l_scene, 1200);
				if (MenuWalk.Scene != SceneName.Game.ToString())
				{
					Assert.DoesNotContain(UnityEngine.EngineHost.Errors, e => e.StartsWith("Exception"));
				}
			}

			Assert.Equal(SceneName.FinalVictory.ToString(), MenuWalk.Scene);
			Assert.Subset(l_seen, new HashSet<string>(screens));
			var l_tournament = Core.DI.God.PrayFor<TournamentManager>();
			Assert.True(l_tournament.FinalMatch.IsTheWinner(l_tournament.CompetitionInfo.PlayerTeamId));
			MenuWalk.CloseOpenPopups();
		}

		[Fact]
		public void WonFinalLeadsToTheVictoryScreenWithItsStarsAndLostFinalToTheMenu()
		{
			StartTheGame();
			int l_player = SetUp(CompetitionType.WorldChampionship2018, GenderType.MEN);
			var l_seen = new List<SceneName>();
			while (m_tournament.TournamentData.GetStageById(m_tournament.TournamentSaved.GetCurrentStage().StageId).Phase != TournamentPhase.Final)
			{
				l_seen.Add(m_tournament.GetNextSceneName());
				PlayStage(l_player, true);
			}
			Assert.Equal(new[] { SceneName.Table, SceneName.RoundSummary, SceneName.RoundSummary, SceneName.SemiFinal }, l_seen);
			Assert.Equal(SceneName.Final, m_tournament.GetNextSceneName());

			var l_final = PlayerPlays(l_player, true);

			Assert.Same(m_tournament.FinalMatch, l_final);
			Assert.Equal(SceneName.FinalVictory, m_tournament.GetNextSceneName());
			var l_stars = Core.DI.God.PrayFor<StoreAssets>();
			int l_starsBefore = l_stars.Pr_Stars;
			Core.InternalCommunication.CoreGameEventsManager.Publish(null, new SceneChangeEvent(SceneName.FinalVictory));
			Assert.True(RunUntilScene(SceneName.FinalVictory));
			UnityEngine.EngineHost.RunFrames(5);
			// A 25-point tournament pays the long victory amount, and each of the two championship achievements
			// (first place; first place with the final's score) pays 30 on the easy level.
			Assert.Equal(l_starsBefore + 300 + 2 * 30, l_stars.Pr_Stars);
			Assert.Equal("300", ShownText("pointsCount"));
			Assert.Equal(m_teams.GetTeam(l_player).TeamTranslatedName().ToUpper(), ShownText("winnerTeamName"));

			l_final.MatchCompleted = false;
			PlayerPlays(l_player, false);
			Assert.Equal(SceneName.MainMenu, m_tournament.GetNextSceneName());
		}
	}
}
