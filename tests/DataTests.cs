/*
 * Each test builds the game's managers directly, with no container, and reads the shipped
 * Resources data through them. The constructor points saves at a new temporary folder, so every
 * test starts with no saved games.
 */
using System.Linq;
using Achievements;
using Gender;
using Rules;
using Saveable;
using Tournament;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The shipped Resources files (teams, tournament layouts, achievements) read through the game's own managers.
	/// </summary>
	[Collection("Game")]
	public class DataTests
	{
		public DataTests()
		{
			// Saves (SavedGamesList, Save_*, Team<id>, AchievementsSavedData) go to a fresh folder; the shipped files
			// are read from the Resources folder copied next to the tests.
			UnityEngine.EngineHost.DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DataTests_" + System.Guid.NewGuid().ToString("N"));
			GameSaver.InitializePersistentDataPath();
		}

		/// <summary>
		/// The cases cover both genders and both values of official, which FillWithTeams receives.
		/// </summary>
		[Theory]
		[InlineData(CompetitionType.CEV, GenderType.MEN, true)]
		[InlineData(CompetitionType.NationsCup, GenderType.MEN, false)]
		[InlineData(CompetitionType.WorldChampionship2018, GenderType.MEN, true)]
		[InlineData(CompetitionType.NationsCupWomen, GenderType.WOMEN, true)]
		[InlineData(CompetitionType.CEVWomen, GenderType.WOMEN, false)]
		public void EachCompetitionIsSetUpFromTheShippedFiles(CompetitionType competitionType, GenderType gender, bool official)
		{
			var l_teams = new TeamsDataManager();
			var l_tournamentManager = new TournamentManager(l_teams);
			var l_gameSaveManager = new GameSaveManager(l_teams, new GameStateManager(), l_tournamentManager);
			l_gameSaveManager.AddNewGame(competitionType, gender, 0);
			// The player's team is the last team listed for the competition and gender, and its id
			// is set on the save before the tournament is set up.
			var l_playerTeam = l_teams.GetTeamByCompetitionType(competitionType, gender).Last();
			((GameSaveCompetitionInfo)l_gameSaveManager.CurrentCompetition).PlayerTeamId = l_playerTeam.Id;

			l_tournamentManager.InitForTournamentBasicData(l_gameSaveManager);
			l_tournamentManager.FillWithTeams(official, 0, l_gameSaveManager);

			// The checks compare the saved current stage with the layout's stage 0, so a new
			// tournament must still be at its first stage.
			var l_layout = l_tournamentManager.TournamentData;
			Assert.Equal(competitionType, l_layout.CompetitionType);
			var l_stage = l_tournamentManager.TournamentSaved.GetCurrentStage();
			Assert.True(l_stage.StageFilled);
			var l_firstStage = l_layout.GetStageById(0);
			Assert.Equal(l_firstStage.GroupCount, l_stage.Groups.Count);
			foreach (var l_group in l_stage.Groups)
			{
				Assert.Equal(l_layout.GetGroupById(l_group.GroupId).TeamsCount, l_group.TeamsInfo.Count);
			}
			var l_matches = l_stage.GetAllMatchesInStage();
			Assert.Equal(l_firstStage.GetAllMatchesInStage().Count, l_matches.Count);
			// Every match has two positive, different team ids, and every one of those teams has
			// the chosen gender.
			Assert.All(l_matches, m => Assert.True(m.FirstTeamId > 0 && m.SecondTeamId > 0 && m.FirstTeamId != m.SecondTeamId));
			Assert.All(l_matches.SelectMany(m => new[] { m.FirstTeamId, m.SecondTeamId }),
				id => Assert.Equal(gender, l_teams.GetTeam(id).GenderType));
			// An unplayed match exists both for the player's team and with no team given.
			Assert.NotNull(l_tournamentManager.GetFirstUnplayedMatch(l_playerTeam.Id));
			Assert.NotNull(l_tournamentManager.GetFirstUnplayedMatch());
		}

		[Fact]
		public void AchievementDefinitionIsReadFromTheShippedFile()
		{
			// Built with null for both arguments, yet the definitions still load from the shipped
			// file, and the checked achievement has a saved entry even though the save folder is
			// new.
			var l_manager = new AchievementsManager(null, null);

			Assert.Equal(56, l_manager.Achievements.Count);
			var l_worldChampion = l_manager.AchievementsRoot[41];
			Assert.Equal(CompetitionType.WorldChampionship2018, l_worldChampion.CompetitionTypes.Single().CompetitionType);
			Assert.True(l_worldChampion.CompletionOnDifficultyLevels);
			Assert.False(string.IsNullOrEmpty(l_worldChampion.GetAchievementTitleForCurrentLanguage()));
			Assert.NotNull(l_worldChampion.SavedAchievement);
		}
	}
}
