/*
 * Checks GameStateManager's saves of TournamentState per match type. Each test runs in its own
 * GUID-named temporary folder, which serves as both the host's data folder and the manager's
 * static DataPath and is deleted on dispose.
 */
using System;
using System.IO;
using MatchType = Match.MatchType;
using Tournament;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The older-generation classes the program joins: GameStateManager reads the oldest saves that
	/// Saveable.GameSaveManager converts once.
	/// </summary>
	[Collection("Game")]
	public class OlderGenerationTests : IDisposable
	{
		private readonly string m_folder = Path.Combine(Path.GetTempPath(), "OlderGenerationTests-" + Guid.NewGuid().ToString("N"));

		public OlderGenerationTests()
		{
			EngineHost.Reset();
			EngineHost.DataFolder = m_folder;
			Directory.CreateDirectory(m_folder);
			GameStateManager.DataPath = m_folder;
		}

		public void Dispose()
		{
			// DataPath is static, so it is cleared for the tests that follow.
			GameStateManager.DataPath = null;
			if (Directory.Exists(m_folder))
				Directory.Delete(m_folder, true);
		}

		[Fact]
		public void SavedGameStateIsLoadedForItsMatchTypeAndFromTheBackupWhenTheMainFileIsGone()
		{
			var l_manager = new GameStateManager();
			TournamentState l_state;
			// Loading fails before any save of that match type.
			Assert.False(l_manager.LoadGameState(MatchType.QuickMatch, out l_state));

			l_manager.SaveGameState(new TournamentState { PlayerTeamId = 7, OpponentTeamId = 3, SetLength = 12 }, MatchType.QuickMatch);
			// A second save moves the first file to "QuickMatchGameData.binBACKUP".
			l_manager.SaveGameState(new TournamentState { PlayerTeamId = 9, OpponentTeamId = 3, SetLength = 12 }, MatchType.QuickMatch);

			Assert.True(l_manager.LoadGameState(MatchType.QuickMatch, out l_state));
			Assert.Equal(9, l_state.PlayerTeamId);
			// The quick match saves leave nothing to load for the tournament type.
			Assert.False(l_manager.LoadGameState(MatchType.Tournament, out l_state));

			// With the main file deleted, the backup still counts as a saved state and loads the
			// first save's team 7.
			File.Delete(Path.Combine(m_folder, "QuickMatchGameData.bin"));
			Assert.True(l_manager.IsGameStateSaved(MatchType.QuickMatch));
			Assert.True(l_manager.LoadGameState(MatchType.QuickMatch, out l_state));
			Assert.Equal(7, l_state.PlayerTeamId);
		}
	}
}
