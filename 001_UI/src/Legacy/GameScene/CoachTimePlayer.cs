/*
 * Shows one on-field player on the coach-time screen: name, translated position, kit colours, a
 * motivation slider and a floating emoticon. CoachTimeManager binds it with Init, which resets
 * motivation to 0 and animates it up to the level derived from the player's current boost. Talk
 * effects then call AnimateMotivation and AnimateEmoticon with a delay and a signed change, and
 * the manager reads MotivationPercent back when the screen closes.
 */
using System;
using System.Collections;
using System.Linq;
using UI;
using Core.Collections;
using Core.Attributes;
using Coach;
using Rules;
using Saveable;
using Legacy.TeamsAndContenders;
using UnityEngine;
using UnityEngine.UI;
using UI.Experience;
using TeamsAndContenders.Single;
using Development.Logging;


namespace Legacy.GameScene
{
    public class CoachTimePlayer : Core.CoreBehaviour
    {
        /// <summary>
        /// Set by Init and read by CoachTimeManager when building the finished-event list.
        /// </summary>
        [SerializeField]
        public int ContenderId;
        
        [SerializeField]
        private Text _contenderNameText;

        [SerializeField]
        private Text _contenderPositionText;

        [SerializeField]
        private Slider _motivationSlider;

        /// <summary>
        /// Matched against the on-field position in CoachTimeManager.InitPlayers to decide which
        /// contender this widget shows.
        /// </summary>
        public PositionInMatch Position;

        [SerializeField]
        private Image _emoticon;

        [SerializeField]
        private Sprite _goodIcon;

        [SerializeField]
        private Sprite _neutralIcon;

        [SerializeField]
        private Sprite _badIcon;

        /// <summary>
        /// Emoticons float to a random x within plus or minus this value and a fixed y of
        /// _emoticonMaxCornerYPos.
        /// </summary>
        [SerializeField]
        private float _emoticonMaxCornerXPos = 80f;

        [SerializeField]
        private float _emoticonMaxCornerYPos = 100f;
        
        [SerializeField]
        private UnityEngine.UI.Image _contenderArms;
    
        [SerializeField]
        private UnityEngine.UI.Image _contenderPants;
    
        [SerializeField]
        private UnityEngine.UI.Image _contenderShirt;
        
        [CoreInject]
        private GameTranslator _translator;
        
        [CoreInject]
        private GameRules _gameRules;
        
        private CoachTimeManager _coachTimeManager;
        
        public float MotivationPercent
        {
            // Reads are clamped to 0..100; tweens set this property by its name string, so it must
            // keep this name.
            get { return Mathf.Clamp(_motivationSlider.value,0,100); }
            set { _motivationSlider.value = value; }
        }
        
        public void Init(int contenderId, CoachTimeManager coachTimeManager)
        {
            // Called first, before the injected _translator and _gameRules are used below.
            Initialize();
            _coachTimeManager = coachTimeManager;
            var contenderInfo = coachTimeManager.TeamInfoSave.Team.GetPlayerWithId(contenderId);
            // Reset before the start animation so it always grows from 0 to the boost-derived
            // level.
            MotivationPercent = 0;
            ContenderId = contenderInfo.Id;
            _contenderNameText.text = contenderInfo.Name.ToUpper();
            _contenderPositionText.text = _translator.Translate(contenderInfo.GetPlayerPositionTag());
            SetPlayerCostume(contenderInfo);
            SetStartMotivation(contenderInfo);
        }

        private void SetPlayerCostume(ContenderInfo contenderInfo)
        {
            var teamInfo = _coachTimeManager.Team.TeamInfo.Team;
            _contenderShirt.color = teamInfo.GetContenderShirtColor(contenderInfo.Position);
            _contenderArms.color = teamInfo.GetContenderArmsColor(contenderInfo.Position);
            _contenderPants.color = teamInfo.GetContenderPantsColor(contenderInfo.Position);
        }

        private void SetStartMotivation(ContenderInfo contenderInfo)
        {
            // Searches only TeamDown's playing players; with no match the slider stays at 0.
            var contenderScript = _gameRules.TeamDown.CurrentlyPlayingPlayers
                    .FirstOrDefault(x => x.ContenderInfo.Info.Id == contenderInfo.Id);

            if (contenderScript != null)
            {
                int length = contenderScript.Strength.BoostLength;
                var percent = _gameRules.CoachTimeController.GetPercentFromBoostLength(length);
                AnimateMotivation(percent, 0);
            }
        }

