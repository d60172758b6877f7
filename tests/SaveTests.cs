using System;
using System.IO;
using System.Linq;
using Saveable;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Saves that go through Saveable.GameSaver's binary form, which writes with SharpSerializer
	/// (its replacement is stubs/SharpSerializer).
	/// </summary>
	[Collection("Game")]
	public class SaveTests : IDisposable
	{
		private readonly string m_folder = Path.Combine(Path.GetTempPath(), "SaveTests-" + Guid.NewGuid().ToString("N"));

		public SaveTests()
		{
			EngineHost.Reset();
			EngineHost.DataFolder = m_folder;
			GameSaver.InitializePersistentDataPath();
		}

		public void Dispose()
		{
			if (Directory.Exists(m_folder))
				Directory.Delete(m_folder, true);
		}

		[Fact]
		public void StarsSavedInBinaryFormAreReadBackAlsoOverALongerOlderFile()
		{
			new StoreAssets().AddStars(123456, false);
			var l_loaded = new StoreAssets();
			l_loaded.InitOffline();
			Assert.Equal(123456, l_loaded.Pr_Stars);

			// This shorter save replaces the longer older file; the read gives the new record.
			new StoreAssets().AddStars(7, false);
			l_loaded = new StoreAssets();
			l_loaded.InitOffline();
			Assert.Equal(7, l_loaded.Pr_Stars);
		}

		/// <summary>
		/// The team editor's steps in one visit: a player renamed, the team's defaults restored, the
		/// player renamed again, the editor left. The team's save keeps the second name.
		/// </summary>
		[Fact]
		public void PlayerRenamedAfterTheTeamsDefaultsAreRestoredKeepsTheNewName()
		{
			TeamInfo l_team = new TeamsDataManager().GetTeam(1).Init();
			ContenderInfo l_player = l_team.Contenders.Values.OrderBy(c => c.Id).First();
			l_player.Name = "First Name";
			l_team.OnPlayerNameChanged(l_player);
			l_team.RestoreDefaults();
			l_player.Name = "Second Name";
			l_team.OnPlayerNameChanged(l_player);
			l_team.Saving.Save();

			Assert.Equal("Second Name", l_team.Init().Contenders[l_player.Id].Name);
		}
	}
}
