/*
 * Displays one team on the match summary screens: its name, colored by whether it is the player's
 * team, its flag, and four skill rows. Team data comes from either a plain TeamInfo or saved match
 * info, and the saved info wins when both are set. Each setter stores its data and redraws
 * everything through UpdateLayout. The flag arrives later through a main-thread queue. Each skill
 * row shows base stars from the team's strength plus training stars for any saved gain above that
 * base.
 */
using Core;
using Core.Attributes;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using UnityEngine;
using UnityEngine.UI;

namespace UI.BeforeMatchSummary
{
    public class TeamPanel : CoreBehaviour
    {
        [SerializeField] private Color _teamNameColorPlayer;
        [SerializeField] private Color _teamNameColorBot;
        [SerializeField] private Text _teamName;
        [SerializeField] private Image _teamFlag;
        [SerializeField] private TrainingSkill _defenseSkill;
        [SerializeField] private TrainingSkill _attackSkill;
        [SerializeField] private TrainingSkill _blockSkill;
        [SerializeField] private TrainingSkill _serveSkill;
        [SerializeField] private GameObject _skillsPanel;
        /// <summary>
        /// Applied once in Start, independent of which setter is used later.
        /// </summary>
        [SerializeField] private bool _showSkillsPanel = true;

        [SerializeField] private Image _multiplayerReadyBackground;

        [Dispose] private SmartAsset<Sprite> _spriteHolder;

        [CoreInject] private AssetBundleManager _assetBundleManager;
        [CoreInject] private CoreMainThreadActionsQueue _coreMainThreadActionsQueue;

        private TeamInfo _teamInfo;
        private GameSaveTeamInfo _savedTeamInfo;
        private bool _isPlayerTeam;

        /// <summary>
        /// Returns the saved info's team whenever saved info exists, and otherwise the plain
        /// TeamInfo.
        /// </summary>
        private TeamInfo Team
        {
            get
            {
                if (_savedTeamInfo == null || _savedTeamInfo == null)
                {
                    return _teamInfo;
                }

                return _savedTeamInfo.Team;
            }
        }

        private string FlagFileName => Team.FlagFileName;

        private string TeamName
        {
            get
            {
                // Every language other than English shows the Polish name.
                if (Localization.LanguagesManager.CurrentLanguage != Localization.GameLanguage.ENG)
                {
                    return Team.PolishName;
                }

                return Team.EnglishName;
            }
        }

        /// <summary>
        /// The training gain is the saved strength minus the team's base strength, floored at 0.
        /// For example, saved 7 against base 5 gives 2, and saved 4 against base 5 gives 0. It is
        /// always 0 when only plain TeamInfo was set.
        /// </summary>
        private int TrainingSkillDefense
        {
            get
            {
                if (_savedTeamInfo == null)
                {
                    return 0;
                }

                return Mathf.Max(_savedTeamInfo.TeamStrength.Defense - Team.Strength.Defense, 0);
            }
        }

        private int TrainingSkillAttack
        {
            get
            {
                if (_savedTeamInfo == null)
                {
                    return 0;
                }

                return Mathf.Max(_savedTeamInfo.TeamStrength.Attack - Team.Strength.Attack, 0);
            }
        }

        private int TrainingSkillBlock
        {
            get
            {
                if (_savedTeamInfo == null)
                {
                    return 0;
                }

                return Mathf.Max(_savedTeamInfo.TeamStrength.Block - Team.Strength.Block, 0);
            }
        }

        private int TrainingSkillServe
        {
            get
            {
                if (_savedTeamInfo == null)
                {
                    return 0;
                }

                return Mathf.Max(_savedTeamInfo.TeamStrength.Serve - Team.Strength.Serve, 0);
            }
        }

        private void Start()
        {
            _skillsPanel.SetActive(_showSkillsPanel);
        }

        public void SetTeamInfoScript(TeamInfo teamInfo, bool isPlayerTeam)
        {
            _teamInfo = teamInfo;

            _isPlayerTeam = isPlayerTeam;
            UpdateLayout();
        }

        public void SetGameSaveTeamInfo(GameSaveTeamInfo gameSave, bool isPlayerTeam)
        {
            _savedTeamInfo = gameSave;

            _isPlayerTeam = isPlayerTeam;
            UpdateLayout();
        }

        private void UpdateLayout()
        {
            Initialize();

            _teamName.text = TeamName;
            _teamName.color = _isPlayerTeam ? _teamNameColorPlayer : _teamNameColorBot;

            // The flag request is queued on the main-thread action queue. The sprite is assigned
            // later in OnFlagLoaded, so the old flag shows until then.
            _coreMainThreadActionsQueue.Enqueue(_assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags", FlagFileName, OnFlagLoaded));

            int defenseLevel = Team.Strength.Defense;
            int attackLevel = Team.Strength.Attack;
            int blockLevel = Team.Strength.Block;
            int serveLevel = Team.Strength.Serve;

            _defenseSkill.SetSkillLevel(defenseLevel);
            _attackSkill.SetSkillLevel(attackLevel);
            _blockSkill.SetSkillLevel(blockLevel);
            _serveSkill.SetSkillLevel(serveLevel);

            // Redraws each row with base stars followed by the training stars that the matching
            // gain property computes.
            _defenseSkill.SetTrainingSkillLevel(defenseLevel, TrainingSkillDefense);
            _attackSkill.SetTrainingSkillLevel(attackLevel, TrainingSkillAttack);
            _blockSkill.SetTrainingSkillLevel(blockLevel, TrainingSkillBlock);
            _serveSkill.SetTrainingSkillLevel(serveLevel, TrainingSkillServe);
        }

        private void OnFlagLoaded(SmartAsset<Sprite> flag)
        {
            // The holder is kept in a field marked [Dispose] so the asset lives as long as this
            // panel shows it.
            _spriteHolder = flag;
            _teamFlag.sprite = flag.Value;
        }

        public void SetReady(bool value)
        {
            if (_multiplayerReadyBackground != null)
            {
                // Ready shows a green tint and not ready a yellow one, both at alpha 100 of 255.
                // Nothing happens when no background is assigned.
                _multiplayerReadyBackground.color = value ? new Color32(0, 255, 0, 100) : new Color32(255, 235, 0, 100);
            }
        }
    }
}
