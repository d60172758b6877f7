using System;
using Analytics;
using BallsManagement;
using Gender;
using Model;
using StadiumsManagement;
using TeamsAndContenders.Single;
using TrainingsManagement.Model;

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
