/*
 * Drives match-level side effects: it plays whistles and score sounds in reaction to events from
 * the shared events manager, and it closes the match out. Closing runs through two events: the
 * "won match previous" event marks the saved match as ended, updates tournament data for any
 * competition other than a quick match, and saves, while the "won match" event restores normal
 * time and loads the summary scene. Scene objects are looked up at runtime: the sound manager in
 * Awake, the rules in Start, and the save manager on first use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : EventsBase
{
    /// <summary>
    /// Backing field for Pr_GameSave, filled on first access rather than in Awake.
    /// </summary>
    private GameSaveManager vrcGameSave;
    private MatchSoundManager vrcSoundManager;

    public CanvasScaler CanvasScaler;

    private GameRules Pr_GameRules { get; set; }

    /// <summary>
    /// Searches the scene only while the cached field is null, so after a successful lookup every
    /// later access reuses it; if no GameSaveManager exists, each access searches again.
    /// </summary>
    private GameSaveManager Pr_GameSave
    {
        get
        {
            if (vrcGameSave == null)
            {
                vrcGameSave = FindObjectOfType<GameSaveManager>();
            }


            return vrcGameSave;
        }
    }

    /// <summary>
    /// The saved result of the game in progress; every access goes through Pr_GameSave, so it needs
    /// a GameSaveManager in the scene.
    /// </summary>
    private GameSaveMatchData Pr_MatchData
    {
        get
        {
            return Pr_GameSave.Pr_CurrentGame.Pr_Result;
        }
    }

    void Awake()
    {
        if (CanvasScaler != null)
        {
            // Applies the global match value before the forced canvas update below, so the first
            // layout pass already uses it.
            CanvasScaler.matchWidthOrHeight = CanvasScalerModify.GlobalMatchWidthOrHeightValue;
        }

        Canvas.ForceUpdateCanvases();
        // Cached here because every sound handler below calls it directly without a null check.
        this.vrcSoundManager = FindObjectOfType<MatchSoundManager>();
    }

    void Start()
    {
        Canvas.ForceUpdateCanvases();
        this.Pr_GameRules = FindObjectOfType<GameRules>();
        // Handlers are attached in Start, so events raised before this point do not reach this
        // object.
        this.Pr_EventsManager.Ev_TeamWonMatch += OnTeamWonMatch;
        this.Pr_EventsManager.Ev_TeamWonMatchPrevious += OnTeamWonMatchPrevious;
        this.Pr_EventsManager.Ev_TeamScoredPoint += OnTeamScoredPoint;
        this.Pr_EventsManager.Ev_TeamScoredPointUpdated += OnTeamScoredPointUpdated;
        this.Pr_EventsManager.Ev_TeamScoredSetPrevious += OnTeamScoredSet;
        this.Pr_EventsManager.Ev_TeamTookChallenge += OnTeamTookChallange;
        this.Pr_EventsManager.Ev_GameServingOnPositions += OnGameServingOnPositions;
        BackgroundMusic.PlayMatch();
    }

    private void OnTeamTookChallange(TeamScript vrpTeamChallenge, GameRulesChallenge vrpSender)
    {
        this.vrcSoundManager.PlayWhistle(0f);
    }

    private void OnGameServingOnPositions(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        if (vrpSender.Pr_IsServingTeam)
        {
            this.vrcSoundManager.PlayWhistle(0f);
        }
    }

    private void OnTeamScoredSet(GameRulesPoints vrpPoints)
    {
        bool vrlUserTeamIsUp = false;
        // Sound choice depends on whether the last scorer is the upper team, combined with the
        // local flag.
        if (vrpPoints.Pr_GameRules.IsTeamIdTeamUp(vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint))
        {
            if (vrlUserTeamIsUp)
            {
                this.vrcSoundManager.PlayScoredSet(0f);
            }
            else
            {
                this.vrcSoundManager.PlayLostPoint(0f);
            }
        }
        else
        {
            if (vrlUserTeamIsUp)
            {
                this.vrcSoundManager.PlayLostPoint(0f);
            }
            else
            {
                this.vrcSoundManager.PlayScoredSet(0f);
            }
        }
    }

    private void OnTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpPoints)
    {
        bool vrlUserTeamIsUp = false;

        if (vrpPoints.Pr_GameRules.IsTeamIdTeamUp(vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint))
        {
            if (vrlUserTeamIsUp)
            {
                this.vrcSoundManager.PlayPointScored(0f);
            }
            else
            {
                this.vrcSoundManager.PlayLostPoint(0f);
            }
        }
        else
        {
            if (vrlUserTeamIsUp)
            {
                this.vrcSoundManager.PlayLostPoint(0f);
            }
            else
            {
                this.vrcSoundManager.PlayPointScored(0f);
            }
        }
        // The whistle follows the score sound, getting 1.5 where the score sound gets 0.
        this.vrcSoundManager.PlayWhistle(1.5f);
    }

    private void OnTeamScoredPointUpdated(GameRulesPoints vrpPoints)
    {
        // A corrected point only plays sounds when a challenge was taken; other point updates stay
        // silent.
        if (vrpPoints.Pr_PointsInfo.Pr_ChallengeTaken)
        {
            bool vrlUserTeamIsUp = false;
            if (vrpPoints.Pr_GameRules.IsTeamIdTeamUp(vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint))
            {
                if (vrlUserTeamIsUp)
                {
                    this.vrcSoundManager.PlayPointScored(0f);
                }
                else
                {
                    this.vrcSoundManager.PlayLostPoint(0f);
                }
            }
            else
            {
                if (vrlUserTeamIsUp)
                {
                    this.vrcSoundManager.PlayLostPoint(0f);
                }
                else
                {
                    this.vrcSoundManager.PlayPointScored(0f);
                }
            }
            this.vrcSoundManager.PlayWhistle(1.5f);
        }
    }

    /// <summary>
    /// Only records and saves the finished match; the scene change is left to OnTeamWonMatch.
    /// </summary>
    private void OnTeamWonMatchPrevious(GameRulesPoints vrpGameRulesPoints)
    {
        MatchFinished();
    }

    private void OnTeamWonMatch(GameRulesPoints vrpGameRulesPoints)
    {
        OpenMatchSummaryScene();
    }

    private void OpenMatchSummaryScene()
    {
        // Resume game time.
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync("AfterMatchSummaryScene");
        BackgroundMusic.PlayMenu();
    }

    private void MatchFinished()
    {
        // Set before either Save call below, so both saved records carry the ended flag.
        Pr_MatchData.Pr_MatchEnded = true;
        var vrlCompetitionInfo = Pr_GameSave.Pr_CurrentCompetition;
        var vrlCompetitionInfoSaved = vrlCompetitionInfo.Pr_Result;

        // Quick matches have no tournament, so only the current game is saved for them.
        if (vrlCompetitionInfoSaved.Pr_CompetitionType != En_TeamCompetitionType.QuickMatch)
        {
            // Update tournament day info
            var vrlTournament = vrlCompetitionInfoSaved.Pr_Tournament;
            var vrlTournamentMatch = vrlTournament.FindMatchById(Pr_MatchData.Pr_MatchId);
            vrlTournamentMatch.FillAfterMatchEnded(Pr_MatchData);

            // whole tournament
            TournamentManager vrlTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
            vrlTournamentManager.SetMatchResult(vrlTournamentMatch, false);
            vrlTournamentManager.SetTournamentStatistics(vrlTournamentMatch, vrlCompetitionInfoSaved);

            vrlCompetitionInfo.Save();
        }

        Pr_GameSave.Pr_CurrentGame.Save();
    }
}
