/*
 * A Unity component that picks the sprites shown for an achievement. Each of the three difficulty
 * badges switches between the unlocked and locked sprite of its serialized AchievementIconSprite.
 * A difficulty counts as completed when either its plain flag or its Women flag is set. The
 * achievement's own icon comes from a serialized array indexed by the achievement's Id.
 */
using Development.Logging;
using UnityEngine;

namespace Achievements
{
    public class AchievementsSprites : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] _icons = null;

        [SerializeField]
        private AchievementIconSprite _spriteHard = null;

        [SerializeField]
        private AchievementIconSprite _spriteNormal = null;

        [SerializeField]
        private AchievementIconSprite _spriteEasy = null;

        public Sprite GetSpriteDifficultyEasy(Saveable.Achievement achievement)
        {
            // Either flag unlocks the badge; for example, CompletedEasy false with
            // CompletedEasyWomen true still returns the unlocked easy sprite.
            if (achievement.SavedAchievement.CompletedEasy || achievement.SavedAchievement.CompletedEasyWomen)
            {
                return _spriteEasy.GetSpriteUnlocked();
            }
            else
            {
                return _spriteEasy.GetSpriteLocked();
            }
        }

        public Sprite GetSpriteDifficultyNormal(Saveable.Achievement achievement)
        {
            if (achievement.SavedAchievement.CompletedNormal || achievement.SavedAchievement.CompletedNormalWomen)
            {
                return _spriteNormal.GetSpriteUnlocked();
            }
            else
            {
                return _spriteNormal.GetSpriteLocked();
            }
        }

        public Sprite GetSpriteDifficultyHard(Saveable.Achievement achievement)
        {
            if (achievement.SavedAchievement.CompletedHard || achievement.SavedAchievement.CompletedHardWomen)
            {
                return _spriteHard.GetSpriteUnlocked();
            }
            else
            {
                return _spriteHard.GetSpriteLocked();
            }
        }

        public Sprite GetSpriteForAchievement(Saveable.Achievement achievement)
        {
            // Any exception from the lookup, such as an Id of -1 or one equal to the array length,
            // is logged as an error and the method returns null, so callers must cope with a null
            // sprite.
            try
            {
                return _icons[achievement.Id];
            }
            catch
            {
                CoreLogger.Log(
                    this,
                    $"Cannot retrieve sprite for achievement {achievement.Id}.",
                    Development.Logging.LogLevel.Error
                );

                return null;
            }
        }
    }
}
