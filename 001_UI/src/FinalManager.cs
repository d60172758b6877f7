/*
 * Fills the final-scene view for one tournament match: the final once the current stage has
 * started, otherwise the third-place match. Init picks the match and fills in titles, flags, names
 * and scores. FinalSceneManager calls the same three public methods again to switch the view to
 * the final.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class FinalManager : MonoBehaviour
{

    public Text BarTitle;
    public Text BarTitle2;
    public Text TeamFirstName;
    public Text TeamSecondName;
    public Text TeamFirstScore;
    public Text TeamSecondScore;
    public Image TeamFirstFlag;
    public Image TeamSecondFlag;
    public Image IndicatorImage;

    public Color PlayerTeamColor;
    public Color OtherTeamColor;

    #region IL

    private TournamentManager vrcTournamentManager;
    /// <summary>
    /// RefreshCurrentMatch sets this and every other method reads it, so it must be set before
    /// SetInitData or SetScoreData run.
    /// </summary>
    private TournamentMatchDaySaved vrcCurrentMatch;

    public void Init(TournamentManager vrpTournamentManager)
    {
        vrcTournamentManager = vrpTournamentManager;

        RefreshCurrentMatch();
        SetInitData();
        SetScoreData();
    }

    public int GetCurrentlyDisplayedMatchId()
    {
        // FinalSceneManager uses this to tell whether the final or the third-place match is on
        // screen.
        return vrcCurrentMatch.Pr_MatchId;
    }

    public void RefreshCurrentMatch()
    {
        TournamentStageSaved vrlStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();

        // Before the stage starts, the third-place match is shown, matching FinalSceneManager,
        // which settles the third-place match before the final.
        vrcCurrentMatch = vrlStage.CheckIfStageStarted() == true ? vrcTournamentManager.GetFinalMatch() : vrcTournamentManager.GetThirdPlaceMatch();
    }

    public void SetInitData()
    {
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        TournamentMatchDay vrlMatchData = vrcTournamentManager.Pr_TournamentData.GetMatchById(vrcCurrentMatch.Pr_MatchId);
        En_TeamCompetitionType vrlCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

        long vrlTeamFirstId = vrcCurrentMatch.Pr_TeamFirstId;
        long vrlTeamSecondId = vrcCurrentMatch.Pr_TeamSecondId;
        TeamInfoScript vrlTeamFirst = vrcTournamentManager.Pr_Teams.GetTeamViaId(vrlTeamFirstId);
        TeamInfoScript vrlTeamSecond = vrcTournamentManager.Pr_Teams.GetTeamViaId(vrlTeamSecondId);

        long vrlPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        BarTitle2.text = (vrcTournamentManager.IsThirdPlaceMatch(vrcCurrentMatch.Pr_MatchId) == false) ?
            vrlTextManager.Get("FINAŁ").ToUpper() :
            vrlTextManager.Get("3PLACEMATCH").ToUpper();

        // A Polish game language formats the date with the pl culture and any other language with
        // en-US, so the dddd weekday name follows the game language, followed by dd.MM.yyyy HH:mm.
        string vrlPolishLanguageCode = (GameHelper.GetGameLanguage() == Language.Polish) ? "pl" : "en-US";
        string vrlStadiumName = vrlTextManager.Get(vrlMatchData.Pr_StadiumTag);
        string vrlTitle = string.Empty;
        bool vrlCanDisplayStadiumName = vrlCompetitionType.CanDisplayStadiumName();

        // Competition types that cannot show the stadium get a title with only the date.
        if (vrlCanDisplayStadiumName)
        {
            vrlTitle = vrlStadiumName + " | " + vrlMatchData.Pr_DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(vrlPolishLanguageCode));
        }
        else
        {
            vrlTitle = vrlMatchData.Pr_DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(vrlPolishLanguageCode));
        }
        BarTitle.text = vrlTitle.ToUpper();

        TeamFirstFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamFirst.Pr_FlagFileName));
        TeamSecondFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamSecond.Pr_FlagFileName));

        TeamFirstName.text = vrlTeamFirst.GetTeamNameForCurrentLanguage().ToUpper();
        TeamSecondName.text = vrlTeamSecond.GetTeamNameForCurrentLanguage().ToUpper();

        // Only the player's team gets PlayerTeamColor.
        TeamFirstName.color = (vrlPlayerTeamId != vrlTeamFirstId) ? OtherTeamColor : PlayerTeamColor;
        TeamSecondName.color = (vrlPlayerTeamId != vrlTeamSecondId) ? OtherTeamColor : PlayerTeamColor;

        SetIndicatorImage();
    }

    public void SetScoreData()
    {
        // Until the match is completed, both scores show a question mark instead of sets won.
        TeamFirstScore.text = (vrcCurrentMatch.Pr_MatchCompleted) ? vrcCurrentMatch.GetSetsWonByFirstTeam().ToString() :
            "?";
        TeamSecondScore.text = (vrcCurrentMatch.Pr_MatchCompleted) ? vrcCurrentMatch.GetSetsWonBySecondTeam().ToString() :
           "?";
    }

    private void SetIndicatorImage()
    {
        bool vrlIsThirdPlace = vrcTournamentManager.IsThirdPlaceMatch(vrcCurrentMatch.Pr_MatchId);
        En_TeamCompetitionType vrlCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
        string vrlImgPath = !vrlIsThirdPlace ? vrlCompetitionType.GetFinalSceneFinalIndicatorImagePath() : vrlCompetitionType.GetFinalSceneThirdPlaceIndicatorImagePath();
        IndicatorImage.sprite = UnityEngine.Resources.Load<Sprite>(vrlImgPath);
        // SetNativeSize resizes the image to the loaded sprite, because the final and third-place
        // indicators come from different files.
        IndicatorImage.SetNativeSize();
    }
    #endregion
}
