/*
 * Answers whether an achievement's gender scope covers a given player gender, where a null gender
 * means none is known. IsAchievementDoneForGender treats BOTH and BOTH_SEPARATELY as covering any
 * gender, even null. IsForMan and IsForWoman treat only BOTH as covering everyone, and need a
 * matching gender for BOTH_SEPARATELY. So for BOTH_SEPARATELY with gender WOMEN, done is true and
 * IsForMan is false.
 */
using Gender;

namespace Saveable
{
    public static class AchievementsGenderExtension
    {
        public static bool IsAchievementDoneForGender(this AchievementGender achievementsGender, GenderType? gender)
        {
            // MEN or WOMEN needs a known, matching gender; with gender null only BOTH and
            // BOTH_SEPARATELY pass.
            if (achievementsGender == AchievementGender.BOTH || 
                achievementsGender == AchievementGender.BOTH_SEPARATELY || 
                (achievementsGender == AchievementGender.MEN && 
                 gender.HasValue && gender.Value == GenderType.MEN) ||
                (achievementsGender == AchievementGender.WOMEN && 
                 gender.HasValue && gender.Value == GenderType.WOMEN))
            {
                return true;
            }

            return false;
        }

        public static bool IsForMan(this AchievementGender achievementGender, GenderType? genderType)
        {
            switch (achievementGender)
            {
                case AchievementGender.BOTH:
                    return true;
                // A separately tracked achievement counts for men only when the gender is known
                // and is MEN.
                case AchievementGender.BOTH_SEPARATELY:
                case AchievementGender.MEN:
                    if (genderType.HasValue)
                    {
                        return genderType.Value == GenderType.MEN;
                    }
                    return false;
            }

            // WOMEN and any other value are not for men.
            return false;
        }
        
        public static bool IsForWoman(this AchievementGender achievementGender, GenderType? genderType)
        {
            switch (achievementGender)
            {
                case AchievementGender.BOTH:
                    return true;
                case AchievementGender.BOTH_SEPARATELY:
                case AchievementGender.WOMEN:
                    if (genderType.HasValue)
                    {
                        return genderType.Value == GenderType.WOMEN;
                    }
                    return false;
            }

            // MEN and any other value are not for women.
            return false;
        }
    }
}
