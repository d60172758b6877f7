/*
 * Keeps the match scoreboard in step with the game: team names, current points and set indicators
 * for the upper and lower teams. The GameRules reference comes from a scene search in Start, and
 * the initial fill runs there if the game has already loaded, or later from the game-loaded event.
 * A scored point updates the scores after half a second, a corrected point updates them at once,
 * and a won set refreshes the set indicators and resets both scores to zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MatchDetailsScript : EventsBase
{
    public Text TeamUpName;
    public Text TeamDownName;
    public Text TeamUpScore;
    public Text TeamDownScore;
    public Image[] TeamUpSetsIndicator;
    public Image[] TeamDownSetsIndicator;

    private GameRules vrcGameRules { get; set; }

    void Awake()
    {
        // Handlers are attached in Awake, so a load event raised before Start still reaches this
        // object.
        this.Pr_EventsManager.Ev_GameWasLoaded += OnGameWasLoaded;
        this.Pr_EventsManager.Ev_TeamScoredPoint += OnTeamScoredPoint;
        this.Pr_EventsManager.Ev_TeamScoredPointUpdated += OnTeamScoredPointUpdated;
        this.Pr_EventsManager.Ev_TeamScoredSet += OnTeamScoredSet;
    }

    private void OnGameWasLoaded(GameRules vrpRules)
    {
        // Keeps the first reference it gets; Start's scene search overwrites it unconditionally.
        if (vrcGameRules == null)
        {
            vrcGameRules = vrpRules;
        }
        SetInitData();
    }

    // INTERNAL METHODS
    void Start()
    {
        this.vrcGameRules = FindObjectOfType<GameRules>();
        // If the game has not loaded yet, the fill is left to OnGameWasLoaded.
        if (vrcGameRules.Pr_GameWasLoaded)
        {
            SetInitData();
        }
    }

    private void SetInitData()
    {
        TeamUpScore.text = this.vrcGameRules.Pr_PointsRules.Pr_PointsInfo.Pr_PointsTeamUp.ToString();
        TeamDownScore.text = this.vrcGameRules.Pr_PointsRules.Pr_PointsInfo.Pr_PointsTeamDown.ToString();
        UpdateScoredSetIndicator(this.vrcGameRules.Pr_PointsRules.Pr_PointsInfo.Pr_SetsTeamUp, true);
        UpdateScoredSetIndicator(this.vrcGameRules.Pr_PointsRules.Pr_PointsInfo.Pr_SetsTeamDown, false);
        SetTeamName();
    }

    private void SetTeamName()
    {
        TeamUpName.text = this.vrcGameRules.Pr_TeamUp.Pr_TeamInfo.Pr_Team.GetTeamNameForCurrentLanguage();
        TeamDownName.text = this.vrcGameRules.Pr_TeamDown.Pr_TeamInfo.Pr_Team.GetTeamNameForCurrentLanguage();
    }

    private void OnTeamScoredSet(GameRulesPoints vrpPoints)
    {
        UpdateScoredSetIndicator(vrpPoints.Pr_PointsInfo.Pr_SetsTeamUp, true);
        UpdateScoredSetIndicator(vrpPoints.Pr_PointsInfo.Pr_SetsTeamDown, false);

        // A new set starts from zero points for both teams, so both scores are cleared rather than
        // read.
        UpdateTeamPoints(0, true);
        UpdateTeamPoints(0, false);
    }

    private void OnTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender)
    {
        // Each score is passed by value when the coroutine starts, so after the delay it shows the
        // points as they were at the event.
        base.StartCoroutine(CorotineUpdateTeamPoints(vrpSender.Pr_PointsInfo.Pr_PointsTeamUp, true));
        base.StartCoroutine(CorotineUpdateTeamPoints(vrpSender.Pr_PointsInfo.Pr_PointsTeamDown, false));
    }

    private void OnTeamScoredPointUpdated(GameRulesPoints vrpPoints)
    {
        UpdateTeamPoints(vrpPoints.Pr_PointsInfo.Pr_PointsTeamUp, true);
        UpdateTeamPoints(vrpPoints.Pr_PointsInfo.Pr_PointsTeamDown, false);
    }

    private IEnumerator CorotineUpdateTeamPoints(int vrpPoints, bool vrpIsTeamUp)
    {
        yield return new WaitForSeconds(0.5f);
        UpdateTeamPoints(vrpPoints, vrpIsTeamUp);
    }

    private void UpdateTeamPoints(int vrpPoints, bool vrpIsTeamUp)
    {
        if (vrpIsTeamUp)
        {
            TeamUpScore.text = vrpPoints.ToString();
        }
        else
        {
            TeamDownScore.text = vrpPoints.ToString();
        }
    }

    /// <summary>
    /// Lights the first vrpSets images; with 2 sets and 3 images, images 0 and 1 are on and image 2
    /// is off.
    /// </summary>
    private void UpdateScoredSetIndicator(int vrpSets, bool vrpIsTeamUp)
    {
        var vrlSetIndicators = vrpIsTeamUp ? this.TeamUpSetsIndicator : this.TeamDownSetsIndicator;

        for (int i = 0; i < vrlSetIndicators.Length; ++i)
        {
            vrlSetIndicators[i].enabled = (i < vrpSets);
        }
    }
}
