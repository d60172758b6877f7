/*
 * Lists the achievement kinds, each pinned to an explicit integer from 0 to 23 with no gaps, so a
 * member keeps its number even if the members are reordered.
 */
namespace Achievements
{
    // IMPORTANT: DO NOT CHANGE VALUES
    public enum AchievementType
    {
        PlayedMatch = 0,
        PromotionFromGroup = 1,
        PromotionToQuarterFinal = 2,
        PromotionToSemiFinal = 3,
        PromotionToFinal = 4,
        ChampionshipPlace = 5,
        ChampionshipPlaceScore = 6,
        ServeAce = 7,
        Block = 8,
        Training = 9,
        NewBall = 10,
        CheckBalls = 11,
        NewStadium = 12,
        Challenge = 13,
        ShownStats = 14,
        BoughtInApp = 15,
        HowToPlay = 16,
        MoreGames = 17,
        Facebook = 18,
        Share = 19,
        UnlockedTeam = 20,
        CheckTeam = 21, // 1.1.3
        MotivationTalk = 22, // 1.2.0
        StrikePoint = 23 // 1.4.0
    }
}
