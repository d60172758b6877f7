using System;
using System.IO;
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

			// The binary save opens the file without truncating it, so this shorter save leaves
			// the old file's tail behind; the read must stop at the end of the new record.
			new StoreAssets().AddStars(7, false);
			l_loaded = new StoreAssets();
			l_loaded.InitOffline();
			Assert.Equal(7, l_loaded.Pr_Stars);
		}
	}
}
