/*
 * Acts as the match rules hub that every required rule component is wired to. Awake loads or
 * creates the saved match, finds the two teams and the ball, and passes itself to each component's
 * OnInit. It then waits until both teams report they are initialised before raising GameWasLoaded
 * and GameWasLoadedPost. Start subscribes to the shared events manager to track pause flags,
 * per-team touch counts and match-won achievements. Game state lives in the saved rules info, so
 * state changes are written straight into the save data.
 */
using UnityEngine;
using ListExt;


[RequireComponent(typeof(GameRulesServing))]
[RequireComponent(typeof(GameRulesChallenge))]
[RequireComponent(typeof(GameRulesPoints))]
[RequireComponent(typeof(GameRulesJudge))]
[RequireComponent(typeof(GameRulesSet))]
[RequireComponent(typeof(GameRulesPlayerChanges))]
[RequireComponent(typeof(GameRulesMotivationTalkController))]
[RequireComponent(typeof(GameRulesMatchDifficulty))]
[RequireComponent(typeof(GameRulesCoachTimeController))]
public class GameRules : EventsBase
{
    /// <summary>
    /// Normal pauses and tutorial pauses are kept in separate flags, so closing a tutorial does not
    /// clear a normal pause or the reverse. The game counts as paused while either flag is set.
    /// </summary>
    private bool vrcGamePausedNormal = false;
    private bool vrcGamePausedTutorial = false;

    public bool Pr_GameIsPaused 
    {
        get
        {
            return vrcGamePausedNormal || vrcGamePausedTutorial;
        }
    }

    /// <summary>
    /// Set in LoadGameState before any component's OnInit runs; the rule components read their
    /// saved info from its result.
    /// </summary>
    public SaveDataXml<GameSaveMatchData> Pr_SavedGame { get; internal set; }
    public GameRulesInfo Pr_RulesInfo { get; set; }
    // -----------------------------------------------
    public GameRulesServing Pr_ServingRules { get; internal set; }
    public GameRulesPoints Pr_PointsRules { get; internal set; }
    public GameRulesChallenge Pr_ChallengeRules { get; internal set; }
    public GameRulesSet Pr_SetRules { get; internal set; }
    public GameRulesPlayerChanges Pr_PlayerChanges { get; internal set; }

    public GameRulesMotivationTalkController Pr_MotivationTalk { get; internal set; }
    public GameRulesCoachTimeController Pr_TrainerTime { get; internal set; }

    public GameRulesJudge Pr_Judge { get; internal set; }
    // -----------------------------------------------
    public TeamScript Pr_TeamUp { get; internal set; }
    public TeamScript Pr_TeamDown { get; internal set; }

    public bool Pr_GameWasLoaded { get; internal set; }

    public GameRulesMatchDifficulty Pr_RulesMatchDifficulty { get; internal set; }

    /// <summary>
    /// The getter returns GamePrepare until Pr_RulesInfo is assigned. The setter assumes
    /// Pr_RulesInfo is not null and writes only when the value changes. It raises GameStateChanged
    /// only after loading has finished, so state set during loading raises no event.
    /// </summary>
    public En_GameState Pr_GameState
    {
        get
        {
            if (Pr_RulesInfo == null)
            {
                return En_GameState.GamePrepare;
            }

            return Pr_RulesInfo.Pr_GameState;
        }
        set
        {
            if (value != Pr_RulesInfo.Pr_GameState)
            {
                Pr_RulesInfo.Pr_GameState = value;

                if (Pr_GameWasLoaded == true)
                {
                    InvokeEvent(En_EventsNames.GameStateChanged, value, this);
                }
            }
        }
    }
    public BallScript Pr_Ball { get; internal set; }

    /// <summary>
    /// LoadGameState must run first because the components' OnInit reads Pr_SavedGame. FindTeams
    /// must precede InitTeams, which dereferences both teams without a null check.
    /// </summary>
    private void Awake()
    {
        LoadGameState();

        FindTeams();
        InitBall();

        InitGameRulesComponents();

        InitTeams();
    }

