/*
 * Shows the final victory screen after the player wins a tournament. It reads the tournament and
 * text managers handed over through the scene loader, shows the cup for the competition type,
 * fills the winner's name, flag, reward and messages, and raises championship achievements. Start
 * runs InitCupOnTournament, InitText and AddAchievement in that order, and only when Awake found a
 * tournament manager. Leaving through the exit button or Escape deletes the current saved game and
 * loads the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerFinalVictorySceneManager : MonoBehaviour
{
    #region SerializeFields
    public GameObject LEVPCupObj;
    public GameObject NationsCupObj;
    public GameObject WorldChampionship2018CupObj;
    /// <summary>
    /// InitText writes one shared value into every element of each Text and Image array, so any
    /// number of copies can be wired in the inspector, including none.
    /// </summary>
    public Text[] WinnerTeamName;
    public Text[] InfoText;
    public Image[] WinnerTeamFlag;
    public Text[] PointsCount;
    public Text[] VictoryText;
    #endregion SerializeFields

    #region Privates
    private TournamentManager vrcTournamentManager;
    private TextManager vrcTextManager;
    #endregion Privates

    #region Methods
    void Awake()
    {
        // Without scene parameters both fields stay null. Start then returns early and the scene
        // keeps its editor layout.
        if (SceneLoader.HasParams())
        {
            vrcTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
            vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        }
    }

    void Start()
    {
        if (vrcTournamentManager == null)
        {
            return;
        }

        InitCupOnTournament();
        InitText();
        AddAchievement();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnExitButtonClick();
        }
    }

    private void InitCupOnTournament()
    {
        En_TeamCompetitionType type = vrcTournamentManager.Pr_TournamentData.Pr_CompetitionType;

        // The types are distinct enum values, so at most one cup is shown. For any other
        // competition type all three stay hidden.
        LEVPCupObj.SetActive(type == En_TeamCompetitionType.CEV);
        NationsCupObj.SetActive(type == En_TeamCompetitionType.NationsCup);
        WorldChampionship2018CupObj.SetActive(type == En_TeamCompetitionType.WorldChampionship2018);
    }

    private void InitText()
    {
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        //== Info
        TournamentMatchDaySaved vrlFinalMatch = vrcTournamentManager.GetFinalMatch();
        TournamentMatchDay vrlEntry = vrcTournamentManager.Pr_TournamentData.GetMatchById(vrlFinalMatch.Pr_MatchId);
        long vrlPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        TeamInfoScript vrlPlayerTeamScript = vrcTournamentManager.Pr_Teams.GetTeamViaId(vrlPlayerTeamId);
        En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
        int vrlSets = vrcTournamentManager.Pr_CompetitionInfo.Pr_SetLength;

        //== Translations
        string vrlMessageVictory = vrlTextManager.Get("ZWYCIĘSTWO");
        string vrlMessageInformation = string.Empty;

        // On HARD, the translated name of the competition's final is inserted into a translated
        // template with string.Format. Other difficulties get a fixed translated message. Both are
        // upper-cased.
        if (vrlDifficulty == En_DifficultyLevel.HARD)
        {
            En_TeamCompetitionType vrlCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
            string vrlName = vrlTextManager.Get(vrlCompetitionType.GetCompetitionFinalDisplayTag());
            string vrlTranslate = vrlTextManager.Get("FINAL_VICTORY_HARD_MSG");
            vrlTranslate = string.Format(vrlTranslate, vrlName);
            vrlMessageInformation = vrlTranslate.ToUpper();
        }
        else
        {
            vrlMessageInformation = vrlTextManager.Get("Teraz spróbuj zdobyć puchar na wyższym poziomie trudności!").ToUpper();
        }
        // When the set length is none of 12, 18 or 25, the screen shows 100 and no currency is
        // credited.
        int vrlAddVirtualCurrency = 100;

        // For a known set length, the same action key is used to read the displayed amount and to
        // credit it. Crediting happens as a side effect each time InitText runs.
        switch (vrlSets)
        {
            case 12:
                vrlAddVirtualCurrency = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_short");
                VirtualStoreAssets.AddVirtualCurrency("currency_from_turnament_victory_short");
                break;
            case 18:
                vrlAddVirtualCurrency = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_normal");
                VirtualStoreAssets.AddVirtualCurrency("currency_from_turnament_victory_normal");
                break;
            case 25:
                vrlAddVirtualCurrency = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_long");
                VirtualStoreAssets.AddVirtualCurrency("currency_from_turnament_victory_long");
                break;
        }

        // The winner shown is the player's team, looked up by the player team id. Resources.Load
        // returns null when no sprite exists at the flag path.
        string vrlWinnerName = vrlPlayerTeamScript.GetTeamNameForCurrentLanguage().ToUpper();
        Sprite vrlPlayerFlag = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlPlayerTeamScript.Pr_FlagFileName));

        //== Set SceneObjects
        foreach (Text txt in WinnerTeamName)
        {
            txt.text = vrlWinnerName;
        }
        foreach (Image img in WinnerTeamFlag)
        {
            img.sprite = vrlPlayerFlag;
        }
        foreach (Text txt in PointsCount)
        {
            txt.text = vrlAddVirtualCurrency.ToString();
        }
        foreach (Text txt in InfoText)
        {
            txt.text = vrlMessageInformation;
        }
        foreach (Text txt in VictoryText)
        {
            txt.text = vrlMessageVictory;
        }
    }

    public void OnExitButtonClick()
    {
        // The saved game is removed before the main menu starts loading asynchronously. Escape in
        // Update reaches the same path.
        vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
        SceneManager.LoadSceneAsync("MainMenuScene");
    }

    private void AddAchievement()
    {
        En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
        TournamentMatchDaySaved vrlFinalMatch = vrcTournamentManager.GetFinalMatch();
        long vrlPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        // Sets are attributed by which side the player was on. For example, if the player was the
        // second team and the final ended 1–3, scores is 3 and against is 1.
        int vrlScoresCount = vrlFinalMatch.Pr_TeamFirstId == vrlPlayerTeamId
            ? vrlFinalMatch.GetSetsWonByFirstTeam() : vrlFinalMatch.GetSetsWonBySecondTeam();
        int vrlScoresAgainstCount = vrlFinalMatch.Pr_TeamFirstId == vrlPlayerTeamId
            ? vrlFinalMatch.GetSetsWonBySecondTeam() : vrlFinalMatch.GetSetsWonByFirstTeam();
        En_TeamCompetitionType vrlCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
        // Two events are raised: the first with the competition, the difficulty and 1, and the
        // second adding the player's sets won and lost in the final.
        AchievementInfo vrlAchievement = AchievementInfo.CreateChampionshipPlace(vrlCompetitionType, vrlDifficulty, 1);
        AchievementsManager.AchievementEvent(vrlAchievement);

        vrlAchievement = AchievementInfo.CreateChampionshipPlaceScore(vrlCompetitionType, vrlDifficulty, 1, vrlScoresCount, vrlScoresAgainstCount);
        AchievementsManager.AchievementEvent(vrlAchievement);
    }
    #endregion Methods
}
