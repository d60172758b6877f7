/*
 * Achievement definitions are read from an XML resource and saved player progress is loaded, then
 * an ordered list of achievements is built. Per-difficulty and per-gender counters and completion
 * flags are updated in the saved record. CompleteAchievement marks levels as completed, pays a
 * star reward for levels that were newly completed, saves, and queues the achievement for display.
 * The queue publishes one ShowNewAchievementEvent at a time. It moves on only when no view is
 * animating, or when a NewAchievementStartedEvent arrives whose Started is not true. Saved records
 * are created on demand through GetOrAddAchievementId, so every public method depends on
 * LoadSavedData having set AchievementsSavedData during construction.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Gender;
using Saveable;
using TeamsAndContenders.Single;
using UI.Experience;
using UI.MainMenu;
using UnityEngine;
using static Saveable.AchievementsGenderExtension;

namespace Achievements
{
	[CoreRegister]
	public class AchievementsManager
	{
		/// <summary>
		/// First-in, first-out list of completed achievements waiting to be shown. Items are added
		/// at the end and only TryToShowNextAchievement removes them, always from the front.
		/// </summary>
		private readonly List<Achievement>_achievementsQueue;
		private readonly StoreAssets _storeAssets;

		public AchievementsRoot AchievementsRoot
		{
			get;
			private set;
		}
		public List<Achievement>Achievements
		{
			get;
			private set;
		}

		/// <summary>
		/// Persisted progress under the key "AchievementsSavedData". CompleteAchievement,
		/// SetAchievementCurrentValue and UnlockAchievement save it, but
		/// IncrementAchievementValueAndCheckCompleted only changes counters in memory.
		/// </summary>
		public GameSaver.SaveRecord<AchievementsSavedData> AchievementsSavedData
		{
			get;
			private set;
		}

		public AchievementsSpritesLoader AchievementsSpritesLoader
		{
			get;
		}

		public AchievementsManager(AchievementsSpritesLoader achievementsSpritesLoader, StoreAssets storeAssets)
		{
			// The whole setup is wrapped in one try. If LoadSavedData throws, the error is only
			// logged, the event subscription is skipped, and the properties it would have set may
			// stay null.
			try
			{
				AchievementsSpritesLoader = achievementsSpritesLoader;
				_storeAssets = storeAssets;
				_achievementsQueue = new List<Achievement>();
				LoadSavedData();

				CoreGameEventsManager.Subscribe<NewAchievementStartedEvent>(OnNewAchievementStartedEvent, true);
			}
			catch (Exception e)
			{
				CoreLogger.Log(this, $"Exception occur during AchievementsManager creation. \n{e}",
					LogLevel.Error);
			}
		}

		/// <summary>
		/// The finalizer undoes the subscription, so it runs whenever the garbage collector
		/// finalizes this object rather than at a fixed point.
		/// </summary>
		~AchievementsManager()
		{
			CoreGameEventsManager.Unsubscribe<NewAchievementStartedEvent>(OnNewAchievementStartedEvent);
		}

		private void OnNewAchievementStartedEvent(object sender, EventArgs arg)
		{
			if (arg is not NewAchievementStartedEvent eventArgs)
				return;

			// Only events whose Started is not true advance the display queue. Events with Started
			// true are ignored.
			if (eventArgs.Started != true)
			{
				TryToShowNextAchievement();
			}
		}

		/// <summary>
		/// Complete achievement. This achievement MUST be not complete
		/// </summary>
		/// <param name="achievement"></param>
		/// <param name="difficultyLevel"></param>
		public void CompleteAchievement(Achievement achievement,
			DifficultyLevel difficultyLevel,
			GenderType? gender)
		{
			// The call does nothing when the definitions or the achievement are null. A men-only
			// achievement is ignored for a women player and the reverse. A null gender passes both
			// checks.
			if (AchievementsRoot != null && achievement != null) {
				if (achievement.Gender == AchievementGender.MEN &&
				    gender == GenderType.WOMEN)
					return;
				if (achievement.Gender == AchievementGender.WOMEN &&
				    gender == GenderType.MEN)
					return;
			} else {
				return;
			}

			// The saved record is attached lazily the first time this achievement is touched.
			if (achievement.SavedAchievement == null)
			{
				achievement.SavedAchievement = AchievementsSavedData.Value.GetOrAddAchievementId(achievement.Id);
			}
			// The completion flags are captured before any change so that
			// OnAchievementCompletedReward can tell which levels this call newly completed.
			var completeEasy = achievement.SavedAchievement.CompletedEasy;
			var completeNormal = achievement.SavedAchievement.CompletedNormal;
			var completeHard = achievement.SavedAchievement.CompletedHard;

			var completeEasyWomen = achievement.SavedAchievement.CompletedEasyWomen;
			var completeNormalWomen = achievement.SavedAchievement.CompletedNormalWomen;
			var completeHardWomen = achievement.SavedAchievement.CompletedHardWomen;

			// Completing a level also completes every lower level: HARD sets easy, normal and
			// hard, and NORMAL sets easy and normal. A BOTH achievement updates the men and women
			// fields together. Otherwise IsForMan or IsForWoman picks one set. Each touched
			// counter is set to the target, achievement.Value.
			if (achievement.CompletionOnDifficultyLevels)
			{
				switch (difficultyLevel)
				{
					case DifficultyLevel.EASY:

						if (achievement.Gender == AchievementGender.BOTH)
						{
							achievement.SavedAchievement.CurrentValueEasy = achievement.Value;
							achievement.SavedAchievement.CompletedEasy = true;
							achievement.SavedAchievement.CurrentValueEasyWomen = achievement.Value;
							achievement.SavedAchievement.CompletedEasyWomen = true;
						}
						else if (achievement.Gender.IsForMan(gender))
						{
							achievement.SavedAchievement.CurrentValueEasy = achievement.Value;
							achievement.SavedAchievement.CompletedEasy = true;
						}
						else if (achievement.Gender.IsForWoman(gender))
						{
							achievement.SavedAchievement.CurrentValueEasyWomen = achievement.Value;
							achievement.SavedAchievement.CompletedEasyWomen = true;
						}
						break;
					case DifficultyLevel.NORMAL:

						if (achievement.Gender == AchievementGender.BOTH)
						{
							achievement.SavedAchievement.CurrentValueEasy = achievement.Value;
							achievement.SavedAchievement.CurrentValueNormal = achievement.Value;
							achievement.SavedAchievement.CompletedEasy = true;
							achievement.SavedAchievement.CompletedNormal = true;
							achievement.SavedAchievement.CurrentValueNormalWomen = achievement.Value;
							achievement.SavedAchievement.CurrentValueEasyWomen = achievement.Value;
							achievement.SavedAchievement.CompletedEasyWomen = true;
							achievement.SavedAchievement.CompletedNormalWomen = true;
						}
						else if (achievement.Gender.IsForMan(gender))
						{
							achievement.SavedAchievement.CurrentValueEasy = achievement.Value;
							achievement.SavedAchievement.CurrentValueNormal = achievement.Value;
							achievement.SavedAchievement.CompletedEasy = true;
							achievement.SavedAchievement.CompletedNormal = true;
						}
						else if (achievement.Gender.IsForWoman(gender))
						{
							achievement.SavedAchievement.CurrentValueNormalWomen = achievement.Value;
							achievement.SavedAchievement.CurrentValueEasyWomen = achievement.Value;
							achievement.SavedAchievement.CompletedEasyWomen = true;
							achievement.SavedAchievement.CompletedNormalWomen = true;
						}
						break;
					case DifficultyLevel.HARD:

						if (achievement.Gender == AchievementGender.BOTH)
						{
							achievement.SavedAchievement.CompletedEasy = true;
							achievement.SavedAchievement.CompletedNormal = true;
							achievement.SavedAchievement.CompletedHard = true;

							achievement.SavedAchievement.CurrentValueHard = achievement.Value;
							achievement.SavedAchievement.CurrentValueNormal = achievement.Value;
							achievement.SavedAchievement.CurrentValueEasy = achievement.Value;

							achievement.SavedAchievement.CompletedEasyWomen = true;
							achievement.SavedAchievement.CompletedNormalWomen = true;
							achievement.SavedAchievement.CompletedHardWomen = true;

							achievement.SavedAchievement.CurrentValueEasyWomen = achievement.Value;
							achievement.SavedAchievement.CurrentValueNormalWomen = achievement.Value;
							achievement.SavedAchievement.CurrentValueHardWomen = achievement.Value;
						}
						else if (achievement.Gender.IsForMan(gender))
						{
							achievement.SavedAchievement.CompletedEasy = true;
							achievement.SavedAchievement.CompletedNormal = true;
							achievement.SavedAchievement.CompletedHard = true;

							achievement.SavedAchievement.CurrentValueHard = achievement.Value;
							achievement.SavedAchievement.CurrentValueNormal = achievement.Value;
							achievement.SavedAchievement.CurrentValueEasy = achievement.Value;
						}
						else if (achievement.Gender.IsForWoman(gender))
						{
							achievement.SavedAchievement.CompletedEasyWomen = true;
							achievement.SavedAchievement.CompletedNormalWomen = true;
							achievement.SavedAchievement.CompletedHardWomen = true;

							achievement.SavedAchievement.CurrentValueEasyWomen = achievement.Value;
							achievement.SavedAchievement.CurrentValueNormalWomen = achievement.Value;
							achievement.SavedAchievement.CurrentValueHardWomen = achievement.Value;
						}
						break;
				}
				// The level-based path reports the completion with its difficulty and saves here.
				// The shared tail below saves again after the reward is computed.
				this.ReportAchievementComplete(achievement.Id, difficultyLevel);
				AchievementsSavedData.Save();

			}
			else
			{
				// Without per-level completion, all six flags and all six counters are set
				// whatever the gender or difficulty, and the report carries no level.
				achievement.SavedAchievement.CompletedEasy = true;
				achievement.SavedAchievement.CompletedNormal = true;
				achievement.SavedAchievement.CompletedHard = true;
				achievement.SavedAchievement.CompletedEasyWomen = true;
				achievement.SavedAchievement.CompletedNormalWomen = true;
				achievement.SavedAchievement.CompletedHardWomen = true;

				achievement.SavedAchievement.CurrentValueHard = achievement.Value;
				achievement.SavedAchievement.CurrentValueNormal = achievement.Value;
				achievement.SavedAchievement.CurrentValueEasy = achievement.Value;

				achievement.SavedAchievement.CurrentValueHardWomen = achievement.Value;
				achievement.SavedAchievement.CurrentValueNormalWomen = achievement.Value;
				achievement.SavedAchievement.CurrentValueEasyWomen = achievement.Value;
				this.ReportAchievementComplete(achievement.Id);
			}
			achievement.SavedAchievement.Unlocked = true;
			// The reward is computed from the before and after flags, paid out inside
			// OnAchievementCompletedReward, and stored on the achievement.
			achievement.Reward = OnAchievementCompletedReward(achievement,
				completeEasy,
				completeNormal,
				completeHard,
				completeEasyWomen,
				completeNormalWomen,
				completeHardWomen,
				gender);
			AchievementsSavedData.Save();
			// Queuing tries to show the achievement at once, which succeeds only if no achievement
			// view is animating.
			AddToQueue(achievement);
		}

		/// <summary>
		/// Return true if achievement complete
		/// </summary>
		/// <param name="achievement"></param>
		/// <param name="difficultyLevel"></param>
		public bool IncrementAchievementValueAndCheckCompleted(Achievement achievement,
			DifficultyLevel difficultyLevel,
			GenderType? genderType)
		{
			if (achievement == null)
			{
				return false;
			}
			if (achievement.SavedAchievement == null)
			{
				achievement.SavedAchievement = AchievementsSavedData.Value.GetOrAddAchievementId(achievement.Id);
			}

			// achievement.Value is the target count. A target of -1 or below makes the method
			// return false before any counter changes.
			var maxValue = achievement.Value;

			if (maxValue <= -1)
			{
				return false;
			}
			// If no gender branch matches, currentValue stays 0, so the final comparison is true
			// only for a target of 0.
			var currentValue = 0;

			if (achievement.CompletionOnDifficultyLevels)
			{
				switch (difficultyLevel)
				{
					case DifficultyLevel.EASY:

						// For BOTH, both counters are incremented and then both are set to the
						// larger one, so they stay equal. Example: Easy 3 and EasyWomen 5 become 4
						// and 6, then both become 6.
						if (achievement.Gender == AchievementGender.BOTH)
						{
							achievement.SavedAchievement.CurrentValueEasy++;
							achievement.SavedAchievement.CurrentValueEasyWomen++;
							currentValue = Mathf.Max(achievement.SavedAchievement.CurrentValueEasyWomen,
								achievement.SavedAchievement.CurrentValueEasy);

							achievement.SavedAchievement.CurrentValueEasy = currentValue;
							achievement.SavedAchievement.CurrentValueEasyWomen = currentValue;
						}
						else if (achievement.Gender.IsForMan(genderType))
						{
							achievement.SavedAchievement.CurrentValueEasy++;
							currentValue = achievement.SavedAchievement.CurrentValueEasy;
						}
						else if (achievement.Gender.IsForWoman(genderType))
						{
							achievement.SavedAchievement.CurrentValueEasyWomen++;
							currentValue = achievement.SavedAchievement.CurrentValueEasyWomen;
						}
						break;
					case DifficultyLevel.NORMAL:

						if (achievement.Gender == AchievementGender.BOTH)
						{
							achievement.SavedAchievement.CurrentValueNormal++;
							achievement.SavedAchievement.CurrentValueNormalWomen++;

							currentValue = Mathf.Max(achievement.SavedAchievement.CurrentValueNormal,
								achievement.SavedAchievement.CurrentValueNormalWomen);

							achievement.SavedAchievement.CurrentValueNormal = currentValue;
							achievement.SavedAchievement.CurrentValueNormalWomen = currentValue;

							// Progress on a higher level lifts lower-level counters up to it but
							// never lowers them. Example: Normal reaches 4 while Easy is 2, so
							// Easy becomes 4. If Easy were 7, it would stay 7.
							if (achievement.SavedAchievement.CurrentValueEasyWomen < currentValue)
								achievement.SavedAchievement.CurrentValueEasyWomen = currentValue;
							if (achievement.SavedAchievement.CurrentValueEasy < currentValue)
								achievement.SavedAchievement.CurrentValueEasy = currentValue;
						}
						else if (achievement.Gender.IsForMan(genderType))
						{
							achievement.SavedAchievement.CurrentValueNormal++;

							currentValue = achievement.SavedAchievement.CurrentValueNormal;

							if (achievement.SavedAchievement.CurrentValueEasy < currentValue)
								achievement.SavedAchievement.CurrentValueEasy = currentValue;
						}
						else if (achievement.Gender.IsForWoman(genderType))
						{
							achievement.SavedAchievement.CurrentValueNormalWomen++;

							currentValue = achievement.SavedAchievement.CurrentValueNormalWomen;

							if (achievement.SavedAchievement.CurrentValueEasyWomen < currentValue)
								achievement.SavedAchievement.CurrentValueEasyWomen = currentValue;
						}
						break;
					// HARD progress lifts both the easy and the normal counters of the same gender
					// set, and of both sets for BOTH.
					case DifficultyLevel.HARD:

						if (achievement.Gender == AchievementGender.BOTH)
						{
							achievement.SavedAchievement.CurrentValueHard++;
							achievement.SavedAchievement.CurrentValueHardWomen++;

							currentValue = Mathf.Max(achievement.SavedAchievement.CurrentValueHard,
								achievement.SavedAchievement.CurrentValueHardWomen);

							achievement.SavedAchievement.CurrentValueHard = currentValue;
							achievement.SavedAchievement.CurrentValueHardWomen = currentValue;

							if (achievement.SavedAchievement.CurrentValueEasyWomen < currentValue)
								achievement.SavedAchievement.CurrentValueEasyWomen = currentValue;
							if (achievement.SavedAchievement.CurrentValueEasy < currentValue)
								achievement.SavedAchievement.CurrentValueEasy = currentValue;

							if (achievement.SavedAchievement.CurrentValueNormalWomen < currentValue)
								achievement.SavedAchievement.CurrentValueNormalWomen = currentValue;
							if (achievement.SavedAchievement.CurrentValueNormal < currentValue)
								achievement.SavedAchievement.CurrentValueNormal = currentValue;
						}
						else if (achievement.Gender.IsForMan(genderType))
						{
							achievement.SavedAchievement.CurrentValueHard++;

							currentValue = achievement.SavedAchievement.CurrentValueHard;

							if (achievement.SavedAchievement.CurrentValueEasy < currentValue)
								achievement.SavedAchievement.CurrentValueEasy = currentValue;

							if (achievement.SavedAchievement.CurrentValueNormal < currentValue)
								achievement.SavedAchievement.CurrentValueNormal = currentValue;
						}
						else if (achievement.Gender.IsForWoman(genderType))
						{
							achievement.SavedAchievement.CurrentValueHardWomen++;

							currentValue = achievement.SavedAchievement.CurrentValueHardWomen;

							if (achievement.SavedAchievement.CurrentValueEasyWomen < currentValue)
								achievement.SavedAchievement.CurrentValueEasyWomen = currentValue;
							if (achievement.SavedAchievement.CurrentValueNormalWomen < currentValue)
								achievement.SavedAchievement.CurrentValueNormalWomen = currentValue;
						}
						break;
				}
			}
			else
			{
				// Without per-level completion, all three counters of the chosen set are
				// incremented and the result is read from the hard counter. For BOTH, the result
				// is the larger of the two hard counters, and the sets are not made equal.
				if (achievement.Gender == AchievementGender.BOTH)
				{
					achievement.SavedAchievement.CurrentValueEasy++;
					achievement.SavedAchievement.CurrentValueNormal++;
					achievement.SavedAchievement.CurrentValueHard++;

					achievement.SavedAchievement.CurrentValueEasyWomen++;
					achievement.SavedAchievement.CurrentValueNormalWomen++;
					achievement.SavedAchievement.CurrentValueHardWomen++;

					currentValue = Mathf.Max(achievement.SavedAchievement.CurrentValueHard,
						achievement.SavedAchievement.CurrentValueHardWomen);
				}
				else if (achievement.Gender.IsForMan(genderType))
				{
					achievement.SavedAchievement.CurrentValueEasy++;
					achievement.SavedAchievement.CurrentValueNormal++;
					achievement.SavedAchievement.CurrentValueHard++;

					currentValue = achievement.SavedAchievement.CurrentValueHard;
				}
				else if (achievement.Gender.IsForWoman(genderType))
				{
					achievement.SavedAchievement.CurrentValueEasyWomen++;
					achievement.SavedAchievement.CurrentValueNormalWomen++;
					achievement.SavedAchievement.CurrentValueHardWomen++;

					currentValue = achievement.SavedAchievement.CurrentValueHardWomen;
				}

			}

			// True once the counter reaches the target. Example: target 5 with the hard counter
			// now 5 gives true. Completion flags are set only by CompleteAchievement, not here.
			return currentValue >= maxValue;
		}

		public void SetAchievementCurrentValue(Achievement achievement,
			DifficultyLevel difficultyLevel, int newValue)
		{
			if (achievement == null)
				return;

			if (achievement.SavedAchievement == null)
			{
				achievement.SavedAchievement = AchievementsSavedData.Value.GetOrAddAchievementId(achievement.Id);
			}

			// The value is clamped to the target. Example: target 10 with newValue 15 stores 10.
			// Only the men-side counters (those without the Women suffix) are written by this
			// method.
			newValue = Mathf.Min(newValue, achievement.Value);

			if (achievement.CompletionOnDifficultyLevels)
			{
				switch (difficultyLevel)
				{
					case DifficultyLevel.EASY:
						achievement.SavedAchievement.CurrentValueEasy = newValue;
						break;
					case DifficultyLevel.NORMAL:
						// The chosen level is set exactly, even if this lowers it. Lower levels
						// are only ever raised to the new value.
						if (achievement.SavedAchievement.CurrentValueEasy < newValue)
							achievement.SavedAchievement.CurrentValueEasy = newValue;

						achievement.SavedAchievement.CurrentValueNormal = newValue;

						break;
					case DifficultyLevel.HARD:
						if (achievement.SavedAchievement.CurrentValueEasy < newValue)
							achievement.SavedAchievement.CurrentValueEasy = newValue;

						if (achievement.SavedAchievement.CurrentValueNormal < newValue)
							achievement.SavedAchievement.CurrentValueNormal = newValue;

						achievement.SavedAchievement.CurrentValueHard = newValue;
						break;
				}
			}
			else
			{
				// Without per-level completion, all three men-side counters get the same clamped
				// value.
				achievement.SavedAchievement.CurrentValueEasy = newValue;
				achievement.SavedAchievement.CurrentValueNormal = newValue;
				achievement.SavedAchievement.CurrentValueHard = newValue;
			}

			AchievementsSavedData.Save();
		}

		private void LoadSavedData()
		{
			// Definitions come from the TextAsset at Resources path "XML/Achievements" and are
			// parsed through a SaveRecord wrapper.
			var xml = UnityEngine.Resources.Load("XML/Achievements", typeof(TextAsset)) as TextAsset;

			AchievementsRoot = new GameSaver.SaveRecord<AchievementsRoot>(xml).Value;

			// The list is built from AchievementsRoot, so it must come after the line above.
			CreateAchievementsList();

			AchievementsSavedData = new GameSaver.SaveRecord<AchievementsSavedData>("AchievementsSavedData");
			AchievementsSavedData.Load();

			// If nothing was loaded, an empty record replaces it. CreateDictionary is called only
			// on loaded data, not on the new instance.
			if (AchievementsSavedData.Value != null)
			{
				AchievementsSavedData.Value.CreateDictionary();
			}
			else
			{
				AchievementsSavedData = new GameSaver.SaveRecord<AchievementsSavedData>("AchievementsSavedData",
					new AchievementsSavedData());
			}

			// The definitions are merged into the saved data, which is written back only when the
			// merge returns true.
			if (AchievementsRoot.MergeWithAchievementSaver(AchievementsSavedData.Value))
				AchievementsSavedData.Save();
		}

		private void CreateAchievementsList()
		{
			// Finds the highest explicit non-negative Position, or keeps -1 if there is none.
			var lastPosition = -1;

			foreach (var achievement in AchievementsRoot.Achievements)
			{
				if (achievement.Position is >= 0 && lastPosition < achievement.Position)
				{
					lastPosition = achievement.Position.Value;
				}
			}

			Achievements = new List<Achievement>(AchievementsRoot.Achievements);
			// Sorting by Id first means achievements without a Position receive numbers in Id
			// order, after the highest explicit one. Example: explicit positions 0 and 2, with ids
			// 5 and 3 lacking positions, gives id 3 position 3 and id 5 position 4.
			Achievements.Sort((x, y) => x.Id.CompareTo(y.Id));

			lastPosition++;

			foreach (var achievement in Achievements)
			{
				if (achievement.Position == null)
				{
					achievement.Position = lastPosition++;
				}
			}

			// The final order is by Position. Explicit negative positions are kept and sort first.
			Achievements.Sort((x, y) => x.Position.Value.CompareTo(y.Position.Value));
		}

		private void AddToQueue(Achievement achievement)
		{
			_achievementsQueue.Add(achievement);
			TryToShowNextAchievement();
		}

		private void TryToShowNextAchievement()
		{
			if (_achievementsQueue.Count == 0) return;

			// While a view is animating, the entry stays queued and is retried on the next
			// AddToQueue or on a NewAchievementStartedEvent whose Started is not true.
			if (AchievementsView.IsAnimating == false)
			{
				var achievement = _achievementsQueue[0];
				_achievementsQueue.RemoveAt(0);
				// Null entries, or those without a title in the current language, are dropped, and
				// the method recurses to try the next one.
				if (achievement == null || achievement.GetAchievementTitleForCurrentLanguage() == null)
				{
					TryToShowNextAchievement();
					return;
				}
				CoreGameEventsManager.Publish(this,
					new ShowNewAchievementEvent(achievement));
			}
		}

		/// <summary>
		/// Pays 30, 35 or 40 stars for easy, normal or hard, for each level whose flag went from
		/// false to true in this call. For BOTH, a level counts only if both the men and women
		/// flags newly became true. Example: a men-only HARD completion with easy already done pays
		/// 35 + 40 = 75.
		/// </summary>
		private int OnAchievementCompletedReward(Achievement achievement,
			bool completeEasy,
			bool completeNormal,
			bool completeHard,
			bool completeEasyWomen,
			bool completeNormalWomen,
			bool completeHardWomen,
			GenderType? gender)
		{
			var reward = 0;

			if (achievement.Gender == AchievementGender.BOTH)
			{
				if (achievement.SavedAchievement.CompletedEasy &&
				    !completeEasy &&
				    achievement.SavedAchievement.CompletedEasyWomen &&
				    !completeEasyWomen)
					reward += 30;

				if (achievement.SavedAchievement.CompletedNormal &&
				    !completeNormal &&
				    achievement.SavedAchievement.CompletedNormalWomen &&
				    !completeNormalWomen)
					reward += 35;

				if (achievement.SavedAchievement.CompletedHard &&
				    !completeHard &&
				    achievement.SavedAchievement.CompletedHardWomen &&
				    !completeHardWomen)
					reward += 40;
			}
			else if (achievement.Gender.IsForMan(gender))
			{
				if (achievement.SavedAchievement.CompletedEasy &&
				    !completeEasy)
					reward += 30;

				if (achievement.SavedAchievement.CompletedNormal &&
				    !completeNormal)
					reward += 35;

				if (achievement.SavedAchievement.CompletedHard &&
				    !completeHard)
					reward += 40;
			}
			else if (achievement.Gender.IsForWoman(gender))
			{
				if (achievement.SavedAchievement.CompletedEasyWomen &&
				    !completeEasyWomen)
					reward += 30;

				if (achievement.SavedAchievement.CompletedNormalWomen &&
				    !completeNormalWomen)
					reward += 35;

				if (achievement.SavedAchievement.CompletedHardWomen &&
				    !completeHardWomen)
					reward += 40;
			}

			// Stars are added and the experience event is published even when the reward is 0.
			_storeAssets.AddStars(reward, true);

			CoreGameEventsManager.Publish(this, new ExperienceGainedEvent());

			return reward;
		}

		/// <summary>
		/// Sets only the Unlocked flag and saves. Counters and completion flags are left unchanged.
		/// </summary>
		public void UnlockAchievement(Achievement achievement)
		{
			if (achievement == null)
			{
				return;
			}
			if (achievement.SavedAchievement == null)
			{
				achievement.SavedAchievement = AchievementsSavedData.Value.GetOrAddAchievementId(achievement.Id);
			}

			achievement.SavedAchievement.Unlocked = true;


			AchievementsSavedData.Save();
		}


	}
}