    private void InitGameRulesComponents()
    {
        Pr_ServingRules = GetComponent<GameRulesServing>();
        Pr_PointsRules = GetComponent<GameRulesPoints>();
        Pr_ChallengeRules = GetComponent<GameRulesChallenge>();
        Pr_Judge = GetComponent<GameRulesJudge>();
        Pr_SetRules = GetComponent<GameRulesSet>();
        Pr_PlayerChanges = GetComponent<GameRulesPlayerChanges>();
        Pr_MotivationTalk = GetComponent<GameRulesMotivationTalkController>();
        Pr_RulesMatchDifficulty = GetComponent<GameRulesMatchDifficulty>();
        Pr_TrainerTime = GetComponent<GameRulesCoachTimeController>();

        // Match difficulty is initialised before every other rule component.
        Pr_RulesMatchDifficulty.OnInit(this);

        Pr_ServingRules.OnInit(this);
        Pr_PointsRules.OnInit(this);
        Pr_SetRules.OnInit(this);
        Pr_ChallengeRules.OnInit(this);
        Pr_Judge.OnInit(this);
        Pr_PlayerChanges.OnInit(this);
        Pr_MotivationTalk.OnInit(this);
        Pr_TrainerTime.OnInit(this);
    }

    /// <summary>
    /// Subscribes only to teams that are not yet initialised. If both are already initialised,
    /// loading completes at once. Otherwise the last team to finish triggers it through the
    /// handler.
    /// </summary>
    private void InitTeams()
    {
        if (Pr_TeamUp.Pr_TeamInited == false)
        {
            Pr_TeamUp.Ev_TeamInitFinished += OnEventTeamsInitFinished;
        }

        if (Pr_TeamDown.Pr_TeamInited == false)
        {
            Pr_TeamDown.Ev_TeamInitFinished += OnEventTeamsInitFinished;
        }

        if (Pr_TeamUp.Pr_TeamInited && Pr_TeamDown.Pr_TeamInited)
        {
            OnTeamsInited();
        }
    }

    private void OnEventTeamsInitFinished(TeamScript vrpTeam)
    {
        OnTeamsInited();
    }

    /// <summary>
    /// The handler fires once per team, so the check waits for both. Unsubscribing from a team that
    /// was never subscribed does nothing, so both are removed unconditionally.
    /// </summary>
    private void OnTeamsInited()
    {
        if (Pr_TeamDown.Pr_TeamInited && Pr_TeamUp.Pr_TeamInited)
        {
            Pr_TeamUp.Ev_TeamInitFinished -= OnEventTeamsInitFinished;
            Pr_TeamDown.Ev_TeamInitFinished -= OnEventTeamsInitFinished;

            LoadGameStateAfterTeamInited();
        }
    }

    private void InitBall()
    {
        Pr_Ball = FindObjectOfType<BallScript>();
    }

    private void Start()
    {
        Pr_EventsManager.Ev_PlayerTouchedBallPrevious += OnEventPlayerTouchedBall;
        Pr_EventsManager.Ev_BallPassedNet += OnEventBallPassedNet;
        Pr_EventsManager.Ev_GameIsResumed += OnEventGameIsResumed;
        Pr_EventsManager.Ev_GameTutorialShown += OnEventGameWasPausedTutorial;

        Pr_EventsManager.Ev_GameWasPaused += OnEventGameWasPaused;
        Pr_EventsManager.Ev_GameTutorialClose += OnEventGameIsResumedTutorial;

        Pr_EventsManager.Ev_TeamWonMatch += OnEventTeamWonMatch;
    }

    /// <summary>
    /// The competition type comes from the save manager's current game. Sets won by each team and
    /// the set point target go into the played-match achievement.
    /// </summary>
    private void OnEventTeamWonMatch(GameRulesPoints vrpGameRulesPoints)
    {
        En_TeamCompetitionType lrlExternalIdTouranmentGame = FindObjectOfType<GameSaveManager>().Pr_CurrentGame.Pr_Result.Pr_CompetitionType;

        // We can achievement something here...
        AchievementInfo lrlAchievementInfo = AchievementInfo.CreatePlayedMatch(lrlExternalIdTouranmentGame, Pr_RulesInfo.Pr_MatchDifficulty,
                                                                               vrpGameRulesPoints.Pr_PointsInfo.Pr_SetsTeamDown,
                                                                               vrpGameRulesPoints.Pr_PointsInfo.Pr_SetsTeamUp,
                                                                               vrpGameRulesPoints.Pr_PointsInfo.Pr_MaxPointsInSet);

        AchievementsManager.AchievementEvent(lrlAchievementInfo);
    }

    private void OnEventGameIsResumed()
    {
        vrcGamePausedNormal = false;
    }

    private void OnEventGameWasPaused()
    {
        vrcGamePausedNormal = true;
    }

    private void OnEventGameIsResumedTutorial()
    {
        vrcGamePausedTutorial = false;
    }
    private void OnEventGameWasPausedTutorial()
    {
        vrcGamePausedTutorial = true;
    }

