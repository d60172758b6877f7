/*
 * Shows one team on the summary: its name, colored by whether it is the player's team, its flag,
 * four base skill levels and a training bonus on top of each. The panel can be fed either a saved
 * team info or a TeamInfoScript; each setter stores its source and redraws at once, and the saved
 * info's team wins whenever it is present. Bonuses come from the saved strengths and are zero
 * without saved info. Start only toggles the skills panel, so a setter called before Start still
 * draws.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamPanelScript : MonoBehaviour {

    public TeamInfoScript Pr_TeamInfoScript { get; internal set; }
    public GameSaveTeamInfo Pr_SavedTeamInfo { get; internal set; }
    public bool Pr_IsPlayerTeam { get; internal set; }

    public Color TeamNameColorPlayer;
    public Color TeamNameColorBot;

    public Text TeamName;
    public Image TeamFlag;

    public TrainingSkill DefenceSkill;
    public TrainingSkill AttackSkill;
    public TrainingSkill BlockSkill;
    public TrainingSkill ServeSkill;
    public GameObject SkillsPanel;
    public bool ShowSkillsPanel = true;
    
    private TeamInfoScript Pr_Team {
        // The saved info's team takes priority, and the TeamInfoScript is used only when no saved
        // info or saved team is set. So calling SetTeamInfoScript after SetGameSaveTeamInfo
        // changes only the name color.
        get { return Pr_SavedTeamInfo != null && Pr_SavedTeamInfo.Pr_Team != null ? Pr_SavedTeamInfo.Pr_Team : Pr_TeamInfoScript; }
    }
    private string Pr_FlagFileName {
        get { return Pr_Team.Pr_FlagFileName; }
    }
    private string Pr_TeamName {
        get { return Pr_Team.GetTeamNameForCurrentLanguage(); }
    }

    private int Pr_TraingingSkillDefence {
        // The bonus is the saved strength minus the team's base, never below zero. Saved 5 over
        // base 3 gives 2, saved 2 over base 3 gives 0, and no saved info gives 0. The same rule
        // holds for attack, block and serve below.
        get { return Pr_SavedTeamInfo != null ? Mathf.Max(Pr_SavedTeamInfo.Pr_TeamStrength.Pr_Defence - Pr_Team.Pr_Strength.Pr_Defence, 0) : 0; }
    }

    private int Pr_TraingingSkillAttack {
        get { return Pr_SavedTeamInfo != null ? Mathf.Max(Pr_SavedTeamInfo.Pr_TeamStrength.Pr_Attack - Pr_Team.Pr_Strength.Pr_Attack, 0) : 0; }
    }
    private int Pr_TraingingSkillBlock {
        get { return Pr_SavedTeamInfo != null ? Mathf.Max(Pr_SavedTeamInfo.Pr_TeamStrength.Pr_Block - Pr_Team.Pr_Strength.Pr_Block, 0) : 0; }
    }
    private int Pr_TraingingSkillServe {
        get { return Pr_SavedTeamInfo != null ? Mathf.Max(Pr_SavedTeamInfo.Pr_TeamStrength.Pr_Serve - Pr_Team.Pr_Strength.Pr_Serve, 0) : 0; }
    }

    #region MonoBehaviour API

    // Use this for initialization
    void Start () {
        SkillsPanel.SetActive(ShowSkillsPanel);
    }

    #endregion

    public void SetTeamInfoScript(TeamInfoScript vrpTeamInfoScript, bool vrpIsPlayerTeam) {
        Pr_TeamInfoScript = vrpTeamInfoScript;
        Pr_IsPlayerTeam = vrpIsPlayerTeam;
        UpdateLayout();
    }

    public void SetGameSaveTeamInfo(GameSaveTeamInfo vrpGameSave, bool vrpIsPlayerTeam) {
        Pr_SavedTeamInfo = vrpGameSave;
        Pr_IsPlayerTeam = vrpIsPlayerTeam;
        UpdateLayout();
    }

    private void UpdateLayout() {
        TeamName.text = Pr_TeamName;
        if (Pr_IsPlayerTeam) {
            TeamName.color = TeamNameColorPlayer;
        } else {
            TeamName.color = TeamNameColorBot;
        }
        TeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(Pr_FlagFileName));
        
        // Base levels come from the team in use, not from the saved strengths, which feed only the
        // bonuses.
        int defence = Pr_Team.Pr_Strength.Pr_Defence;
        int attack = Pr_Team.Pr_Strength.Pr_Attack;
        int block = Pr_Team.Pr_Strength.Pr_Block;
        int serve = Pr_Team.Pr_Strength.Pr_Serve;
        DefenceSkill.SetSkillLevel(defence);
        AttackSkill.SetSkillLevel(attack);
        BlockSkill.SetSkillLevel(block);
        ServeSkill.SetSkillLevel(serve);

        // Each training bar gets the base level together with its bonus.
        DefenceSkill.SetTrainigSkillLevel(defence, Pr_TraingingSkillDefence);
        AttackSkill.SetTrainigSkillLevel(attack, Pr_TraingingSkillAttack);
        BlockSkill.SetTrainigSkillLevel(block, Pr_TraingingSkillBlock);
        ServeSkill.SetTrainigSkillLevel(serve, Pr_TraingingSkillServe);
    }
}
