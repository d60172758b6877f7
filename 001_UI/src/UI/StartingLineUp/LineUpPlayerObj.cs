/*
 * A line-up entry showing a contender's upper-cased name and translated position, used both as a
 * scene slot and as a popup button. The team overload of Init serves slots: it finds the contender
 * by Position and subscribes to ContenderExchange. The contender overload serves popup buttons: it
 * sets _fromExchangePopup and does not subscribe. A click reports the contender to the manager as
 * either the "from" or the "to" side of a swap. On an exchange, a slot holding either contender
 * switches to the other one and plays a tween flow that redraws the text while it is invisible.
 */
using Core;
using System;
using TeamsAndContenders.Single;
using UnityEngine;
using UnityEngine.UI;

namespace UI.StartingLineUp
{
    public class LineUpPlayerObj : CoreBehaviour
    {
        [SerializeField] private Text _playerNameText;
        [SerializeField] private Text _playerPositionText;
        [SerializeField] protected ContenderStartingPosition Position;

        /// <summary>
        /// True only after the contender overload of Init; it decides which manager method a click
        /// calls.
        /// </summary>
        private bool _fromExchangePopup;
        protected LineUpExchangeManager ExchangeManager;
        protected Saveable.GameSaveContenderInfo ContenderInfo;
        protected GoTweenFlow AnimationFlow;

        private int _contenderNameBaseFontSize;
        private int _contenderPositionBaseFontSize;

        /// <summary>
        /// The base font sizes captured here are the reference that the grow-and-shrink tween
        /// returns to, so repeated exchanges do not keep enlarging the text.
        /// </summary>
        private void Start()
        {
            _contenderNameBaseFontSize = _playerNameText.fontSize;
            _contenderPositionBaseFontSize = _playerPositionText.fontSize;
        }

        public virtual void Init(Saveable.GameSaveTeamInfo team, LineUpExchangeManager exchangeManager, GameTranslator gameTranslator)
        {
            // Slots configured with a none position stay blank and never subscribe to exchanges.
            if (Position.IsNone())
                return;

            ContenderInfo = team.FindPlayerWithStartingPositionInList(Position);
            ExchangeManager = exchangeManager;
            InitInternal(ContenderInfo, gameTranslator);
            ExchangeManager.ContenderExchange += OnContenderExchange;
        }

        protected void InitInternal(Saveable.GameSaveContenderInfo contender, GameTranslator gameTranslator)
        {
            _playerNameText.text = contender.Info.Name.ToUpper();
            _playerPositionText.text = gameTranslator.Translate(contender.Info.GetPlayerPositionTag());
        }

        public void Init(Saveable.GameSaveContenderInfo contender, LineUpExchangeManager exchangeManager, GameTranslator gameTranslator)
        {
            _fromExchangePopup = true;
            ExchangeManager = exchangeManager;
            ContenderInfo = contender;
            // Popup buttons take the contender's current starting position as their own Position.
            Position = contender.StartingPosition;
            InitInternal(contender, gameTranslator);
        }

        protected void OnContenderExchange(Saveable.GameSaveContenderInfo fromContender, Saveable.GameSaveContenderInfo toContender, GameTranslator gameTranslator)
        {
            // Example: when X is exchanged with Y, the slot holding X switches to Y and animates
            // immediately, while the slot holding Y switches to X with a 0.3s delay. All other
            // slots ignore the event.
            if (ContenderInfo.Id == fromContender.Id)
            {
                ContenderInfo = toContender;
                PrepareAnimateExchange(true, gameTranslator);
                AnimateExchange();
            }
            else if (ContenderInfo.Id == toContender.Id)
            {
                ContenderInfo = fromContender;
                PrepareAnimateExchange(false, gameTranslator);
                AnimateExchange();
            }
        }

        public void OnPlayerBtnClick()
        {
            this.Publish(new Sounds.ButtonClickEvent(true));
            if (_fromExchangePopup)
                ExchangeManager.OnContenderToButtonClick(ContenderInfo);
            else
                ExchangeManager.OnContenderFromButtonClick(ContenderInfo);
        }

        public virtual void PrepareAnimateExchange(bool fromContender, GameTranslator gameTranslator)
        {
            // Any running flow is stopped and destroyed, so a new exchange does not compete with
            // leftover tweens on the same Text.
            AnimationFlow?.pause();
            AnimationFlow?.destroy();
            AnimationFlow = null;

            int nameBaseFontSize = _contenderNameBaseFontSize;

            Color nameColorBase = _playerNameText.color;
            Color positionColorBase = _playerPositionText.color;

            // Alpha is forced to 1 so the fade-in target is fully opaque even if the colour was
            // read mid-fade.
            nameColorBase.a = 1;
            positionColorBase.a = 1;

            Color nameColor = nameColorBase;
            Color positionColor = positionColorBase;

            nameColor.a = 0;
            positionColor.a = 0;

            AnimationFlow = new GoTweenFlow();

            // First phase: the name grows 5 points while name and position fade to transparent
            // over 0.3s. anim2's completion redraws the text for the new contender while it is
            // invisible. The second phase restores the size and fades the colours back in.
            GoTween anim1 = new GoTween(_playerNameText, 0.3f, new GoTweenConfig()
                .intProp("fontSize", nameBaseFontSize + 5)
                .setEaseType(GoEaseType.SineOut));

            GoTween anim2 = new GoTween(_playerNameText, 0.3f, new GoTweenConfig()
                .colorProp("color", nameColor)
                .setEaseType(GoEaseType.SineOut));

            GoTween anim3 = new GoTween(_playerPositionText, 0.3f, new GoTweenConfig()
                .colorProp("color", positionColor)
                .setEaseType(GoEaseType.SineOut));

            anim2.setOnCompleteHandler(_ => 
            {
                InitInternal(ContenderInfo, gameTranslator);
            });

            GoTween anim4 = new GoTween(_playerNameText, 0.3f, new GoTweenConfig()
                .intProp("fontSize", nameBaseFontSize)
                .setEaseType(GoEaseType.SineIn));

            GoTween anim5 = new GoTween(_playerNameText, 0.2f, new GoTweenConfig()
                .colorProp("color", nameColorBase)
                .setEaseType(GoEaseType.SineIn));

            GoTween anim6 = new GoTween(_playerPositionText, 0.2f, new GoTweenConfig()
                .colorProp("color", positionColorBase)
                .setEaseType(GoEaseType.SineIn));

            // Example: the from slot fades out from 0 to 0.3 and back in from 0.35, ending by
            // 0.65. The to slot fades out from 0.3 to 0.6; its colour returns by 0.85 and its size
            // by 0.95.
            float start = fromContender ? 0 : 0.3f;

            AnimationFlow.insert(start, anim1);
            AnimationFlow.insert(start, anim2);
            AnimationFlow.insert(start, anim3);

            AnimationFlow.insert(0.35f + start, anim4);
            AnimationFlow.insert(0.35f + start, anim5);
            AnimationFlow.insert(0.35f + start, anim6);
        }

        private void AnimateExchange()
        {
            // Clearing the field on completion lets the next exchange or disposal find no active
            // flow.
            AnimationFlow.setOnCompleteHandler(_ =>
            {
                AnimationFlow = null;
            });

            AnimationFlow.play();
        }

        /// <summary>
        /// The flow is stopped and destroyed so no tween keeps running after this object is
        /// disposed.
        /// </summary>
        protected override void BeforeDispose()
        {
            AnimationFlow?.pause();
            AnimationFlow?.destroy();
            AnimationFlow = null;
        }
    }
}
