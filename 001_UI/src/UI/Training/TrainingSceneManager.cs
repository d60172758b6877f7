/*
 * Runs the pre-match training screen, where the player pays for a training that raises one of the
 * team's four skills by one star. On awake it shows the team name and flag, the price and the
 * current stars, with each skill split into base strength and trained bonus. A paid training
 * starts a coroutine that keeps highlighting a random star on a random skill. Stopping it awards a
 * point to the skill last highlighted, shows a popup and saves the game. Both buttons share one
 * click debounce, and the back button ends any training before leaving the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Achievements;
using Ads;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.Reflection;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using Sounds;
using UI.BeforeMatchSummary;
using UI.Controls;
using UI.Experience;
using UI.Popups;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Training
{
    public class TrainingSceneManager : CoreBehaviour
    {
       
        [SerializeField]
        private TrainingSkill _defenseSkill;
        [SerializeField]
        private TrainingSkill _attackSkill;
        [SerializeField]
        private TrainingSkill _blockSkill;
        [SerializeField]
        private TrainingSkill _serveSkill;
        [SerializeField]
        private Text _teamName;
        [SerializeField]
        private Text _trainingPrice;

        [SerializeField]
        private Image _teamFlag;

        [SerializeField]
        private GameObject _objectToHideWhileTraining;

        [SerializeField]
        private Button _stopTrainingFocusButton;

        [SerializeField]
        private FadeAnim _trainingButtonAnim;

        [SerializeField]
        private FadeAnim _stopTrainingButtonAnim;

        [CoreInject]
        private GameTranslator _gameTranslator;

        [CoreInject]
        private GameSaveManager _gameSaveManager;

        [CoreInject]
        private AdsManager _adsManager;

        [CoreInject]
        private AssetBundleManager _assetBundleManager;

        [CoreInject]
        private AchievementsManager _achievementsManager;

        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;

        [CoreInject]
        private StoreAssets _storeAssets;

        /// <summary>
        /// Skill and star of the most recent highlight; StopTraining reads them to decide which
        /// skill is raised.
        /// </summary>
        private SkillType _currentAnimSkill;
        private int _starPosition;
        private bool _trainingOngoing;
        /// <summary>
        /// Shared by both training buttons, so a start and a stop within 0.6 s of each other are
        /// ignored. It starts at 0, so clicks in the first 0.6 s of Time.time are ignored as well.
        /// </summary>
        private float _lastTrainingButtonClickTime;
        private float _trainingButtonClickDelay = 0.6f;
        private TrainingSkill[] _skills;

        /// <summary>
        /// Both properties read through the current game save on each access, so they always
        /// reflect the game loaded at that moment.
        /// </summary>
        private TeamInfo _playerTeam
        {
            get
            {
                return _playerTeamSaveInfo.Team;
            }
        }

        private GameSaveTeamInfo _playerTeamSaveInfo
        {
            get
            {
                return _gameSaveManager.CurrentGame.Value.PlayerTeamInfo;
            }
        }

        [Dispose]
        private SmartAsset<Sprite> _flagHolder;

        protected override void OnAwake()
        {
            base.OnAwake();
            StartCoroutine(LoadFlag());

            _trainingPrice.text = VirtualStoreAssets.GetVirtualPriceOnProduct("pre-match_training_id").ToString();

            // The array order has to match the SkillType numbering. The animation picks an index,
            // casts it to SkillType and highlights _skills at that index, while StopTraining
            // switches on the same value to choose which skill field to raise.
            _skills = new TrainingSkill[] { _defenseSkill, _attackSkill, _blockSkill, _serveSkill };

            FillSkillStarts();
        }

        private void Start()
        {
            Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("PRE_MATCH_TRAINING"),
                                                          true, false, null, OnBackButton));
        }

        private IEnumerator LoadFlag()
        {
            // English shows the English name and every other language shows the Polish name, the
            // reverse default of the timetable match rows.
            _teamName.text = LanguagesManager.CurrentLanguage == GameLanguage.ENG ?
                                                                _playerTeam.EnglishName :
                                                                _playerTeam.PolishName;

            yield return _assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags",  _playerTeam.FlagFileName,
                     (SmartAsset<Sprite> s) =>
                     {
                         _flagHolder = s;
                         _teamFlag.sprite = _flagHolder.Value;
                     });
        }

        /// <summary>
        /// Bonus is saved strength minus base strength, floored at zero. For example, base 3 and
        /// saved 5 give 3 base stars plus 2 trained; a saved value below base gives 0 trained.
        /// </summary>
        private void FillSkillStarts()
        {
            int defenseBase = _playerTeam.Strength.Defense;
            int defenseTraning = math.max(_playerTeamSaveInfo.TeamStrength.Defense - defenseBase, 0);
            int attackBase = _playerTeam.Strength.Attack;
            int attackTraning = math.max(_playerTeamSaveInfo.TeamStrength.Attack - attackBase, 0);
            int blockBase = _playerTeam.Strength.Block;
            int blockTranings = math.max(_playerTeamSaveInfo.TeamStrength.Block - blockBase, 0);
            int serveBase = _playerTeam.Strength.Serve;
            int serveTraning = math.max(_playerTeamSaveInfo.TeamStrength.Serve - serveBase, 0);

            _defenseSkill.SetTrainingSkillLevel(defenseBase, defenseTraning);
            _attackSkill.SetTrainingSkillLevel(attackBase, attackTraning);
            _blockSkill.SetTrainingSkillLevel(blockBase, blockTranings);
            _serveSkill.SetTrainingSkillLevel(serveBase, serveTraning);

            CheckIfTrainingIsAvailable();
        }

        /// <summary>
        /// Training is unavailable only when all four saved skills are at 6, the same cap the
        /// increments in StopTraining check. Every call in that state reports a completed-training
        /// achievement, and the method runs both from FillSkillStarts and on each training click.
        /// </summary>
        public bool CheckIfTrainingIsAvailable()
        {
            bool defenseCompleted = _playerTeamSaveInfo.TeamStrength.Defense == 6;
            bool attackCompleted = _playerTeamSaveInfo.TeamStrength.Attack == 6;
            bool serveCompleted = _playerTeamSaveInfo.TeamStrength.Serve == 6;
            bool blockCompleted = _playerTeamSaveInfo.TeamStrength.Block == 6;
            bool ret = !(defenseCompleted && attackCompleted && serveCompleted && blockCompleted);

            if (!ret)
            {
                var achievementInfo = AchievementInfo.CreateTraining(_gameSaveManager.CurrentCompetition.Value.CompetitionType,
                                                                     true, _playerTeam.GenderType);
                _achievementsManager.OnAchievementEvent(achievementInfo);
            }

            return ret;
        }

        /// <summary>
        /// Hides the regular controls, swaps the start button for the stop button, reports a
        /// started-training achievement and enables the stop focus button before the star animation
        /// begins.
        /// </summary>
        private void StartTraining()
        {
            _objectToHideWhileTraining.SetActive(false);
            _trainingButtonAnim.Hide(0.3f);
            _stopTrainingButtonAnim.Show(0.3f);

            var achievementInfo = AchievementInfo.CreateTraining(_gameSaveManager.CurrentGameSaveInfo.CompetitionType, false,
                                                                 _playerTeam.GenderType);
            _achievementsManager.OnAchievementEvent(achievementInfo);
            _stopTrainingFocusButton.gameObject.SetActive(true);

            StartStarsAnimation();
        }

        private void StartStarsAnimation()
        {
            _trainingOngoing = true;
            StartCoroutine(StartStarAnimationInternal());
        }

        /// <summary>
        /// Each pass resets the previously highlighted skill, highlights a random level on a
        /// randomly chosen skill and waits 0.2 to 0.7 seconds. lastAnimatedSkill starts at 0, so
        /// the first pass resets the defense skill. If training stops during the wait, the loop
        /// exits before updating lastAnimatedSkill, leaving the last highlight on screen for
        /// StopTraining to zoom.
        /// </summary>
        private IEnumerator StartStarAnimationInternal()
        {
            int lastAnimatedSkill = 0;

            while (_trainingOngoing)
            {
                _currentAnimSkill = (SkillType)CollectionsExtension.Random.Range(0, _skills.Length);

                _skills[lastAnimatedSkill].ResetSkill();
                _starPosition = _skills[(int)_currentAnimSkill].HighlightRandomLevel();                

                yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.7f));

                if (!_trainingOngoing)
                {
                    yield break;
                }

                lastAnimatedSkill = (int)_currentAnimSkill;
            }
        }

        /// <summary>
        /// Stopping only clears _trainingOngoing, and the coroutine notices after its current wait.
        /// The raised skill comes from _currentAnimSkill and _starPosition as they stand at this
        /// call, and the point is added inside the zoom callback, not right away.
        /// </summary>
        private void StopTraining()
        {
            _objectToHideWhileTraining.gameObject.SetActive(true);
            _trainingButtonAnim.Show(0.3f);
            _stopTrainingButtonAnim.Hide(0.3f);
            _stopTrainingFocusButton.gameObject.SetActive(false);
            StopStarsAnimation();

            switch (_currentAnimSkill)
            {
                case SkillType.Defense:
                     _defenseSkill.ZoomStarOnPosition(_starPosition, x =>
                                                    {
                                                        // A skill already at 6 is not raised and the
                                                        // max-skill popup appears instead. In both cases the
                                                        // stars are redrawn and the game is saved; the other
                                                        // three cases follow the same pattern.
                                                        if (_playerTeamSaveInfo.TeamStrength.Defense < 6)
                                                        {
                                                            _playerTeamSaveInfo.TeamStrength.Defense += 1;
                                                            Publish(new ShowPopupEvent(PopupOptions.Positive, "IMPROVE_DEFENSE_SKILL_TITLE",
                                                                                       "IMPROVE_DEFENSE_SKILL_MSG"));
                                                        }
                                                        else
                                                        {
                                                            ShowFullSkillPopup();
                                                        }

										                RefreshSkillsAndSave();
									                });
                    break;
                case SkillType.Attack:
                    _attackSkill.ZoomStarOnPosition(_starPosition, x =>
                                                    {
                                                        if (_playerTeamSaveInfo.TeamStrength.Attack < 6)
                                                        {
                                                            _playerTeamSaveInfo.TeamStrength.Attack += 1;
                                                            Publish(new ShowPopupEvent(PopupOptions.Positive, "IMPROVE_ATTACK_SKILL_TITLE",
                                                                                       "IMPROVE_ATTACK_SKILL_MSG"));
                                                        }
                                                        else
                                                        {
                                                            ShowFullSkillPopup();
                                                        }

										                RefreshSkillsAndSave();
									                });
                    break;
                case SkillType.Block:
                    _blockSkill.ZoomStarOnPosition(_starPosition, x =>
                                                    {
                                                        if (_playerTeamSaveInfo.TeamStrength.Block < 6)
                                                        {
                                                            _playerTeamSaveInfo.TeamStrength.Block += 1;
                                                            Publish(new ShowPopupEvent(PopupOptions.Positive, "IMPROVE_BLOCK_SKILL_TITLE",
                                                                                       "IMPROVE_BLOCK_SKILL_MSG"));
                                                        }
                                                        else
                                                        {
                                                            ShowFullSkillPopup();
                                                        }

										                RefreshSkillsAndSave();
									                });
                    break;
                case SkillType.Serve:
                    _serveSkill.ZoomStarOnPosition(_starPosition, x =>
                                                    {
                                                        if (_playerTeamSaveInfo.TeamStrength.Serve < 6)
                                                        {
                                                            _playerTeamSaveInfo.TeamStrength.Serve += 1;
                                                            Publish(new ShowPopupEvent(PopupOptions.Positive, "IMPROVE_SERVE_SKILL_TITLE",
                                                                                       "IMPROVE_SERVE_SKILL_MSG"));
                                                        }
                                                        else
                                                        {
                                                            ShowFullSkillPopup();
                                                        }

										                RefreshSkillsAndSave();
									                });
                    break;
            }
        }

        private void ShowFullSkillPopup()
        {
            Publish(new ShowPopupEvent(PopupOptions.Positive, null,
                                                    "SKILL_MAX_MSG", null));
        }

        private void StopStarsAnimation()
        {
            _trainingOngoing = false;
        }

        /// <summary>
        /// Calls within _trainingButtonClickDelay of the last accepted click on either button
        /// return with no effect.
        /// </summary>
        public void OnStopTrainingButtonClick()
        {
            var currentTime = Time.time;
            if ((currentTime - _lastTrainingButtonClickTime) < _trainingButtonClickDelay)
            {
                return;
            }

            _lastTrainingButtonClickTime = currentTime;

            Publish(new ButtonClickEvent(true));
            StopTraining();
        }

        public void OnTrainingButtonClick()
        {
            var currentTime = Time.time;
            if ((currentTime - _lastTrainingButtonClickTime) < _trainingButtonClickDelay)
            {
                return;
            }

            _lastTrainingButtonClickTime = currentTime;

            Publish(new ButtonClickEvent(true));

            // Cases are checked in this order. With both allowed, the product is consumed and the
            // experience view refreshed before training starts. If training is complete, the
            // completed popup wins even when the purchase is also refused. Only a refused purchase
            // while training is still available opens the experience popup.
            bool isTrainingAvailable = CheckIfTrainingIsAvailable();
            bool canPurchase = _virtualStoreAssets.CheckIfPurchaseIsAllowed("pre-match_training_id");

            if (canPurchase && isTrainingAvailable)
            {
                _storeAssets.ConsumeProduct("pre-match_training_id");
                Publish(new RefreshExperienceViewEvent());
                StartTraining();
            }
            else if (!isTrainingAvailable)
            {
                Publish(new ShowPopupEvent(PopupOptions.Positive, null, "TRAINING_COMPLETED_MSG"));
            }
            else if (!canPurchase)
            {
                ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.Training, false);
            }
        }

        private void OnBackButton()
        {
            // Ignored while an ad is showing. A running training is stopped first, which starts
            // the same skill award as the stop button, before the back scene change is published.
            if (_adsManager.IsShowing)
            {
                return;
            }

            Publish(new ButtonClickEvent(true));

            if (_trainingOngoing)
            {
                StopTraining();
            }

            Publish(new SceneChangeEvent(SceneName.Back));
        }

        /// <summary>
        /// Redraws the stars from the updated save, which also re-runs the availability check, then
        /// saves the current game.
        /// </summary>
        private void RefreshSkillsAndSave()
        {
            FillSkillStarts();
            _gameSaveManager.CurrentGame.Save();
        }
    }
}
