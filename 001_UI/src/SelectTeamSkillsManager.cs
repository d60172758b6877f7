/*
 * Drives the detail panel of a team selection screen. Init loads the text manager, the store's
 * team products and the save manager. Each OnTeamChanged call then fills the four skill star rows,
 * the unlock price and the choose and unlock buttons for the given team. Choose and unlock clicks
 * raise Ev_TeamChoosen or Ev_TeamUnlocked with the current team and its product, looked up again
 * by id. Init must run before OnTeamChanged, because that method reads Pr_GameSaveManager and
 * Pr_TeamsProduct.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectTeamSkillsManager : MonoBehaviour
{

    public delegate void OnEventTeamChoosen(SelectTeamSkillsManager vrpScript, TeamInfoScript vrpTeam, TeamProduct vrpTeamProduct);
    public delegate void OnEventTeamUnlocked(SelectTeamSkillsManager vrpScript, TeamInfoScript vrpTeam, TeamProduct vrpTeamProduct);

    /// <summary>
    /// Holds the last team passed to OnTeamChanged, and both click events report this team.
    /// </summary>
    public TeamInfoScript Pr_Team { get; internal set; }
    public GameSaveManager Pr_GameSaveManager { get; set; }
    public List<TeamProduct> Pr_TeamsProduct { get; set; }

    public event OnEventTeamChoosen Ev_TeamChoosen;
    public event OnEventTeamChoosen Ev_TeamUnlocked;

    public UnityEngine.UI.Extensions.ScaleHorizontalScrollSnap ScrollSnap;
    public Text ChooseBtnText;
    public Button ChooseBtn;
    public Text UnlockBtnText;
    public Text UnlockPriceText;

    public Skill DefenseSkill;
    public Skill AttackSkill;
    public Skill BlockSkill;
    public Skill ServeSkill;

    public FadeAnim UnlockBtnAnim;
    public FadeAnim ChooseBtnAnim;

    private TextManager vrcTextManager;

    public void Init()
    {
        // Texts come first because InitTexts stores the TextManager that OnTeamChanged later uses
        // for the button label.
        InitTexts();
        Pr_TeamsProduct = VirtualStoreAssets.GetTeams();
        Pr_GameSaveManager = FindObjectOfType<GameSaveManager>();
    }

    private void InitTexts()
    {
        // The TextManager is read from the scene parameters under "keyTextManager", so it must be
        // stored there before this runs.
        vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        ChooseBtnText.text = vrcTextManager.Get("WYBIERZ");
        UnlockBtnText.text = vrcTextManager.Get("UNLOCK");

        DefenseSkill.SetSkillTranslationLabel("OBRONA");
        AttackSkill.SetSkillTranslationLabel("ATAK");
        BlockSkill.SetSkillTranslationLabel("BLOK");
        ServeSkill.SetSkillTranslationLabel("SERWIS");
    }

    public void OnTeamChanged(TeamInfoScript vrpTeam)
    {
        Pr_Team = vrpTeam;

        DefenseSkill.SetSkillLevel(vrpTeam.Pr_Strength.Pr_Defence);
        AttackSkill.SetSkillLevel(vrpTeam.Pr_Strength.Pr_Attack);
        BlockSkill.SetSkillLevel(vrpTeam.Pr_Strength.Pr_Block);
        ServeSkill.SetSkillLevel(vrpTeam.Pr_Strength.Pr_Serve);

        // List.Find returns null for an id with no product, and both SetPrice and the lock check
        // below dereference the result, so every team shown needs a matching product.
        TeamProduct vrlTeamProduct = FindTeamProductWithId(Pr_Team.Pr_Id);

        SetPrice(vrlTeamProduct);

        // Becomes true only in a quick match outside the player team selection stage when this
        // team is the current game's player team; the choose button is then made non-interactable
        // and labelled "PLAYER1".
        bool vrlChooseButtonEnabled = false;

        En_TeamCompetitionType vrlComptype = Pr_GameSaveManager.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType;
        if (vrlComptype == En_TeamCompetitionType.QuickMatch)
        {
            GameSaveCompetitionInfo vrlPrevGameData = Pr_GameSaveManager.Pr_CurrentCompetition.Pr_Result;
            if (!vrlPrevGameData.IsPlayerTeamSelectionStage() && Pr_GameSaveManager.Pr_CurrentGame.Pr_Result.Pr_PlayerTeamId == vrpTeam.Pr_Id)
            {
                vrlChooseButtonEnabled = true;
            }
        }
        else
        {
            // For every other competition type, the tournament statistics are rebuilt from this
            // team on each team change.
            SetTournamentStatistics(vrpTeam);
        }

        ChooseBtn.interactable = !vrlChooseButtonEnabled;
        if (vrlChooseButtonEnabled)
        {
            ChooseBtnText.text = vrcTextManager.Get("PLAYER1");
        }
        else
        {
            ChooseBtnText.text = vrcTextManager.Get("WYBIERZ");
        }

        if (vrlTeamProduct.Pr_IsLock)
        {
            SetChooseButtonVisible(false);
        }
        else
        {
            SetChooseButtonVisible(true);
        }
    }

    private void SetTournamentStatistics(TeamInfoScript vrpTeamInfo)
    {
        GameSaveCompetitionInfo vrlTournamentInfo = Pr_GameSaveManager.Pr_CurrentCompetition.Pr_Result;
        // A new TournamentSavedStatistics replaces whatever the competition info held before.
        vrlTournamentInfo.Pr_TournamentSavedStatistics = new TournamentSavedStatistics();
        vrlTournamentInfo.Pr_TournamentSavedStatistics.SetStatistics(vrpTeamInfo);
    }

    public void SetChooseButtonVisible(bool vrpVisible)
    {
        // One button is shown and the other hidden; FadeAnim gets 0.2 for showing and 0.1 for
        // hiding.
        if (vrpVisible)
        {
            ChooseBtnAnim.Show(0.2f);
            UnlockBtnAnim.Hide(0.1f);
        }
        else
        {
            ChooseBtnAnim.Hide(0.1f);
            UnlockBtnAnim.Show(0.2f);
        }
    }

    public void OnChooseTeamClicked()
    {
        // Clicks do nothing while ScrollSnap._lerp is true.
        if (ScrollSnap._lerp)
            return;

        MenuSoundManager.PlayBtnClick(true);
        InvokeEventTeamChoosen();
    }

    public void OnUnlockButtonClick()
    {
        if (ScrollSnap._lerp)
            return;

        MenuSoundManager.PlayBtnClick(true);
        InvokeEventTeamUnlocked();
    }

    private void InvokeEventTeamChoosen()
    {
        // Nothing is raised when no handler is attached.
        if (Ev_TeamChoosen != null)
        {
            Ev_TeamChoosen(this, Pr_Team, FindTeamProductWithId(Pr_Team.Pr_Id));
        }
    }

    private void InvokeEventTeamUnlocked()
    {
        if (Ev_TeamUnlocked != null)
        {
            Ev_TeamUnlocked(this, Pr_Team, FindTeamProductWithId(Pr_Team.Pr_Id));
        }
    }

    private TeamProduct FindTeamProductWithId(long vrpId)
    {
        // Linear search that returns null when no product has the id.
        return Pr_TeamsProduct.Find(vrlTeam => vrlTeam.Pr_Id == vrpId);
    }

    private void SetPrice(TeamProduct vrpProduct)
    {
        UnlockPriceText.text = vrpProduct.Pr_Price.ToString();
    }
}
