/*
 * Runs the single-player coach-time screen, where paying the "trainer_time_id" product for a talk
 * spends 6 of 30 seconds and raises or lowers the motivation of random on-field players. Show
 * resets the timer, deals the four talk slots, binds one CoachTimePlayer widget per playing
 * contender and loads the team flag and name. A slot click goes back through
 * OnTrainerTimeSlotBtnClick, which charges, animates the timer, applies a random effect and deals
 * the slots again. Hide clears the waiting flags shared with GameRulesCoachTimeController and
 * publishes each widget's motivation in a TeamTrainerTimeFinishedEvent.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Coach;
using Core.Collections;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Ads;
using Match.InGameEvents;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using Sounds;
using Legacy.TeamsAndContenders;
using TeamsAndContenders.Single;
using UnityEngine;
using UI;
using UI.Popups;
using UI.Controls;
using UI.Experience;
using Localization;

namespace Legacy.GameScene
{
    public class CoachTimeManager : Core.CoreBehaviour
    {
        /// <summary>
        /// Starting and maximum talk time in seconds; each talk takes TALK_DURATION, so 30, 24, 18,
        /// 12, 6, 0 gives five talks before the empty-time popup.
        /// </summary>
        private const int TOTAL_TRAINER_TIME_VALUE = 30;
        private const int TALK_DURATION = 6;

        #region editor fields

        [SerializeField]
        private UnityEngine.UI.Image _contenderTeamFlag;

        [SerializeField]
        private UnityEngine.UI.Text _contenderTeamName;

        [SerializeField]
        private GameObject _viewContent;

        [SerializeField]
        private UnityEngine.UI.Text _leftTrainerTime;

        [SerializeField]
        private UnityEngine.UI.Text _trainerTalkPrice;

        [SerializeField]
        private GameObject _slotsOverlay;

        [SerializeField]
        private CoachTimeUISlot[] _slots;

        [SerializeField]
        private CoachTimePlayer[] _players;

        [SerializeField]
        private Sprite[] _slotsIcon;

        #endregion

        /// <summary>
        /// Setter also redraws the "n / 30s" label; AnimateLeftTrainerTime's tween sets this
        /// property by its name string, so the property must keep this name.
        /// </summary>
        public int LeftTrainerTimeValue
        {
            get { return _currentTrainerTimeValue; }
            set
            {
                _currentTrainerTimeValue = value;
                _leftTrainerTime.supportRichText = true;
                _leftTrainerTime.text = _currentTrainerTimeValue + " <color=#55C7F0>/</color> "+ TOTAL_TRAINER_TIME_VALUE + "s";
            }
        }

        public TeamScript Team
        {
            get
            {
                // Picks the side whose team id equals the saved player team id, so this resolves
                // to TeamUp or TeamDown depending on which side the player controls.
                return this._gameRules.SavedGame.Value.PlayerTeamId == this._gameRules.TeamUp.TeamInfo.Team.Id
                    ? this._gameRules.TeamUp
                    : this._gameRules.TeamDown;
            }
        }

        public GameSaveTeamInfo TeamInfoSave
        {
            get { return Team.TeamInfo; }
        }

        [Core.Attributes.CoreInject]
        private Rules.GameRules _gameRules;
        [Core.Attributes.CoreInject]
        private Coach.GameRulesCoachTimeController _trainerTimeController;
        [Core.Attributes.CoreInject]
        private Resources.ResourcesManagement.AssetBundleManager _assetBundleManager;
        [Core.Attributes.CoreInject]
        private Saveable.VirtualStoreAssets _virtualStoreAssets;
        [Core.Attributes.CoreInject]
        private Saveable.StoreAssets _storeAssets;
        [Core.Attributes.CoreInject]
        private Ads.AdsManager _adsManager;
        [Core.Attributes.CoreInject] private UI.GameTranslator _gameTranslator;

        /// <summary>
        /// Slot and effect definitions parsed once in OnAwake from the XML/CoachTime text resource.
        /// </summary>
        private CoachTimeRoot _trainerTimeData;
        
        /// <summary>
        /// The four slot ids; each is also an index into _slotsIcon after subtracting one.
        /// </summary>
        private int[] _slotsIds = new int[] { 1, 2, 3, 4 }; 

        private int _currentTrainerTimeValue = TOTAL_TRAINER_TIME_VALUE;

        [Core.Reflection.Dispose]
        private Resources.SmartAsset<Sprite> _flagHolder;
        
        /// <summary>
        /// Last clicked talk as "slotId-messageId", for example "3-7"; cleared on Show and set just
        /// before slots are dealt again.
        /// </summary>
        private string _lastTrainerDialog;

        protected override void OnAwake()
        {
            base.OnAwake();

            // Parses the bundled XML into CoachTimeRoot through GameSaver.SaveRecord; everything
            // in ReloadTalkSlots and ApplyTalkEffect reads from this data.
            TextAsset xml = (TextAsset)UnityEngine.Resources.Load("XML/CoachTime",typeof(TextAsset));
            GameSaver.SaveRecord<CoachTimeRoot> saveRecord = new GameSaver.SaveRecord<CoachTimeRoot>(xml);
            this._trainerTimeData = saveRecord.Value;
            
            this._trainerTalkPrice.text = VirtualStoreAssets.GetVirtualPriceOnProduct("trainer_time_id").ToString();

            // Forces a canvas layout pass so the price text set above is laid out immediately.
            Canvas.ForceUpdateCanvases();
        }

        public void Hide()
        {
            _viewContent.SetActive(false);
            // These flags are read by CoachTimePauseOptionController.IsWaiting, so clearing both
            // makes its waiting overlay hide on its next refresh.
            _trainerTimeController.CoachTimeInfo.IsWaitingTeamUp = false;
            _trainerTimeController.CoachTimeInfo.IsWaitingTeamDown = false;
            
            Publish(new TeamTrainerTimeFinishedEvent(PrepareMotivationInfoArray()));
        }

        public class ShowEvent : Core.InternalCommunication.CoreGameEvent {}
        
        public bool IsVisible => _viewContent.activeInHierarchy;

        [CoreRegisterEventHandler(typeof(ShowEvent))]
        private void OnShowEvent(object sender, System.EventArgs arg)
        {
            Show();
        }
        
        [CoreRegisterEventHandler(typeof(UI.HardwareBackButtonEvent))]
        private void OnHardwareBackButtonEvent(object sender, System.EventArgs arg)
        {
            // The back button is handled only while the screen is shown, so other screens' back
            // presses are left alone.
            if (!this.IsVisible) return;
            this.Publish(new ButtonClickEvent());
            this.Hide();
        }

        public void Show()
        {
            // Resets to a full 30 seconds on every open; the timer does not carry over between
            // openings.
            LeftTrainerTimeValue = TOTAL_TRAINER_TIME_VALUE;
            _lastTrainerDialog = "";
            
            ReloadTalkSlots();
            InitPlayers();
            InitTeam();
            
            // In multiplayer the slots, players and flag are still prepared, but the view, top bar
            // and experience refresh are skipped.
            if (_gameRules.IsMultiplayer)
            {
                return;
            }
            
            _viewContent.SetActive(true);
            Publish(
                new TopBarViewModel.ReloadTopBarEvent(translatedTitle: _gameTranslator.Translate("COACH_TIME_BAR_TITLE"),
                    helpButtonVisible: true,
                    backButtonAction: OnBackBtnClick));
            Publish(new RefreshExperienceViewEvent());
        }

        private void ReloadTalkSlots()
        {
            try
            {
                // Shuffling the four ids gives slot x the id shuffled[x], so the four widgets show
                // the four talk types in a new order each time.
                List<int> shuffled = _slotsIds.ToList().Shuffle();

                int lastSlotId = -1;
                int lastMessageId = -1;

                // Splits the stored "slot-message" text, so "3-7" yields slot 3 and message 7;
                // with nothing stored both stay -1 and match no slot.
                if (!string.IsNullOrEmpty(_lastTrainerDialog))
                {
                    lastSlotId = Int32.Parse(_lastTrainerDialog.Split('-')[0]);
                    lastMessageId = Int32.Parse(_lastTrainerDialog.Split('-')[1]); 
                }
                
                float delayStep = 0;
                
                // Indexes shuffled and assumes no more UI slots than the four ids.
                for (int x = 0; x < _slots.Count(); x++)
                {
                    int id = shuffled[x];
                    CoachTimeUISlot slot = _slots[x];
                    Sprite icon = _slotsIcon[id - 1];

                    CoachTimeSlot slotData = _trainerTimeData.GetSlotDataById(id);
                    // Only the slot whose id was clicked last passes that message id to the slot
                    // data's picker; the others pick with no argument.
                    if (lastSlotId == id)
                    {
                        slot.SetData(id, slotData.GetRandomTrainerMessage(lastMessageId), icon, delayStep);    
                    }
                    else
                    {
                        slot.SetData(id, slotData.GetRandomTrainerMessage(), icon, delayStep);    
                    }
                   
                    // Staggers slot fade-ins at 0, 0.3, 0.6 and 0.9 seconds.
                    delayStep += 0.3f;
                    
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed; slots filled before the failure keep their
                // new data.
                CoreLogger.Log(this, "Exception occur during ReloadTalkSlots. " + e, LogLevel.Error);
            }
        }

        private void InitPlayers()
        {
            ContenderScript[] playingContenders = Team.CurrentlyPlayingPlayers;
            var currentPositionSet = Team.Positions.CurrentPositionSet;

            foreach (ContenderScript contender in playingContenders)
            {
                // Maps each playing contender to its team index, then to its on-field position,
                // then to the widget placed at that position; contenders with no matching widget
                // are skipped.
                int index = Team.FindIndexOfPlayer(Team.GetContenderById(contender.ContenderInfo.Id));
                PositionInMatch currentPosition = currentPositionSet.GetPositionInMatchForPlayingPlayerIndex(index);
                var slot = _players.FirstOrDefault(x => x.Position == currentPosition);
                
                if (slot != null)
                {
                    slot.Init(contender.ContenderInfo.Id, this);
                }
            }
        }

        private void InitTeam()
        {
            TeamInfo team = Team.TeamInfo.Team;

            // The flag arrives asynchronously; the previous SmartAsset is disposed before the new
            // one replaces it so only one flag is held.
            StartCoroutine(
                _assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags", team.FlagFileName,
                    (flag) =>
                    {
                        _flagHolder?.Dispose();
                        _flagHolder = flag;
                        _contenderTeamFlag.sprite = flag.Value;
                    }));

            // English name when the language is ENG, Polish name for any other language.
            _contenderTeamName.text = (LanguagesManager.CurrentLanguage == GameLanguage.ENG) ? team.EnglishName.ToUpper() : team.PolishName.ToUpper();
        }
        
        private void AnimateLeftTrainerTime(int newTimeValue)
        {
            // Skips equal values and negatives, so with 4 seconds left a 6-second talk would not
            // animate.
            if(_currentTrainerTimeValue == newTimeValue || newTimeValue < 0) return;
            // Tweens the label over 1 second, so _currentTrainerTimeValue passes through
            // intermediate values before reaching the target.
            var tweenLoadPercentValue = new GoTween(this, 1f, new GoTweenConfig().intProp("LeftTrainerTimeValue", newTimeValue).setEaseType(GoEaseType.SineIn));
            var flow = new GoTweenFlow().insert(0f, tweenLoadPercentValue);
            flow.play();
        }

        private void ApplyTalkEffect()
        {
            CoachTimeEffect effect = _trainerTimeData.GetRandomTrainerTimeEffect();
            
            int numberOfPlayersToMotivation = effect.GetNumberOfPlayersToMotivation();
            // Distinct random widgets; GetRange throws if the effect asks for more players than
            // _players holds.
            List<CoachTimePlayer> playersToMotivations = GetRandomPlayers(numberOfPlayersToMotivation);

            int x = 0;
            float delay = 0;
            
            // Shuffling the motivations changes which chosen player receives which change.
            effect.Motivations.Shuffle();
            
            // Consumes the chosen players in order: motivations [+20 x2, -10 x1] give players 0
            // and 1 +20 at 0 and 0.2 s and player 2 -10 at 0.4 s; the PlayersQuantity total must
            // not exceed the list length, since x indexes it.
            foreach (CoachTimeMotivation motivation in effect.Motivations)
            {
                for (int i = 0; i < motivation.PlayersQuantity; i++)
                {
                    CoachTimePlayer player = playersToMotivations[x];
                    player.AnimateMotivation(motivation.MotivationPercent, delay);
                    player.AnimateEmoticon(motivation.MotivationPercent, delay);
                    x++;
                    delay += 0.2f;
                }
            }
        }

        private List<CoachTimePlayer> GetRandomPlayers(int numberOfPlayers)
        {
            return _players.ToList().Shuffle().GetRange(0, numberOfPlayers);
        }

        IEnumerator UnlockSlotDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            _slotsOverlay.SetActive(false);
        }

        /// <summary>
        /// One entry per widget, including widgets not bound by InitPlayers, carrying their current
        /// clamped slider value.
        /// </summary>
        private List<PlayerCoachTimeInfo> PrepareMotivationInfoArray()
        {
            return _players.ToList()
                .Select(c => new PlayerCoachTimeInfo
                {
                    Percent = c.MotivationPercent,
                    ContenderId = c.ContenderId
                })
                .ToList();
        }

        #region ui events

        public void OnBackBtnClick()
        {
            this.Hide();
        }

        public void OnTutorialBtnClick()
        {
            Publish(new UI.EveryDayPoints.InstructionViewModel.ShowInstructionPanelEvent(UI.EveryDayPoints.InstructionType.CoachTime));
        }

        public void OnTrainerTimeSlotBtnClick(int slotId, int messageId)
        {
            this.Publish(new ButtonClickEvent());
            
            // Zero time left shows the end-of-time popup instead of charging.
            if (_currentTrainerTimeValue != 0)
            {
                int virtualPrice = VirtualStoreAssets.GetVirtualPriceOnProduct("trainer_time_id");
                if (_virtualStoreAssets.CheckIfPurchaseIsAllowed(virtualPrice))
                {
                    // Stored before ReloadTalkSlots so the redeal knows which slot and message
                    // were just used.
                    _lastTrainerDialog = slotId + "-" + messageId;
                    _slotsOverlay.SetActive(true);
                    _storeAssets.ConsumeProduct("trainer_time_id");
                    Publish(new ExperienceGainedEvent());

                    AnimateLeftTrainerTime(_currentTrainerTimeValue - TALK_DURATION);
                    ApplyTalkEffect();
                    ReloadTalkSlots();

                    // The slot overlay stays on for 2.5 seconds, longer than the 1-second timer
                    // tween and the 0.9-second slot stagger.
                    StartCoroutine(UnlockSlotDelay(2.5f));
                }
                else
                {
                    // When the price cannot be paid, the experience popup is shown and nothing is
                    // charged or animated.
                    ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.AfterMatch,false);
                }
            }
            else
            {
                this.Publish(new ShowPopupEvent(PopupOptions.Positive,
                    String.Empty, "COACH_TIME_END_TIME_DIALOG_TITLE", null));
            }
        }
        #endregion

    }
}
