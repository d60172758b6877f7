/*
 * Shows a banner for a newly earned achievement. A ShowNewAchievementEvent fills the title, sprite
 * and reward text, refreshes the bindings, and then runs three chained lerps: slide up, stay, and
 * slide down. All three LerpScripts report to the same two callbacks. OnLerpValueChanged moves the
 * banner's max offset between the bottom and top positions, and OnLerpStateChanged starts the next
 * phase when one finishes. The lerps only advance when UpdateLerp is called, so the owner must
 * call it every frame. InitWithInspectorValues must run before a banner is shown, because it sets
 * the positions. The start and end of the slide down are published as NewAchievementStartedEvent.
 */
using System;
using Achievements;
using Core.Attributes;
using Core.InternalCommunication;
using LerpUtils;
using MVVM;
using UnityEngine;

namespace UI.MainMenu
{
    [CoreRegister]
    public class AchievementsViewModel : ViewModelBase
    {
        private string _achievementTitle { get; set;}
        
        private string _achievementPointsReward { get; set;}

        private Sprite _achievementSprite { get; set;}

        private Vector2 _rectTransformMaxOffset { get; set;}
        
        /// <summary>
        /// These defaults are the durations handed to StartLerp for each phase, unless
        /// InitWithInspectorValues replaces them.
        /// </summary>
        private float _timeToShow = 0.5f;
        private float _timeToStay = 2.5f;
        private float _timeToHide = 0.5f;
    
        private readonly LerpScript _lerpToUp;
        private readonly LerpScript _lerpStay;
        private readonly LerpScript _lerpToBottom;

        private Vector2 _topPosition;
        private Vector2 _bottomPosition;

        private AchievementsManager _achievementsManager;

        /// <summary>
        /// True while any of the three phases is running, including the stay phase, when the banner
        /// does not move.
        /// </summary>
        internal bool IsAnimating => 
            _lerpToUp.Lerping || _lerpStay.Lerping || _lerpToBottom.Lerping;

        public AchievementsViewModel(AchievementsManager achievementsManager)
        {
            _achievementsManager = achievementsManager;
            // All three lerps share the same callbacks, which tell them apart by reference
            // comparison.
            _lerpToUp = new LerpScript(true, false, OnLerpValueChanged, OnLerpStateChanged);
            _lerpStay = new LerpScript(true, false, OnLerpValueChanged, OnLerpStateChanged);
            _lerpToBottom = new LerpScript(true, false, OnLerpValueChanged, OnLerpStateChanged);
        }

        public override void Refresh()
        {
            base.Refresh();
        
            FireOnPropertyChanged(() => _achievementTitle);
            FireOnPropertyChanged(() => _achievementPointsReward);
            FireOnPropertyChanged(() => _achievementSprite);
        }

        internal void InitWithInspectorValues(float timeToShow, float timeToStay, float timeToHide, RectTransform rect)
        {
            _timeToShow = timeToShow;
            _timeToStay = timeToStay;
            _timeToHide = timeToHide;
            // The shown position is the resting offsetMax raised by the rect's height plus 30. For
            // example, offsetMax.y 0 and height 100 give a top y of 130 and a bottom y of 0.
            _topPosition = rect.offsetMax;
            _topPosition.y += rect.sizeDelta.y + 30;
            _bottomPosition = rect.offsetMax;
        }

        internal void UpdateLerp()
        {
            _lerpToUp.OnUpdateFunctionCalled();
            _lerpStay.OnUpdateFunctionCalled();
            _lerpToBottom.OnUpdateFunctionCalled();
        }

        /// <summary>
        /// The slide-down check comes before the started early return, so the event fires twice:
        /// true when hiding begins and false when it ends.
        /// </summary>
        private void OnLerpStateChanged(LerpScript lerpScript, bool forward, bool started)
        {
            if (lerpScript == _lerpToBottom)
            {
                CoreGameEventsManager.Publish(this, new NewAchievementStartedEvent(started));
            }
            
            if (started)
            {
                return;
            }
            
            // Only completions chain the phases. When up finishes, stay starts. When stay
            // finishes, down starts. Down finishing starts nothing.
            if (lerpScript == _lerpToUp)
            {
                _lerpStay.StartLerp(_timeToStay);
                return;
            }
            
            if (lerpScript == _lerpStay)
            {
                _lerpToBottom.StartLerp(_timeToHide);
            }
        }

        /// <summary>
        /// The time value is the lerp progress. At 0.5 during slide-up, the offset is halfway
        /// between bottom and top. The stay lerp leaves the offset unchanged but still fires the
        /// property change.
        /// </summary>
        private void OnLerpValueChanged(LerpScript lerpScript, bool forward, float time)
        {
            if (lerpScript == _lerpToUp)
            {
                _rectTransformMaxOffset = Vector2.Lerp(_bottomPosition, _topPosition, time);
            }
            else if (lerpScript == _lerpToBottom)
            {
                _rectTransformMaxOffset = Vector2.Lerp(_topPosition, _bottomPosition, time);
            }
            
            FireOnPropertyChanged(() => _rectTransformMaxOffset);
        }
        
        [CoreRegisterEventHandler(typeof(ShowNewAchievementEvent))]
        private void OnShowNewAchievementEvent(object sender, EventArgs arg)
        {
            // The handler assumes arg is a ShowNewAchievementEvent. Any other type makes the cast
            // yield null, and the next line then throws.
            ShowNewAchievementEvent showNewAchievementEvent = arg as ShowNewAchievementEvent;
            _achievementTitle = showNewAchievementEvent.Achievement.GetAchievementTitleForCurrentLanguage();
            // The sprite is looked up in the loader by the achievement's Id.
            _achievementSprite = _achievementsManager.AchievementsSpritesLoader[showNewAchievementEvent.Achievement.Id];
            _achievementPointsReward = showNewAchievementEvent.Achievement.Reward.ToString();
            
            // Text and sprite are pushed to the view before the slide-up starts.
            Refresh();

            _lerpToUp.StartLerp(_timeToShow);
        }
    }

    /// <summary>
    /// Carries the achievement whose banner should be shown.
    /// </summary>
    public class ShowNewAchievementEvent : CoreGameEvent
    {
        public Saveable.Achievement Achievement { get; }
        public ShowNewAchievementEvent(Saveable.Achievement achievement)
        {
            Achievement = achievement;
        }
    }

    /// <summary>
    /// Started is true when the banner starts sliding down and false when it has finished.
    /// </summary>
    public class NewAchievementStartedEvent : CoreGameEvent
    {
        public bool Started { get; }
        public NewAchievementStartedEvent(bool started)
        {
            Started = started;
        }
    }
}
