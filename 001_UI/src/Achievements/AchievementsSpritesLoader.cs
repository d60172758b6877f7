/*
 * Sprites are loaded asynchronously from two asset bundles through the main-thread queue:
 * achievement icons indexed by id, and six locked or unlocked difficulty badges. Each badge getter
 * returns the unlocked image when either the men or women completion flag for its level is set.
 * Until the load callbacks have run, the arrays and badge fields are still null. Dispose releases
 * every loaded asset that has arrived.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using UnityEngine;

namespace Achievements
{
	[CoreRegister]
	public class AchievementsSpritesLoader : System.IDisposable
	{
		/// <summary>
		/// Bundle name.
		/// </summary>
		const string BUNDLE = "achievements_icons";
		/// <summary>
		/// Bundle name.
		/// </summary>
		const string BUNDLE_DIFFICULTY = "achievements_difficulty";

		/// <summary>
		/// Owns the loaded icon assets, which are disposed in Dispose. _sprites holds plain
		/// references into the same assets and is not disposed separately.
		/// </summary>
		[Dispose]
		private List<SmartAsset<Sprite>> _smartSprites;
		private Sprite[] _sprites;
		[Dispose] private SmartAsset<Sprite> _easyLocked;
		[Dispose] private SmartAsset<Sprite> _easyUnlocked;
		[Dispose] private SmartAsset<Sprite> _normalLocked;
		[Dispose] private SmartAsset<Sprite> _normalUnlocked;
		[Dispose] private SmartAsset<Sprite> _hardLocked;
		[Dispose] private SmartAsset<Sprite> _hardUnlocked;

		/// <summary>
		/// Returns sprite by achievement id.
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		public Sprite this[int achievementId] => _sprites[achievementId];


		public AchievementsSpritesLoader(AssetBundleManager assetBundleManager, CoreMainThreadActionsQueue mainThreadActionsQueue)
		{
			// Both loads are only queued here, so a newly created instance has no sprites yet.
			mainThreadActionsQueue.Enqueue(assetBundleManager.GetAllAssetsFromBundleAsync<Sprite>(BUNDLE, OnAchievementsIconsLoaded));
			mainThreadActionsQueue.Enqueue(assetBundleManager.GetAllAssetsFromBundleAsync<Sprite>(BUNDLE_DIFFICULTY, OnDifficultySpritesLoaded));
		}
		
		
		public Sprite GetSpriteForDifficultyEasy(Achievement achievement)
		{
			// Needs a non-null SavedAchievement. The badge counts as unlocked if either gender
			// completed easy.
			if (achievement.SavedAchievement.CompletedEasy == false &&
			    achievement.SavedAchievement.CompletedEasyWomen == false)
			{
				return _easyLocked.Value;
			}

			return _easyUnlocked.Value;
		}

		public Sprite GetSpriteForDifficultyNormal(Achievement achievement)
		{
			if (achievement.SavedAchievement.CompletedNormal == false &&
			    achievement.SavedAchievement.CompletedNormalWomen == false)
			{
				return _normalLocked.Value;
			}

			return _normalUnlocked.Value;
		}

		public Sprite GetSpriteForDifficultyHard(Achievement achievement)
		{
			if (achievement.SavedAchievement.CompletedHard == false &&
			    achievement.SavedAchievement.CompletedHardWomen == false)
			{
				return _hardLocked.Value;
			}

			return _hardUnlocked.Value;
		}
		
		private void OnAchievementsIconsLoaded(List<SmartAsset<Sprite>> loadedSprites)
		{
			_smartSprites = loadedSprites;
			_sprites = new Sprite[_smartSprites.Count];
			for (int i = 0; i < _smartSprites.Count; i++)
			{
				// Icon assets must be named "0" to "n-1" so that index i finds the sprite named i.
				// First throws if any number is missing. Example: sprites named 0, 1 and 2 give
				// _sprites[1] the one named "1".
				var foundSprite = _smartSprites.First(s => s.Value.name == i.ToString());

				_sprites[i] = foundSprite.Value;
			}
		}

		private void OnDifficultySpritesLoaded(List<SmartAsset<Sprite>> loadedSprites)
		{
			// Each badge is picked by its exact asset name. Find yields null for a name that is
			// absent.
			_easyLocked = loadedSprites.Find((f) => f.Value.name == "easy_locked");
			_easyUnlocked = loadedSprites.Find((f) => f.Value.name == "easy_unlocked");
			_normalLocked = loadedSprites.Find((f) => f.Value.name == "normal_locked");
			_normalUnlocked = loadedSprites.Find((f) => f.Value.name == "normal_unlocked");
			_hardLocked = loadedSprites.Find((f) => f.Value.name == "hard_locked");
			_hardUnlocked = loadedSprites.Find((f) => f.Value.name == "hard_unlocked");
		}
		public void Dispose()
		{
			// The null-conditional calls let Dispose run even before the load callbacks have
			// filled these fields.
			_smartSprites?.Each((s) => s?.Dispose());
			
			_easyLocked?.Dispose();
			_easyUnlocked?.Dispose();
			_normalLocked?.Dispose();
			_normalUnlocked?.Dispose();
			_hardLocked?.Dispose();
			_hardUnlocked?.Dispose();
		}
	}


	/// <summary>
	/// A pair of icons in which a missing Locked sprite falls back to UnlockedOrDefault.
	/// </summary>
	[System.Serializable]
	public class AchievementIconSprite
	{
		public Sprite Locked;
		public Sprite UnlockedOrDefault;

		public Sprite GetSpriteLocked()
		{
			return Locked ?? UnlockedOrDefault;
		}

		public Sprite GetSpriteUnlocked()
		{
			return UnlockedOrDefault;
		}
	}
}
