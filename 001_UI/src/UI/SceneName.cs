/*
 * Scene identifiers with explicit values 0 to 40, one per member in declared order. Initialization
 * is 0, so an unassigned SceneName reads as Initialization. Anything that stores a SceneName as an
 * integer, such as a Unity-serialized field, depends on these numbers. Renumbering a member
 * changes what stored values mean, while a new member can take 41 without disturbing the others.
 */
namespace UI
{
    public enum SceneName
    {
        Initialization = 0,
        MainMenu = 1,
        Game = 2,
        GameMultiplayer = 3,
        WaitingForSecondPlayer = 4,
        Table = 5,
        TimeTable = 6,
        Playoffs = 7,
        WomenPlayoffs = 8,
        MatchList = 9,
        SemiFinal = 10,
        FinalVictory = 11,
        Final = 12,
        TournamentBracket = 13,
        RoundSummary = 14,
        RedeemBonusKey = 15,
        Difficulty = 16,
        MatchLength = 17,
        SelectStadium = 18,
        SelectTeam = 19,
        SelectTeamMulti = 20,
        BeforeMatchSummary = 21,
        AfterMatchSummary = 22,
        Academy = 23,
        Tutorial = 24,
        Achievements = 25,
        TeamsEdit = 26,
        EveryDayPoints = 27,
        EveryDayPointsLegacy = 28,
        EffectSelect = 29,
        EffectPreview = 30,
        StadiumPreview = 31,
        Messages = 32,
        SingleMessage = 33,
        Training = 34,
        StartingLineUp = 35,
        Back = 36,
        Stats = 37,
        IndividualStats = 38,
        BallSelect = 39,
        MoreGames = 40,
    }
}
