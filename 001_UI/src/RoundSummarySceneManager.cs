/*
 * Drives the round summary scene. Awake takes the tournament and text managers from SceneLoader
 * parameters. Start sizes the scroll content, then runs the RoundSummaryManager on the same
 * GameObject through initialisation, title, top bar, qualified teams, layout and achievement, and
 * finally shows the game-over popup if it is due. The button handlers load the next scene or
 * forward the back action to the top bar.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(RoundSummaryManager))]
public class RoundSummarySceneManager : MonoBehaviour
{
    public TopBarScript TopBar;
    public GameObject Content;
    public Text Text;

    public DialogTwoButtonsController GameOverPopup;

    public GameObject GlobalLock;

    public UnityEngine.UI.LayoutElement ContentLayout;

    public GameObject ReferenceSizeGameObject;

    #region Private values

    private TournamentManager vrcTournamentManager;
    private TextManager vrcTextManager;
    private RoundSummaryManager vrcRoundSummaryManager;

    #endregion

    #region Unity Events

    private void Awake()
    {
        // Without parameters both managers stay null, and Start returns right after sizing the
        // content.
        if (SceneLoader.HasParams())
        {
            vrcTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
            vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        }
    }

    private void Start()
    {
        // We must wait for ScrollView to update its size
        // to be able to set proper height of mock.
        Canvas.ForceUpdateCanvases();

        // Gives the content at least the height of the reference object.
        ContentLayout.minHeight = (ReferenceSizeGameObject.transform as RectTransform).rect.height;

        if (vrcTournamentManager == null)
            return;

        vrcRoundSummaryManager = GetComponent<RoundSummaryManager>();

        if (vrcRoundSummaryManager != null)
        {
            vrcRoundSummaryManager.InitWithManagers(vrcTournamentManager, vrcTextManager);
            // InitWithManagers has already set the stage and phase that SetInitialData reads.
            // Inside SetInitialData, GetQualifiedTeams runs before PopulateContent.
            SetInitialData();
            CheckGameStateAndPerformProperAction();
        }
    }

    #endregion

    private void SetInitialData()
    {
        vrcRoundSummaryManager.SetTitleBar(Text);
        vrcRoundSummaryManager.SetTopBar(TopBar);
        vrcRoundSummaryManager.GetQualifiedTeams();
        vrcRoundSummaryManager.PopulateContent(Content);
        vrcRoundSummaryManager.AddAchievement();
    }

    private void CheckGameStateAndPerformProperAction()
    {
        if (vrcRoundSummaryManager.CheckGameOver())
        {
            PerformGameOverProcedure();
        }
    }

    // ----------------------
    // --- Game Over Popup ---
    // -----------------------

    private void PerformGameOverProcedure()
    {
        vrcRoundSummaryManager.ReportGameOver();
        // The flag is set before the popup opens, so CheckGameOver returns false on later visits
        // to this summary.
        vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed = true;
        GameOverPopup.SetDialogVisible(true);
        // Only the LEFT button deletes the current save and returns to the main menu. Any other
        // button just hides the dialog and leaves the summary open.
        GameOverPopup.Ev_Buttons += (DialogBase vrpScript, En_DialogButtons vrpButtons) =>
        {
            GameOverPopup.SetDialogVisible(false);
            if (vrpButtons == En_DialogButtons.LEFT)
            {
                vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();

                SceneLoader.LoadScene("MainMenuScene");
            }
        };
    }

    // ------------------
    // --- Accessible ---
    // ------------------
    public void OnPlayButtonClick()
    {
        // Activates GlobalLock to block further clicks while the next scene loads; nothing here
        // turns it off again.
        LockClick();
        String tmpCurrentSceneName = vrcRoundSummaryManager.GetNextSceneName();
        SceneLoader.LoadScene(tmpCurrentSceneName);
    }

    public void OnBackBtnClick()
    {
        TopBar.OnBackButtonClickedEventFromGUI();
    }

    private void LockClick()
    {
        GlobalLock.SetActive(true);
    }
}
