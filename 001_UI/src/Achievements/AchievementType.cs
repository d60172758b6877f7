using System;
using Analytics;
using Gender;
using TeamsAndContenders.Single;

namespace Achievements
{
    // Type wyliczeniowy określający rodzaj achievement'a
    // Dzięki temu jesteśmy w stanie wykryć jego typ i wykonać odpowiednią akcję w zależności od niego
    public enum AchievementType {
        PlayedMatch,
        Block,
        BoughtInApp,
        Challenge,
        ChampionshipPlace,
        ChampionshipPlaceScore,
        CheckBalls,
        CheckTeam,
        Facebook,
        HowToPlay,
        MoreGames,
        MotivationTalk,
        NewBall,
        NewStadium,
        PromotionFromGroup,
        PromotionToFinal,
        PromotionToQuarterFinal,
        PromotionToSemiFinal,
        ServeAce,
        Share,
        ShownStats,
        StrikePoint,
        Training,
        UnlockedTeam
    };
}
