/*
 * Runs the match summary screen, both before a match (a preview with a play button) and after it
 * (result, rewards and statistics). Start reads the tournament and match state from the scene
 * parameters, then sets the back button, texts and flags, and finally switches the view with
 * CheckMatchEnded. When a match has ended, that last step also records the win or loss, grants
 * trainer currency, deletes finished saved games and sends analytics events. It does this every
 * time the scene starts with an ended match. The button handlers then load the next scene, chosen
 * from the game type and tournament phase, and lock the buttons first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

/**
 * Zawiera część kodu odpowiadającą za wyświetlenie rezultatu
 * meczu ale również zawiera kod obsługujący jak i wyświetlający 
 * szczegóły meczu (statystyki, historia przebiegu).
 */
public class MatchSummarySceneManager : MonoBehaviour {
    
    public GameObject StatsPanel;
    public GameObject DefeatPanel;
    public GameObject VictoryPanel;
    public GameObject LoadingPanel;
    public Text LoadingText;
    public Button StatsBtn;
    public Button[] PlayBtn;
    public Text[] PlayBtnText;
    public Button BackBtn;
    public Text SceneTitle;
    public Text SecondBarTitle;
    public Text GroupName;
    public Text DefeatText;
    public Text VictoryText;
    public Image TeamAFlag;
    public Image TeamBFlag;
    public Text ScoreTeamA;
    public Text ScoreTeamB;
    public Text TeamAName;
    public Text TeamBName;
    public Text TrainerExperienceTitle;
    public Text VictoryExperienceValue;
    public Text DefeatExperienceValue;
    public Text StatsBtnText;
    public Color PlayerNameColor;
    public Color OtherNameColor;
    public Sprite MenuSprite;
    public Sprite BackSprite;
    public GameObject[] BeforeMatchObj;
    public GameObject[] AfterMatchObj;
    public MatchSummaryStatsManager StatsManager;
    public ExperiencePopupManager ExperiencePopupManager;
    public ExperienceBarAnim ExperienceBarAnim;
    public Button FocusBtn;
    public Button[] ButtonsToLock;

    /// <summary>
    /// This holds the match being summarised. Whether its Pr_Match has ended decides the button
    /// labels, scores, back target and which panels are shown.
    /// </summary>
    private MatchStateData vrcMatchData;
    private I_Tournament vrcTournament;
    private MenuSoundManager vrcMenuSoundManager;

    /// <summary>
    /// The scene parameters must be read first, because every Init method and CheckMatchEnded
    /// dereferences vrcTournament and vrcMatchData.
    /// </summary>
    void Start () {
        #region Init game env

        vrcTournament = (I_Tournament)SceneLoader.GetParams("keyTournament");
        vrcMatchData = (MatchStateData)SceneLoader.GetParams("keyMatchState");

        #endregion Init game env

        BackgroundMusic.PlayMenu();

        InitGUI();
        InitText();
        InitFlag();
        
        CheckMatchEnded(); //Ustawienie widoku w zależności czy mecz jest rozegrany
        CheckIfRequireShowInstruction();
    }