    private void OnEventBallPassedNet(Vector3 vrpPosition, BallScript vrpBall)
    {
    }

    /// <summary>
    /// A block resets both counters and is not counted. For example, a team-up block leaves team-up
    /// at 0, and its next touch reports 1. Any other touch increments the toucher's counter and
    /// zeroes the opponent's: down touches 1, 2, 3, then up touches 1. The counter value is copied
    /// into the event info before it is raised.
    /// </summary>
    private void OnEventPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpPlayer)
    {
        Pr_RulesInfo.Pr_TeamIdLastTouchedBall = vrpPlayer.Pr_TeamId;

        if (vrpInfo.Pr_TouchType == En_PlayerTouchType.Block)
        {
            Pr_RulesInfo.Pr_TeamUpTouchCount = 0;
            Pr_RulesInfo.Pr_TeamDownTouchCount = 0;
        }

        if (IsTeamIdTeamUp(Pr_RulesInfo.Pr_TeamIdLastTouchedBall))
        {
            if (vrpInfo.Pr_TouchType != En_PlayerTouchType.Block)
            {
                Pr_RulesInfo.Pr_TeamUpTouchCount++;
            }

            Pr_RulesInfo.Pr_TeamDownTouchCount = 0;

            vrpInfo.Pr_TeamTouchCount = Pr_RulesInfo.Pr_TeamUpTouchCount;
        }
        else
        {
            if (vrpInfo.Pr_TouchType != En_PlayerTouchType.Block)
            {
                Pr_RulesInfo.Pr_TeamDownTouchCount++;
            }

            Pr_RulesInfo.Pr_TeamUpTouchCount = 0;

            vrpInfo.Pr_TeamTouchCount = Pr_RulesInfo.Pr_TeamDownTouchCount;
        }

        // we want team touch count to be then -> 1, 2, 3
        InvokeEvent(En_EventsNames.TeamPlayTouchCountChanged, vrpInfo, this);
    }

    /// <summary>
    /// Exactly two teams are required; otherwise both references stay null. The array order is not
    /// relied on, since IsTeamUp picks the side. If both or neither report IsTeamUp, they still get
    /// two distinct objects.
    /// </summary>
    private void FindTeams()
    {
        TeamScript[] lrlTeams = FindObjectsOfType<TeamScript>();

        if (lrlTeams != null && lrlTeams.Length == 2)
        {
            Pr_TeamUp = lrlTeams[0].IsTeamUp ? lrlTeams[0] : lrlTeams[1];
            Pr_TeamDown = lrlTeams[0].IsTeamUp ? lrlTeams[1] : lrlTeams[0];
        }
    }

    /// <summary>
    /// Any id that is not the down team's, including an unknown id, yields the down team's id.
    /// </summary>
    public long GetOtherTeamId(long vrpCurrent)
    {
        if (Pr_TeamDown.TeamID == vrpCurrent)
        {
            return Pr_TeamUp.TeamID;
        }

        return Pr_TeamDown.TeamID;
    }

    public TeamScript GetOtherTeamViaId(long vrpCurrent)
    {
        if (Pr_TeamDown.TeamID == vrpCurrent)
        {
            return Pr_TeamUp;
        }

        return Pr_TeamDown;
    }

    public TeamScript GetOtherTeam(TeamScript vrpCurrent)
    {
        if(Pr_TeamDown == vrpCurrent)
        {
            return Pr_TeamUp;
        }

        return Pr_TeamDown;
    }

    /// <summary>
    /// The comparison is exact, so any id other than the up team's, even an unknown one, counts as
    /// down.
    /// </summary>
    public bool IsTeamIdTeamUp(long vrpTeamId)
    {
        return ((Pr_TeamUp.TeamID == vrpTeamId));
    }

    public bool IsGameReadyForPlay()
    {
        return Pr_GameState.IsGameReadyForPlay();
    }

    public bool IsGameServing()
    {
        return Pr_GameState.IsGameServing();
    }

    /// <summary>
    /// True only in Serving_TeamDown for a down team or Serving_TeamUp for an up team. Any other
    /// state, or a null team, gives false.
    /// </summary>
    public bool IsServingCurrentTeam(TeamScript vrpTeam)
    {
        if (vrpTeam == null)
        {
            return false;
        }

        if (IsGameServing())
        {
            if (Pr_GameState == En_GameState.Serving_TeamDown)
            {
                if (!vrpTeam.IsTeamUp)
                {
                    return true;
                }
            }
            else if (Pr_GameState == En_GameState.Serving_TeamUp && vrpTeam.IsTeamUp)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An id that matches neither team falls through to the down team.
    /// </summary>
    public TeamScript GetTeamViaId(long vrpTeamId)
    {
        if (Pr_TeamUp.TeamID == vrpTeamId)
        {
            return Pr_TeamUp;
        }

        return Pr_TeamDown;
    }

    public bool IsGamePlaying()
    {
        return Pr_GameState.IsGamePlaying();
    }

    /// <summary>
    /// With no current game or no result, a save named "tempSave" is created and its files are
    /// deleted first. A fresh match is then built from the teams fetched with ids 1 and 2, the
    /// first marked as up and as the player's team. This save becomes the manager's current game.
    /// In both branches the player and bot team infos are then initialised from the team data, and
    /// the rules info is taken from the save.
    /// </summary>
    public void LoadGameState()
    {
        GameSaveManager lrlGameSaveManager = FindObjectOfType<GameSaveManager>();
        TeamsDataManager lrlTeamsDataManager = FindObjectOfType<TeamsDataManager>();

        if (lrlGameSaveManager.Pr_CurrentGame == null || lrlGameSaveManager.Pr_CurrentGame.Pr_Result == null)
        {
            // We need to create a new save file to save the game in (start new or continue from time to time...)
            Pr_SavedGame = new SaveDataXml<GameSaveMatchData>("tempSave");

            // Lets make sure there is nothing there...
            Pr_SavedGame.DeleteFiles();

            if (Pr_SavedGame.Pr_Result == null)
            {
                Pr_SavedGame.Pr_Result = new GameSaveMatchData();

                TeamInfoScript lrlTeamInfoFirst = lrlTeamsDataManager.GetTeamViaId(1);
                TeamInfoScript lrlTeamInfoSecond = lrlTeamsDataManager.GetTeamViaId(2);

                Pr_SavedGame.Pr_Result.Pr_FirstTeamIsUp = true;

                GameSaveTeamInfo lrlGameSaveTeamFirst = new GameSaveTeamInfo();
                lrlGameSaveTeamFirst.InitFromTeam(lrlTeamInfoFirst, null);
                Pr_SavedGame.Pr_Result.Pr_Teams.Add(lrlGameSaveTeamFirst);

                Pr_SavedGame.Pr_Result.Pr_TeamSecondId = lrlTeamInfoFirst.Pr_Id;
                Pr_SavedGame.Pr_Result.Pr_PlayerTeamId = lrlTeamInfoFirst.Pr_Id;

                GameSaveTeamInfo lrlGameSaveTeamSecond = new GameSaveTeamInfo();
                lrlGameSaveTeamSecond.InitFromTeam(lrlTeamInfoSecond, null);
                Pr_SavedGame.Pr_Result.Pr_Teams.Add(lrlGameSaveTeamSecond);

                Pr_SavedGame.Pr_Result.Pr_TeamFirstId = lrlTeamInfoSecond.Pr_Id;
            }

            lrlGameSaveManager.Pr_CurrentGame = Pr_SavedGame;
        }
        else
        {
            Pr_SavedGame = lrlGameSaveManager.Pr_CurrentGame;
        }

        TeamInfoScript lrlTeamInfoPlayer = lrlTeamsDataManager.GetTeamViaId(Pr_SavedGame.Pr_Result.GetTeamPlayerInfo().Pr_TeamId);
        Pr_SavedGame.Pr_Result.GetTeamPlayerInfo().InitInGame(lrlTeamInfoPlayer);

        TeamInfoScript lrlTeamInfoOpponent = lrlTeamsDataManager.GetTeamViaId(Pr_SavedGame.Pr_Result.GetTeamBotInfo().Pr_TeamId);
        Pr_SavedGame.Pr_Result.GetTeamBotInfo().InitInGame(lrlTeamInfoOpponent);

        Pr_RulesInfo = Pr_SavedGame.Pr_Result.Pr_RulesInfo;
    }

    /// <summary>
    /// The flag is set before the events are raised. Any handler that changes Pr_GameState
    /// therefore raises GameStateChanged.
    /// </summary>
    private void LoadGameStateAfterTeamInited()
    {
        Pr_GameWasLoaded = true;
        InvokeEvent(En_EventsNames.GameWasLoaded, null, this);
        InvokeEvent(En_EventsNames.GameWasLoadedPost, null, this);
    }
}
