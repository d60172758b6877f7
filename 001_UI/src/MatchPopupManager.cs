/*
 * Shows the end-of-set and end-of-match popup during a match and, when the player confirms it,
 * commits the pending set and match points. Team flags and names are filled in once the game has
 * loaded. The set and match events then store the latest GameRulesPoints in vrcGameRulesPoints and
 * open the popup, waiting two seconds first if the point popup is still on screen. The confirm
 * button works on that stored object, so one of these events must have set it before the button is
 * used. The title depends on whether the team that scored last is the player's team.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MatchPopupManager : EventsBase
{
    /// <summary>
    /// Latest points state received from the load, set or match events; OnConfirmButtonClick
    /// commits points through it.
    /// </summary>
    private GameRulesPoints vrcGameRulesPoints;

    public GameObject PopupObj;
    public GameObject PointPopupObj;
    public Text TopBarTitle, ScoreText;
    public Image FlagTeamA, FlagTeamB;
    public Text NameTeamA, NameTeamB;
    public Button OkBtn;

    private void Awake()
    {
        // Subscribed in Awake, which Unity runs before any Start, so a load event raised from
        // another object's Start still reaches this handler; InitGUI needs the rules stored there.
        Pr_EventsManager.Ev_GameWasLoaded += OnGameWasLoaded;
    }

    private void Start()
    {
        Pr_EventsManager.Ev_TeamScoredSetPrevious += OnTeamScoredSet;
        Pr_EventsManager.Ev_TeamWonMatchPrevious += OnTeamWonMatch;
    }

    private void OnGameWasLoaded(GameRules vrpRules)
    {
        this.vrcGameRulesPoints = vrpRules.Pr_PointsRules;
        InitGUI();
    }

    private void OnTeamWonMatch(GameRulesPoints vrpGameRulesPoints)
    {
        // If the point popup is still visible, the match popup waits two seconds so the two popups
        // do not appear at the same time.
        if (PointPopupObj.activeSelf)
        {
            StartCoroutine(ShowMatchFinishedPopupDelay(vrpGameRulesPoints, 2f));
        }
        else
        {
            ShowMatchFinishedPopup(vrpGameRulesPoints);
        }
        // Stored after the popup is scheduled; the delayed coroutine uses its own argument, not
        // this field.
        this.vrcGameRulesPoints = vrpGameRulesPoints;
    }

    private void OnTeamScoredSet(GameRulesPoints vrpPoints)
    {
        this.vrcGameRulesPoints = vrpPoints;

        // When this set ends the match, the set point is committed at once and no set popup opens.
        // OnConfirmButtonClick skips its own set commit under the same condition.
        if (vrpPoints.CheckMatchShouldEnd())
        {
            vrcGameRulesPoints.CommitSetPointToTeam();
            return;
        }

        if (PointPopupObj.activeSelf)
        {
            StartCoroutine(ShowSetFinishedPopupDelay(vrpPoints, 2f));
        }
        else
        {
            ShowSetFinishedPopup(vrpPoints);
        }
    }

    private void InitGUI()
    {
        // Team A widgets always show the first team and team B the second, whichever side of the
        // court is up; GetSetText and GetScoreText order their numbers to match.
        TeamInfoScript vrlTeamUp = vrcGameRulesPoints.Pr_GameRules.Pr_SavedGame.Pr_Result.GetTeamFirstInfo().Pr_Team;
        TeamInfoScript vrlTeamDown = vrcGameRulesPoints.Pr_GameRules.Pr_SavedGame.Pr_Result.GetTeamSecondInfo().Pr_Team;
        FlagTeamA.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamUp.Pr_FlagFileName));
        FlagTeamB.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamDown.Pr_FlagFileName));
        NameTeamA.text = vrlTeamUp.GetTeamNameForCurrentLanguage();
        NameTeamB.text = vrlTeamDown.GetTeamNameForCurrentLanguage();

    }

    private IEnumerator ShowMatchFinishedPopupDelay(GameRulesPoints vrpGameRulesPoints, float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);
        ShowMatchFinishedPopup(vrpGameRulesPoints);
    }

    private void ShowMatchFinishedPopup(GameRulesPoints vrpGameRulesPoints)
    {
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        long vrlLastScoredPoint = vrpGameRulesPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint;
        // True when the team that scored last is the player's team; false selects the losing
        // title.
        bool vrlIsPlayersTeamPointScored = vrpGameRulesPoints.Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId == vrlLastScoredPoint;

        // The match popup shows sets won, not points.
        ScoreText.text = GetSetText(vrpGameRulesPoints);
        string vrlTitle = vrlIsPlayersTeamPointScored == false
            ? vrlTextManager.Get("PRZEGRYWASZ MECZ")
            : vrlTextManager.Get("WYGRYWASZ MECZ");
        TopBarTitle.text = vrlTitle;

        PopupObj.SetActive(true);
    }

    private IEnumerator ShowSetFinishedPopupDelay(GameRulesPoints vrpGameRulesPoints, float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);
        ShowSetFinishedPopup(vrpGameRulesPoints);
    }

    private void ShowSetFinishedPopup(GameRulesPoints vrpGameRulesPoints)
    {
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        long vrlLastScoredPoint = vrpGameRulesPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint;
        bool vrlIsPlayersTeamPointScored = vrpGameRulesPoints.Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId == vrlLastScoredPoint;

        // The set popup shows the points of the finished set.
        ScoreText.text = GetScoreText(vrpGameRulesPoints);
        string vrlTitle = vrlIsPlayersTeamPointScored == false
            ? vrlTextManager.Get("PRZEGRYWASZ SET")
            : vrlTextManager.Get("WYGRYWASZ SET");
        TopBarTitle.text = vrlTitle;

        PopupObj.SetActive(true);
    }

    private string GetSetText(GameRulesPoints vrpGameRulesPoints)
    {
        int vrlPointsTeamUp = vrpGameRulesPoints.Pr_PointsInfo.Pr_SetsTeamUp;
        int vrlPointsTeamDown = vrpGameRulesPoints.Pr_PointsInfo.Pr_SetsTeamDown;

        // Pr_FirstTeamIsUp decides which side's count is printed first, keeping the first team on
        // the left to line up with FlagTeamA. Example: up team 2 sets, down team 1; with the first
        // team up the text is "2 - 1", otherwise "1 - 2".
        if (vrpGameRulesPoints.Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_FirstTeamIsUp)
        {
            return vrlPointsTeamUp + " - " + vrlPointsTeamDown;
        }
        return vrlPointsTeamDown + " - " + vrlPointsTeamUp;
    }

    private string GetScoreText(GameRulesPoints vrpGameRulesPoints)
    {
        // Same ordering as GetSetText, applied to the points of the current set.
        int vrlPointsTeamUp = vrpGameRulesPoints.Pr_PointsInfo.Pr_PointsTeamUp;
        int vrlPointsTeamDown = vrpGameRulesPoints.Pr_PointsInfo.Pr_PointsTeamDown;

        if (vrpGameRulesPoints.Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_FirstTeamIsUp)
        {
            return vrlPointsTeamUp + " - " + vrlPointsTeamDown;
        }
        return vrlPointsTeamDown + " - " + vrlPointsTeamUp;
    }

    private void HidePopup()
    {
        PopupObj.SetActive(false);
    }

    public void OnConfirmButtonClick()
    {
        MenuSoundManager.PlayBtnClick();
        HidePopup();
        // The set point is committed here only while CheckMatchShouldEnd is false; in the
        // match-ending case OnTeamScoredSet already committed it. The match point is committed on
        // every confirm.
        if (vrcGameRulesPoints.CheckMatchShouldEnd() == false)
        {
            vrcGameRulesPoints.CommitSetPointToTeam();
        }
        vrcGameRulesPoints.CommitMatchPoint();
    }
}
