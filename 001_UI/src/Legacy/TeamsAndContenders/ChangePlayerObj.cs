/*
 * Represents one contender row in the substitution screen and animates the row when a swap
 * involves that contender. The tab-view Init subscribes to PlayerChangesScript.OnPlayerChanged and
 * sets the three change indicators without animation. The popup Init only marks the row, so a
 * click goes to OnPlayerToBtnClick instead of OnPlayerFromBtnClick. On a swap, the row builds a
 * tween flow that enlarges and fades its texts, rewrites them to the other contender once the name
 * fade ends, then restores them. At the same time the indicators fade in or out one after another.
 * Both flows are kept in fields, so a new animation, or disposal, stops the running one first.
 */
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using UI;
using UnityEngine;
using UnityEngine.UI;
using TeamsAndContenders.Single;
using Color = UnityEngine.Color;

namespace Legacy.TeamsAndContenders
{
    public class ChangePlayerObj : CoreBehaviour
    {
        #region INITIALIZE

        public PositionInMatch Position;
        
        private int _contenderId;
        [SerializeField] public Text _playerNameText;
        [SerializeField] public Text _playerPositionText;
        [SerializeField] public Image _reverseChangeIndicator;
        [SerializeField] public Image _automaticChangeIndicator;
        [SerializeField] public Image _waitingChangeIndicator;

        [SerializeField] public bool _fromExchangePopup;

        protected PlayerChangesScript Manager;

        [field: CoreInject]
        protected virtual GameTranslator GameTranslator { get; }
        
        protected GoTweenFlow PlayerAnimFlow;
        protected GoTweenFlow IndicatorFlow;

        /// <summary>
        /// Captured once in Start, so every exchange grows from and returns to the same size, even
        /// after an interrupted one left the text larger.
        /// </summary>
        private int _playerNameBaseFontSize;

        private void Start()
        {
            _playerNameBaseFontSize = _playerNameText.fontSize;
        }

        /// <summary>
        /// Used when creating our tab view (team stadium players)
        /// </summary>
        public virtual ContenderInfo Init(ContenderChangeDataInfo contenderChangeInfo, PlayerChangesScript changesScript)
        {
            Manager = changesScript;
            var team = changesScript.TeamInfoSave.Team;
            // Looked up by id in the saved team info; the swap handler looks players up through
            // Manager.Team instead.
            ContenderInfo contenderInfo = team.GetPlayerWithId(contenderChangeInfo.ContenderId);
            InitInternal(contenderInfo);
            // No animation on the first build; the indicators simply match the manager's current
            // state.
            SetIndicatorsVisible(false);
            Manager.OnPlayerChanged += OnPlayerChanged;
            return contenderInfo;
        }

        private void OnPlayerChanged(int fromStadiumPlayerId, int fromReservePlayerId, bool stadiumPlayerFirst)
        {
            // A row whose position is not on the field stands for a reserve, so it matches the
            // swap's reserve id; an on-field row matches the stadium id.
            bool fromStadium = !Position.IsMatchPositionOnFiled();
            if (fromStadium && fromReservePlayerId == _contenderId)
            {
                var contenderInfo = Manager.Team.TeamInfo.Team.GetPlayerWithId(fromStadiumPlayerId);
                // Reserve rows get the inverted order flag, so of the two rows in a swap, exactly
                // one starts at once and the other 0.3 s later.
                PrepareAnimateExchange(contenderInfo, !stadiumPlayerFirst);
                AnimateExchange();
                
            }
            else if (!fromStadium && fromStadiumPlayerId == _contenderId)
            {
                var contenderInfo = Manager.Team.TeamInfo.Team.GetPlayerWithId(fromReservePlayerId);
                PrepareAnimateExchange(contenderInfo, stadiumPlayerFirst);
                AnimateExchange();
            }
        }

        /// <summary>
        /// Used when creating our team substitutions from popup
        /// </summary>
        public void Init(ContenderInfo contenderInfo, PlayerChangesScript changesScript)
        {
            _fromExchangePopup = true;

            Manager = changesScript;
            InitInternal(contenderInfo);
        }

        private void InitInternal(ContenderInfo contenderInfo)
        {
            Initialize();
            // _contenderId changes here, so after a swap the row reacts to events for its new
            // contender. Until the fade completes, it still matches the old one.
            _contenderId = contenderInfo.Id;
            _playerNameText.text = contenderInfo.Name.ToUpper();
            _playerPositionText.text = GameTranslator.Translate(contenderInfo.GetPlayerPositionTag());
        }