    /// <summary>
    /// The Escape key is how the hardware back button is read. A full scene change only happens
    /// when no overlay consumed the press.
    /// </summary>
    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (!OnHardwareBackBtnPressed())
                OnBackButtonClick();
        }
    }

    /// <summary>
    /// Returns true when the press was consumed, and checks in priority order. A running ad blocks
    /// back completely, then the experience popup closes, then the stats panel closes. The caller
    /// only navigates away on false.
    /// </summary>
    private bool OnHardwareBackBtnPressed() {
        //Jeżeli wyświetlony jest filmik, nie aktywuj wstecz
        if (AdsManager.IsShowing) {
            return true;
        }

        //Wyłączenie panelu ze zdobywaniem doświadczenia jeżeli jest wyświetlony
        if (ExperiencePopupManager.IsShown()) {
            MenuSoundManager.PlayBtnClick(true);
            ExperiencePopupManager.Hide();
            return true;
        }

        //Wyłączenie panelu ze statystykami jeżeli jest wyświetlony
        if (StatsPanel.activeSelf) {
            // While the stats manager is active it handles its own back step instead of the click
            // sound. The stats panel is closed in both cases.
            if (StatsManager.gameObject.activeInHierarchy)
                StatsManager.OnBackBtnClick();
            else
                MenuSoundManager.PlayBtnClick(true);

            StatsPanel.SetActive(false);
            return true;
        }

        return false;
    }

    /**
     * Wczytanie loga drużyn
     */
    private void InitFlag() {
        // Flag names are turned into Resources paths by Constants.GetFlagPath. A missing asset
        // makes Resources.Load return null, which leaves the Image without a sprite.
        Sprite teamAFlag 
            = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrcMatchData.Pr_Match.Pr_TeamA.Pr_FlagName));

        Sprite teamBFlag
            = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrcMatchData.Pr_Match.Pr_TeamB.Pr_FlagName));

        TeamAFlag.sprite = teamAFlag;
        TeamBFlag.sprite = teamBFlag;
    }

    /**
     * Ustawienie przycisku powrotu.
     */
    private void InitGUI() {
        SetBackButton();
    }

    /**
     * Inicjalizacja tekstów, określenie czy mecze rezultatowe, 
     *  wczytanie nazw drużyn oraz ustawienia kolorów.
     */
    private void InitText() {
        TextManager tm = (TextManager)SceneLoader.GetParams("keyTextManager");

        #region Initialize messages

        // The same localized label is written to every play button: "play" before the match and
        // "continue" after it.
        string buttonText = !vrcMatchData.Pr_Match.IsMatchEnded()
            ? tm.Get("GRAJ")
            : tm.Get("DALEJ");

        foreach (Text text in PlayBtnText) { 
            text.text = buttonText;
        }

        string sceneTitle = string.Empty;
        // Only tournament phases listed in the switch get a title. Any other phase leaves the
        // title empty. The quick match title is used as the text manager returns it, without
        // ToUpper.
        if (vrcTournament.GetGameType() == En_GameType.TOURNAMENT) {
            En_TournamentPhase currPhase = vrcTournament.GetCurrentPhase();
            switch (currPhase) {
                case En_TournamentPhase.Group:
                    sceneTitle = tm.Get("FAZA GRUPOWA").ToUpper();
                    break;
                case En_TournamentPhase.Playoffs:
                    sceneTitle = tm.Get("PLAYOFFS").ToUpper();
                    break;
                case En_TournamentPhase.Quarterfinals:
                    sceneTitle = tm.Get("QUARTERFINALS").ToUpper();
                    break;
                case En_TournamentPhase.Semifinals:
                    sceneTitle = tm.Get("SEMIFINALS").ToUpper();
                    break;
                case En_TournamentPhase.Final:
                    sceneTitle = tm.Get("FAZA FINAŁOWA").ToUpper();
                    break;
                case En_TournamentPhase.RoundFirst:
                    sceneTitle = tm.Get("RUNDA 1").ToUpper();
                    break;
                case En_TournamentPhase.RoundSecond:
                    sceneTitle = tm.Get("RUNDA 2").ToUpper();
                    break;
                case En_TournamentPhase.RoundThird:
                    sceneTitle = tm.Get("RUNDA 3").ToUpper();
                    break;
            }
        } else if (vrcTournament.GetGameType() == En_GameType.QUICK_MATCH) {
            sceneTitle = tm.Get("SZYBKI MECZ");
        }

        SceneTitle.text = sceneTitle;

        string secondBarTitle = tm.Get("MANAGEMENT_TEAM_MATCH_TITLE");

        // Only the group phase uses the team group, looked up by team A's id. Playoffs and
        // quarterfinals deliberately leave the label empty, and semifinal and final matches are
        // told apart through GameHelper. The whole label is upper-cased at the end.
        string groupName = string.Empty;
        if (vrcTournament.GetGameType() == En_GameType.TOURNAMENT) {
            switch (vrcTournament.GetCurrentPhase()) {
                case En_TournamentPhase.Group:
                    groupName = tm.Get("Grupa") + GameHelper.TeamGroupName(vrcTournament, vrcMatchData.Pr_Match.Pr_TeamAId);
                    break;
                case En_TournamentPhase.Playoffs:
                case En_TournamentPhase.Quarterfinals:
                    break;
                case En_TournamentPhase.Semifinals:
                    groupName = GameHelper.IsFirstSemiFinalMatch(vrcTournament, vrcMatchData.Pr_Match)
                        ? tm.Get("PÓŁFINAŁ 1")
                        : tm.Get("PÓŁFINAŁ 2");
                    break;
                case En_TournamentPhase.Final:
                    groupName = GameHelper.IsThirdPlaceMatch(vrcTournament, vrcMatchData.Pr_Match)
                        ? tm.Get("3PLACEMATCH").ToUpper()
                        : tm.Get("FINAŁ").ToUpper();
                    break;
            }
        }
        GroupName.text = groupName.ToUpper();

        string victoryText = tm.Get("ZWYCIĘSTWO");
        string defeatText = tm.Get("PORAŻKA");

        string trainerExperienceTitle = tm.Get("TRAINER_EXPERIENCE");

        // Before the match is played, both scores show "?" instead of the sets won.
        string scoreTeamA = !vrcMatchData.Pr_Match.IsMatchEnded()
            ? "?"
            : vrcMatchData.Pr_Match.Pr_TeamASetsWon.ToString();

        string scoreTeamB = !vrcMatchData.Pr_Match.IsMatchEnded()
            ? "?"
            : vrcMatchData.Pr_Match.Pr_TeamBSetsWon.ToString();

        string teamAName = vrcMatchData.Pr_Match.Pr_TeamA.GetNameByCurrLanguage().ToUpper();

        string teamBName = vrcMatchData.Pr_Match.Pr_TeamB.GetNameByCurrLanguage().ToUpper();

        RefreshTrainerExperienceValue();
        // Localized strings mark line breaks as "|n|". These are turned into real newlines here.
        LoadingText.text = tm.Get("PRZYGOTOWANIE DO MECZU...").Replace("|n|", "\n");
        StatsBtnText.text = tm.Get("STATS_BTN").Replace("|n|", "\n");
        
        #endregion Initialize messages

        #region Set GUI elements texts

        SecondBarTitle.text = secondBarTitle;
        ScoreTeamA.text = scoreTeamA;
        ScoreTeamB.text = scoreTeamB;
        TeamAName.text = teamAName;
        TeamBName.text = teamBName;

        //Wyróżnić usera kolorem
        if (vrcTournament.GetPlayerTeamId() == vrcMatchData.Pr_Match.Pr_TeamAId) {
            TeamAName.color = PlayerNameColor;
            TeamBName.color = OtherNameColor;
        } else {
            TeamAName.color = OtherNameColor;
            TeamBName.color = PlayerNameColor;
        }

        VictoryText.text = victoryText;
        DefeatText.text = defeatText;

        #region Trainer experience texts initialization
        TrainerExperienceTitle.text = trainerExperienceTitle;

        string onDefeatCurrencyKey = "currency_from_defeat_short";
        string onVictoryCurrencyKey = "currency_from_victory_short";

        // Set length picks the reward tier: 12 is short, 18 is normal and 25 is long. Any other
        // length keeps the short keys. For example, a length of 18 shows the amounts for the
        // "currency_from_defeat_normal" and "currency_from_victory_normal" actions.
        int setLength = vrcTournament.GetSetLength();
        switch (setLength) {
            case 12:
                onDefeatCurrencyKey = "currency_from_defeat_short";
                onVictoryCurrencyKey = "currency_from_victory_short";
                break;
            case 18:
                onDefeatCurrencyKey = "currency_from_defeat_normal";
                onVictoryCurrencyKey = "currency_from_victory_normal";
                break;
            case 25:
                onDefeatCurrencyKey = "currency_from_defeat_long";
                onVictoryCurrencyKey = "currency_from_victory_long";
                break;
        }

        // These are only the displayed amounts. The currency is granted in CheckMatchEnded, which
        // uses the same key mapping.
        DefeatExperienceValue.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(onDefeatCurrencyKey).ToString();
        VictoryExperienceValue.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(onVictoryCurrencyKey).ToString();
        #endregion Trainer experience texts initialization

        #endregion Set GUI elements texts
    }

    /// <summary>
    /// This is called on scene start and after a finished rewarded ad, so the experience bar is
    /// redrawn after the currency changes.
    /// </summary>
    private void RefreshTrainerExperienceValue()
    {
        ExperienceBarAnim.AnimateExperienceValue(-1);
    }

    /**
     * Pokazanie, które zawartości kodu mają zostać wyświetlone w
     * zależności czy mecz został rozegrany.
     */
    private void CheckMatchEnded() {
        #region Check whether is after match or not

        // Everything inside this branch has side effects that repeat whenever the scene starts
        // with an ended match: saved state deletion, currency grant and analytics.
        if (vrcMatchData.Pr_Match.IsMatchEnded()) {
            #region Update and delete game state

            En_GameType gameType = vrcTournament.GetGameType();
            bool isPlayerWin = false;
            // A game type that is neither quick match nor tournament leaves isPlayerWin false, so
            // the defeat panel is shown and the defeat reward is granted.
            switch (gameType) {
                case En_GameType.QUICK_MATCH:
                    isPlayerWin = OnQuickMatchEnded();
                    break;
                case En_GameType.TOURNAMENT:
                    isPlayerWin = OnTournamentMatchEnded();
                    break;
            }

            #endregion Update and delete game state

            #region Show after match content

            ShowAfterMatchContent();
            StatsBtn.gameObject.SetActive(true);

            if (isPlayerWin) {
                VictoryPanel.SetActive(true);
                DefeatPanel.SetActive(false);
            } else {
                VictoryPanel.SetActive(false);
                DefeatPanel.SetActive(true);
            }

            // This must stay the same as the mapping in InitText, so the reward that is granted
            // equals the value shown on the screen.
            string onDefeatCurrencyKey = "currency_from_defeat_short";
            string onVictoryCurrencyKey = "currency_from_victory_short";

            int setLength = vrcTournament.GetSetLength();
            switch (setLength) {
                case 12:
                    onDefeatCurrencyKey = "currency_from_defeat_short";
                    onVictoryCurrencyKey = "currency_from_victory_short";
                    break;
                case 18:
                    onDefeatCurrencyKey = "currency_from_defeat_normal";
                    onVictoryCurrencyKey = "currency_from_victory_normal";
                    break;
                case 25:
                    onDefeatCurrencyKey = "currency_from_defeat_long";
                    onVictoryCurrencyKey = "currency_from_victory_long";
                    break;
            }

            // Exactly one reward is granted per ended match view: the victory key on a win,
            // otherwise the defeat key.
            VirtualStoreAssets.AddVirtualCurrency(isPlayerWin ? onVictoryCurrencyKey : onDefeatCurrencyKey);

            #endregion Show after match content

            #region GA
            // The set difference is reported as the event value. For example, 3 sets to 1 gives 2,
            // and 1 to 3 also gives 2 because of Mathf.Abs.
            int differenceSets = Mathf.Abs(vrcMatchData.Pr_Match.Pr_TeamASetsWon - vrcMatchData.Pr_Match.Pr_TeamBSetsWon);
            if (isPlayerWin) {
                ReportWinMatch(vrcTournament.GetTournamentDifficulty(), differenceSets);
            }
            else {
                ReportLostMatch(vrcTournament.GetTournamentDifficulty(), differenceSets);
            }
            #endregion GA
        } else {
            ShowBeforeMatchContent();
            StatsBtn.gameObject.SetActive(false);
        }
        #endregion Check whether is after match or not
    }

    /**
     * Określ co gracz ma zrobić w zależności od mecz został rozegrany
     * (posortowane w dół od najważniejszego).
     * 
     * @return true jeżeli drużyna gracza wygrała
     */
    private bool OnTournamentMatchEnded() {
        // Only the final phase reports the placing. The saved tournament is deleted only once the
        // whole phase has finished, so a still-pending final or third-place match keeps the save.
        // The win test compares the winner with the player's team id.
        En_TournamentPhase currPhase = vrcTournament.GetCurrentPhase();
        if (currPhase == En_TournamentPhase.Final) {
            ReportPlace(vrcTournament.GetTournamentDifficulty());
            if (vrcTournament.CheckIfPhaseFinished()) {
                GameStateManager.DeleteSavedGameState(En_GameType.TOURNAMENT);
            }
        }

        int playerTeamId = vrcTournament.GetPlayerTeamId();

        if (vrcMatchData.Pr_Match.GetWinTeamId() != playerTeamId) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A quick match save is always deleted once the match has ended. The player's team is taken to
    /// be team A, so a win means team A won.
    /// </summary>
    private bool OnQuickMatchEnded() {
        GameStateManager.DeleteSavedGameState(En_GameType.QUICK_MATCH);

        if (vrcMatchData.Pr_Match.GetWinTeamId() != vrcMatchData.Pr_Match.Pr_TeamAId) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// AfterMatchObj and BeforeMatchObj are mutually exclusive sets of objects. Each show method
    /// enables one set and disables the other.
    /// </summary>
    private void ShowAfterMatchContent() {
        foreach(GameObject obj in AfterMatchObj) {
            obj.SetActive(true);
        }

        foreach(GameObject obj in BeforeMatchObj) {
            obj.SetActive(false);
        }
    }

    private void ShowBeforeMatchContent() {
        foreach (GameObject obj in AfterMatchObj) {
            obj.SetActive(false);
        }

        foreach (GameObject obj in BeforeMatchObj) {
            obj.SetActive(true);
        }
    }

    /** 
     * Wyłączenie paneli ze statystykami i szczegółami meczu 
     * (na powrót do poprzedniej sceny).
     */
    public void OnBackButtonClick() {
        // Back is ignored while the back button is hidden. LockClick disables the listed buttons
        // before the async load starts, so a second tap cannot start another load.
        if (BackBtn.gameObject.activeSelf) {
            LockClick();
            MenuSoundManager.PlayBtnClick(true);
            SceneManager.LoadSceneAsync(GetSceneNameToLoadOnBack());
        }
    }

    /**
     * W zależności czy mecz został rozegrany przejście do tabeli, 
     * przejście do trenowania lub rozegranie meczu.
     */
    public void OnPlayButtonClick() {
        // Buttons are locked first. Nothing in this class unlocks them again, so they stay
        // disabled until the scene changes. An unplayed match shows the loading panel and loads
        // MatchScene with match music. An ended one routes by game type and phase.
        LockClick();
        MenuSoundManager.PlayBtnClick(true);
        if (!vrcMatchData.Pr_Match.IsMatchEnded()) {
            LoadingPanel.SetActive(true);
            SceneLoader.LoadScene("MatchScene", null, null, LoadSceneMode.Single);
            BackgroundMusic.PlayMatch();
        } else {
            En_GameType gameType = vrcTournament.GetGameType();
            En_TournamentPhase currPhase = vrcTournament.GetCurrentPhase();
            //Jeżeli był turniej to wczytaj ekran tabeli lub finałów
            //w zależności od sytuacji start od początku turnieju
            if (gameType == En_GameType.TOURNAMENT) {
                switch (currPhase) {
                    case En_TournamentPhase.Group:
                        SceneLoader.LoadScene("TableScene", null, null, LoadSceneMode.Single);
                        break;
                    case En_TournamentPhase.Playoffs:
                        SceneLoader.LoadScene("PlayoffsScene", null, null, LoadSceneMode.Single);
                        break;
                    case En_TournamentPhase.Quarterfinals:
                    case En_TournamentPhase.OneSixteenth:
                    case En_TournamentPhase.OneEight:
                        SceneLoader.LoadScene("MatchListScene", null, null, LoadSceneMode.Single);
                        break;
                    case En_TournamentPhase.Semifinals:
                        SceneLoader.LoadScene("SemiFinalsScene", null, null, LoadSceneMode.Single);
                        break;
                    case En_TournamentPhase.RoundFirst:
                    case En_TournamentPhase.RoundSecond:
                    case En_TournamentPhase.RoundThird:
                        // The rounds are played on the table, as the groups are.
                        SceneLoader.LoadScene("TableScene", null, null, LoadSceneMode.Single);
                        break;
                    case En_TournamentPhase.Final:
                        // After the final phase, a player who won the final sees the victory
                        // scene. Otherwise the final scene is shown while matches in the phase
                        // remain, and the main menu once the phase is finished.
                        if (GameHelper.CheckIfPlayerTeamWinFinalMatch(vrcTournament)) {
                            SceneLoader.LoadScene("PlayerFinalVictoryScene", null, null, LoadSceneMode.Single);
                        } else {
                            if (!vrcTournament.CheckIfPhaseFinished()) {
                                SceneLoader.LoadScene("FinalScene", null, null, LoadSceneMode.Single);
                            } else {
                                SceneLoader.LoadScene("MainMenuScene", null, null, LoadSceneMode.Single);
                            }
                        }
                        break;
                }
            //Jeżeli był mecz rezultatowy to wczytaj menu główne
            } else if (gameType == En_GameType.QUICK_MATCH) {
                // This loads the main menu directly through SceneManager, not through SceneLoader
                // as the tournament branches do.
                SceneManager.LoadSceneAsync("MainMenuScene");
            }
        }
    }

    /** 
     * Wyświetlenie górnego panelu z statystykami meczu.
     */
    public void OnStatsButtonClick() {
        // The stats panel only becomes reachable after a match, because StatsBtn is hidden before
        // it in CheckMatchEnded.
        MenuSoundManager.PlayBtnClick(true);
        StatsPanel.SetActive(true);
    }

    /**
     * Wyświetlenie górnego panelu z menedżerem doświadczenia treningowego.
     */
    public void OnTrainerExperienceButtonClick() {
        MenuSoundManager.PlayBtnClick(true);
        ExperiencePopupManager.Show(true);
    }

    private void CheckIfRequireShowInstruction() {

    }

    private void LockClick() {
        foreach (Button btn in ButtonsToLock) {
            btn.interactable = false;
        }
    }

    /// <summary>
    /// The sprite must match GetSceneNameToLoadOnBack. Only an unplayed group-phase match gets
    /// BackSprite, which goes to TimeTableScene. Every other case shows MenuSprite, which goes to
    /// the main menu.
    /// </summary>
    private void SetBackButton() {
        if (vrcMatchData.Pr_Match.IsMatchEnded()) {
            BackBtn.image.sprite = MenuSprite;
        } else {
            En_GameType gameType = vrcTournament.GetGameType();
            if (gameType == En_GameType.QUICK_MATCH) {
                BackBtn.image.sprite = MenuSprite;
            } else if (gameType == En_GameType.TOURNAMENT) {
                En_TournamentPhase currPhase = vrcTournament.GetCurrentPhase();
                if (currPhase == En_TournamentPhase.Group) { 
                    BackBtn.image.sprite = BackSprite;
                } else {
                    BackBtn.image.sprite = MenuSprite;
                }
            }
        }
    }

    /// <summary>
    /// Any case not matched above, such as another tournament phase or another game type, falls
    /// through to the main menu.
    /// </summary>
    private string GetSceneNameToLoadOnBack() {
        if (vrcMatchData.Pr_Match.IsMatchEnded()) {
            return "MainMenuScene";
        } else {
            En_GameType gameType = vrcTournament.GetGameType();
            if (gameType == En_GameType.QUICK_MATCH) {
                return "MainMenuScene";
            } else if (gameType == En_GameType.TOURNAMENT) {
                En_TournamentPhase currPhase = vrcTournament.GetCurrentPhase();
                if (currPhase == En_TournamentPhase.Group) {
                    return "TimeTableScene";
                }
            }
        }
        return "MainMenuScene";
    }

    /// <summary>
    /// This only closes the experience popup and does not load any scene.
    /// </summary>
    public void OnAcademyBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        ExperiencePopupManager.Hide();
    }

    /**
     * Wyświetl reklamę jeżeli kliknięto przycisk.
     */
    public void OnAdsBtnClick()
    {
        // The popup is closed before the ad starts. FocusBtn stays visible until OnShowAdsResult
        // runs, and while AdsManager.IsShowing is true the hardware back button is blocked.
        MenuSoundManager.PlayBtnClick(true);
        ExperiencePopupManager.Hide();
        FocusBtn.gameObject.SetActive(true);
        AdsManager.ShowAd(OnShowAdsResult);
    }

    /**
     * Czynności do wykonania po wyświetleniu filmiku.
     * 
     * @param vrpResult rezultat wyświetlenia filmiku
     */
    private void OnShowAdsResult(ShowResult vrpResult)
    {
        // FocusBtn is hidden for every result. Only a fully watched ad grants "currency_from_ads"
        // and refreshes the experience bar, so skipped or failed ads grant nothing.
        FocusBtn.gameObject.SetActive(false);
        switch (vrpResult)
        {
            case ShowResult.Finished:
                VirtualStoreAssets.AddVirtualCurrency("currency_from_ads");
                RefreshTrainerExperienceValue();
                break;
        }
    }

    #region GA reports
    /// <summary>
    /// Difficulty is mapped to an analytics label. A value outside easy, normal and hard sends an
    /// empty label. The set difference becomes the event value.
    /// </summary>
    private void ReportWinMatch(En_DifficultyLevel vrpDifficulty, int vrpDifferenceScore) {
        string difficultyString = string.Empty;
        switch (vrpDifficulty) {
            case En_DifficultyLevel.EASY:
                difficultyString = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                difficultyString = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                difficultyString = GAHelper.LabelHard;
                break;
        }

        GAHelper.ReportEvent(GAHelper.CategoryGameStats, GAHelper.ActionWinMatch, difficultyString, vrpDifferenceScore);
    }

    private void ReportLostMatch(En_DifficultyLevel vrpDifficulty, int vrpDifferenceScore) {
        string difficultyString = string.Empty;
        switch (vrpDifficulty) {
            case En_DifficultyLevel.EASY:
                difficultyString = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                difficultyString = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                difficultyString = GAHelper.LabelHard;
                break;
        }

        GAHelper.ReportEvent(GAHelper.CategoryGameStats, GAHelper.ActionLostMatch, difficultyString, vrpDifferenceScore);
    }

    private void ReportPlace(En_DifficultyLevel vrpDifficulty) {
        string difficultyString = string.Empty;
        switch (vrpDifficulty) {
            case En_DifficultyLevel.EASY:
                difficultyString = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                difficultyString = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                difficultyString = GAHelper.LabelHard;
                break;
        }

        // The action combines the game-over action with the difficulty label, separated by a
        // space.
        string action = GAHelper.ActionTournamentGameOver + " " + difficultyString;
        string label = string.Empty;

        TournamentMatch finalMatch = GameHelper.GetFinalMatch(vrcTournament);
        TournamentMatch thirdPlaceMatch = GameHelper.GetThirdPlaceMatch(vrcTournament);

        bool wasPlayerTeamInFinal = GameHelper.CheckIfPlayerTeamWasInTheFinal(vrcTournament);
        bool wasPlayerTeamInThirdPlaceMatch = GameHelper.CheckIfPlayerTeamWasInTheThirdPlaceMatch(vrcTournament);

        // The final is checked before the third-place match. The label is only set once the
        // relevant match has ended. If neither applies, the event is sent with an empty label and
        // a value of 0.
        if (wasPlayerTeamInFinal && finalMatch.IsMatchEnded()) {
            label = !GameHelper.CheckIfPlayerTeamWinFinalMatch(vrcTournament)
                ? GAHelper.LabelSecondPlace
                : GAHelper.LabelFirstPlace;
        } else if (wasPlayerTeamInThirdPlaceMatch && thirdPlaceMatch.IsMatchEnded()) {
            label = !GameHelper.CheckIfPlayerTeamWinThirdPlaceMatch(vrcTournament)
                ? GAHelper.LabelFourthPlace
                : GAHelper.LabelThirdPlace;
        }

        GAHelper.ReportEvent(GAHelper.CategoryGameStats, action, label, 0L);
    }
    #endregion
}
