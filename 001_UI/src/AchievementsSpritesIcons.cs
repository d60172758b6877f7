/*
 * Picks achievement sprites: locked or unlocked badges for each difficulty from the completion
 * flags, and one icon per achievement taken from Icons by id.
 */
using UnityEngine;

public class AchievementsSpritesIcons : MonoBehaviour
{
    public Sprite[] Icons;

    public AchievementIconSprite SpriteHard;
    public AchievementIconSprite SpriteNormal;
    public AchievementIconSprite SpriteEasy;
    
    public Sprite GetSpriteDifficultyEasy(Achievement vrpAchievement)
    {
        // Reads Pr_SavedAchievement directly, so the achievement must already be linked to its
        // saved record.
        return vrpAchievement.Pr_SavedAchievement.Pr_CompletedEasy ? SpriteEasy.GetSpriteUnlocked() : SpriteEasy.GetSpriteLocked();
    }

    public Sprite GetSpriteDifficultyNormal(Achievement vrpAchievement)
    {
        return vrpAchievement.Pr_SavedAchievement.Pr_CompletedNormal ? SpriteNormal.GetSpriteUnlocked() : SpriteNormal.GetSpriteLocked();
    }

    public Sprite GetSpriteDifficultyHard(Achievement vrpAchievement)
    {
        return vrpAchievement.Pr_SavedAchievement.Pr_CompletedHard ? SpriteHard.GetSpriteUnlocked() : SpriteHard.GetSpriteLocked();
    }

    /// <summary>
    /// Pr_Id is the index into Icons; a null array or an id outside 0 to Length-1 returns null.
    /// Example: with 5 icons, id 5 returns null.
    /// </summary>
    public Sprite GetSpriteForAchievement(Achievement vrpAchievement)
    {
        if(Icons == null)
        {
            return null;
        }

        if(vrpAchievement.Pr_Id < 0 || vrpAchievement.Pr_Id >= Icons.Length)
        {
            return null;
        }

        return Icons[vrpAchievement.Pr_Id];
    }
}