        /// <summary>
        /// Used on stadium player button and replacements are on list
        /// </summary>
        public void OnPlayerBtnClick()
        {
            Publish(new ButtonClickEvent());

            if (Manager != null)
            {
                // Popup rows report through OnPlayerToBtnClick and tab rows through
                // OnPlayerFromBtnClick; a row that was never initialised does nothing.
                if (_fromExchangePopup)
                {
                    Manager.OnPlayerToBtnClick(_contenderId);
                }
                else
                {
                    Manager.OnPlayerFromBtnClick(_contenderId);
                }
            }
        }

        private void SetIndicatorsVisible(bool withAnim = true)
        {
            bool automaticVisible = Manager.CheckIfCanShowAutomaticChangesIndicatorOnPosition(Position);
            bool reverseVisible = Manager.CheckIfCanShowReverseChangesIndicatorOnPosition(Position);
            bool waitingVisible = Manager.CheckIfCanShowWaitingChangesIndicatorOnPosition(Position);
            
            if (withAnim == true)
            {
                // Any running indicator fade is destroyed before a new one is built.
                StopIndicatorAnim();

                GoTween automaticChangesFlow = PrepareAnimationIndicator(automaticVisible, _automaticChangeIndicator);
                GoTween reverseChangesFlow = PrepareAnimationIndicator(reverseVisible, _reverseChangeIndicator);
                GoTween waitingChangesFlow = PrepareAnimationIndicator(waitingVisible, _waitingChangeIndicator);
                
                IndicatorFlow = new GoTweenFlow();
                float delay = 0.0f;
                // The automatic indicator goes first. Each tween that exists pushes the next one
                // 0.3 s later, and a null tween adds no gap.
                if (automaticChangesFlow != null)
                {
                    IndicatorFlow.insert(delay, automaticChangesFlow);
                    delay += 0.3f;
                }

                // When reverse shows and waiting hides, waiting fades out before reverse fades in.
                // For example, with no automatic change, waiting starts at 0 s and reverse at 0.3
                // s. Every other case puts reverse first.
                if (reverseVisible == true && waitingVisible == false)
                {
                    if (waitingChangesFlow != null)
                    {
                        IndicatorFlow.insert(delay, waitingChangesFlow);
                        delay += 0.3f;
                    }

                    if (reverseChangesFlow != null)
                    {
                        IndicatorFlow.insert(delay, reverseChangesFlow);
                    }
                }
                else
                {
                    if (reverseChangesFlow != null)
                    {
                        IndicatorFlow.insert(delay, reverseChangesFlow);
                        delay += 0.3f;
                    }

                    if (waitingChangesFlow != null)
                    {
                        IndicatorFlow.insert(delay, waitingChangesFlow);
                    }
                }

                // Unscaled time keeps the fades running whatever Time.timeScale is.
                IndicatorFlow.useUnscaledTime(true);
                IndicatorFlow.setOnCompleteHandler(tween =>
                {
                    IndicatorFlow = null;
                });

                IndicatorFlow.play();
            }
            else
            {
                _automaticChangeIndicator.gameObject.SetActive(automaticVisible);
                _reverseChangeIndicator.gameObject.SetActive(reverseVisible);
                _waitingChangeIndicator.gameObject.SetActive(waitingVisible);
            }
        }
        
        private GoTween PrepareAnimationIndicator(bool visible, Image indicatorImage)
        {
            // No tween is made when the image's activeInHierarchy, which also counts inactive
            // parents, already matches the wanted state.
            if (indicatorImage.gameObject.activeInHierarchy == visible)
            {
                return null;
            }

            Color toColor = indicatorImage.color;
            toColor.a = visible == true ? 1 : 0;
            GoTween indicatorFlow = new GoTween(indicatorImage, 0.2f, new GoTweenConfig()
                .colorProp("color", toColor, false)
                .setEaseType(visible == true ? GoEaseType.SineIn : GoEaseType.SineOut));
            // Showing activates the image when the tween begins, so the fade-in is seen; hiding
            // deactivates it only after the fade-out completes.
            indicatorFlow.setOnBeginHandler(tween =>
            {
                if (visible == true)
                {
                    indicatorImage.gameObject.SetActive(true);
                }
            });
            indicatorFlow.setOnCompleteHandler(tween =>
            {
                if (visible == false)
                {
                    indicatorImage.gameObject.SetActive(false);
                }
            });
            return indicatorFlow;
        }



        #endregion //End of initialize.

        #region ANIM