        IEnumerator AnimateEmoticonDelay(float absoluteMotivationPercent, float delay)
        {
            yield return new WaitForSeconds(delay);
            AnimateEmoticon(absoluteMotivationPercent);
        }

        public void AnimateEmoticon(float absoluteMotivationPercent, float delay = 0)
        {
            // A nonzero delay defers the same call through a coroutine, which calls back with
            // delay 0.
            if (delay != 0)
            {
                StartCoroutine(AnimateEmoticonDelay(absoluteMotivationPercent, delay));
                return;
            }
            
            // Random x between -80 and 80 with the default values, y fixed at 100.
            var destination = new Vector3(Core.Collections.CollectionsExtension.Random.Range(-_emoticonMaxCornerXPos, _emoticonMaxCornerXPos), _emoticonMaxCornerYPos, 0);
            
            // Restores full alpha, centre position and half scale before each run, so repeated
            // emoticons start from the same place.
            SetDefault(_emoticon);
            
            var tweenPos = new GoTween(_emoticon.transform, 0.8f, new GoTweenConfig().localPosition(destination).setEaseType(GoEaseType.ExpoIn));

            var color = _emoticon.color;
            color.a = 0;
            var tweenAlpha = new GoTween(_emoticon, 0.1f, new GoTweenConfig().colorProp("color", color).setEaseType(GoEaseType.SineOut));

            var scaleVector = new Vector3(1f, 1f, 1);
            var tweenScale = new GoTween(_emoticon.transform, 0.8f, new GoTweenConfig().scale(scaleVector).setEaseType(GoEaseType.SineIn));

            var flow = new GoTweenFlow();
            flow.insert(0, tweenPos);
            flow.insert(0, tweenScale);
            // Rise and growth to full scale run 0.8 s; the fade starts at 0.7 s and ends with the
            // rest at 0.8 s.
            flow.insert(0.7f, tweenAlpha);
            
            // The sprite is chosen and shown only when the flow begins, so a delayed call does not
            // show the icon early.
            flow.setOnBeginHandler((tween) =>
            {
                _emoticon.sprite = GetIconByPercent(absoluteMotivationPercent);
                _emoticon.gameObject.SetActive(true);
            });
            
            flow.setOnCompleteHandler((tween) =>
            {
                _emoticon.gameObject.SetActive(false);
                SetDefault(_emoticon);
            });
            flow.play();
        }

        private Sprite GetIconByPercent(float percent)
        {
            // Only the sign matters: any positive change shows the good icon, negative the bad
            // one, zero the neutral one.
            if (percent > 0) return _goodIcon;

            if (percent < 0) return _badIcon;

            return _neutralIcon;
        }

        private void SetDefault(Image emoticon)
        {
            var color = emoticon.color;
            color.a = 1f;
            emoticon.color = color;

            emoticon.transform.localPosition = Vector3.zero;
            emoticon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        public void AnimateMotivation(float vrpAbsoluteMotivationPercent, float animationDelay)
        {
            // Target is the clamped sum of the value at call time and the change, so 90 + 20 gives
            // 100 and 10 - 30 gives 0.
            var destination = Mathf.Clamp(MotivationPercent + vrpAbsoluteMotivationPercent, 0, 100);
            var tweenLoadPercentValue = new GoTween(this, 1f, new GoTweenConfig().floatProp("MotivationPercent", destination).setEaseType(GoEaseType.SineIn));

            var animIn100 = new GoTween(_contenderNameText.transform, 0.3f, new GoTweenConfig().scale(1.3f).setEaseType(GoEaseType.SineInOut));
            var animOut100 = new GoTween(_contenderNameText.transform, 0.3f, new GoTweenConfig().scale(1).setEaseType(GoEaseType.SineInOut));

            var flow = new GoTweenFlow().insert(animationDelay, tweenLoadPercentValue);
            // Pulses the name only when this call reaches 100 from below; the pulse starts after
            // the 1-second fill and lasts 0.6 s.
            if (destination == 100 && MotivationPercent != 100)
            {
                flow.insert(animationDelay + 1f, animIn100);
                flow.insert(animationDelay + 1.3f, animOut100);
            }

            flow.play();
        }
    }
}