        public virtual void PrepareAnimateExchange(ContenderInfo contenderInfo, bool fromContender)
        {
            StopPlayerAnim();

            // Normalize
            int fontSize = _playerNameBaseFontSize;
            // Alpha is forced to 1 for the restored colours and 0 for the faded ones, so a row
            // caught mid-fade still ends fully opaque.
            Color playerNameTextColor = _playerNameText.color;
            Color playerPositionTextColor = _playerPositionText.color;

            playerNameTextColor.a = 1.0f;
            playerPositionTextColor.a = 1.0f;

            Color playerNameTextTransparentColor = playerNameTextColor;
            Color playerPositionTextTransparentColor = playerPositionTextColor;

            playerNameTextTransparentColor.a = 0.0f;
            playerPositionTextTransparentColor.a = 0.0f;

            PlayerAnimFlow = new GoTweenFlow();

            GoTween playerNameTextShowFlow = new GoTween(_playerNameText, 0.3f, new GoTweenConfig()
                .intProp("fontSize", fontSize + 5, false)
                .setEaseType(GoEaseType.SineOut));

            GoTween playerNameTextColorShowFlow = new GoTween(_playerNameText, 0.3f, new GoTweenConfig()
                .colorProp("color", playerNameTextTransparentColor, false)
                .setEaseType(GoEaseType.SineOut));
            GoTween playerPositionTextColorShowFlow = new GoTween(_playerPositionText, 0.3f, new GoTweenConfig()
                .colorProp("color", playerPositionTextTransparentColor, false)
                .setEaseType(GoEaseType.SineOut));
            // When the name fade reaches transparency, both texts are rewritten to the incoming
            // contender while they are invisible.
            playerNameTextColorShowFlow.setOnCompleteHandler(tween => { InitInternal(contenderInfo); });

            GoTween playerNameTextHideFlow = new GoTween(_playerNameText, 0.3f, new GoTweenConfig()
                .intProp("fontSize", fontSize, false)
                .setEaseType(GoEaseType.SineIn));

            GoTween playerNameTextColorHideFlow = new GoTween(_playerNameText, 0.2f, new GoTweenConfig()
                .colorProp("color", playerNameTextColor, false)
                .setEaseType(GoEaseType.SineIn));


            GoTween playerPositionTextColorHideFlow = new GoTween(_playerPositionText, 0.2f, new GoTweenConfig()
                .colorProp("color", playerPositionTextColor, false)
                .setEaseType(GoEaseType.SineIn));

            // Phase one runs 0.3 s from the offset, and phase two starts 0.35 s after it. With an
            // offset of 0.3, the row grows and fades over 0.3–0.6 s, then returns over 0.65–0.95
            // s, with the colours done by 0.85 s.
            float offsetToDelay = fromContender == true ? 0.0f : 0.30f;

            PlayerAnimFlow.insert(offsetToDelay, playerNameTextShowFlow);
            PlayerAnimFlow.insert(offsetToDelay, playerNameTextColorShowFlow);
            PlayerAnimFlow.insert(offsetToDelay, playerPositionTextColorShowFlow);

            PlayerAnimFlow.insert(0.35f + offsetToDelay, playerNameTextHideFlow);
            PlayerAnimFlow.insert(0.35f + offsetToDelay, playerNameTextColorHideFlow);
            PlayerAnimFlow.insert(0.35f + offsetToDelay, playerPositionTextColorHideFlow);

            PlayerAnimFlow.useUnscaledTime(true);
        }

        /// <summary>
        /// Needs PrepareAnimateExchange first, because it plays the flow that method builds; the
        /// indicators are re-evaluated with animation at the same moment.
        /// </summary>
        private void AnimateExchange()
        {
            PlayerAnimFlow.setOnCompleteHandler(tween =>
            {
                PlayerAnimFlow = null;
            });

            SetIndicatorsVisible();
            PlayerAnimFlow.play();
        }

        #endregion //End of anim.

        #region STOP ANIMATION

        /// <summary>
        /// Stops both flows, so no tween keeps touching this row's texts and images after disposal.
        /// </summary>
        protected override void BeforeDispose()
        {
            base.BeforeDispose();

            StopPlayerAnim();
            StopIndicatorAnim();
        }

        private void StopPlayerAnim()
        {
            if (PlayerAnimFlow != null)
            {
                // Paused, then destroyed, and the field is cleared so later checks see no running
                // flow.
                PlayerAnimFlow.pause();
                PlayerAnimFlow.destroy();
                PlayerAnimFlow = null;
            }
        }

        private void StopIndicatorAnim()
        {
            if (IndicatorFlow != null)
            {
                IndicatorFlow.pause();
                IndicatorFlow.destroy();
                IndicatorFlow = null;
            }
        }

        #endregion //End of stop animations.
    }
}
