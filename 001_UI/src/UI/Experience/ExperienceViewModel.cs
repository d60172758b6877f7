/*
 * Keeps the on-screen star count in step with StoreAssets.Pr_Stars and animates changes to it. The
 * view passes its UI references through AssignInspectorValues, which refreshes the label unless an
 * animation is running. Each ExperienceGainedEvent starts a GoTween flow that counts the label to
 * the current total through the Stars property, flashes the text color and pulses the star icon.
 * Targets that arrive while a flow runs are queued and played one after another from the
 * completion handler. RefreshExperienceViewEvent re-reads the stored value without animation, and
 * OnDestroy stops any running flow.
 */
using System;
using Core;
using Core.Attributes;
using Saveable;
using UnityEngine;
using UnityEngine.UI;
using MVVM;
using System.Collections.Generic;
using Ads;
using Analytics;
using Core.InternalCommunication;
using Development.Logging;
using Sounds;

namespace UI.Experience
{
    [CoreRegister]
    public class ExperienceViewModel : ViewModelBase
    {
        #region Properties
        volatile StoreAssets _storeAssets;
        volatile AdsManager _adsManager;
        readonly GameTranslator _gameTranslator;
        GoTweenFlow _goTweenFlow;
        Text _experienceText;
        Image _experienceStarIcon;
        Color _experienceGainedColor;
        Color _experienceLostColor;
        Color _experienceBaseColor;
        ExperienceReportPlace _experienceReportPlace;
        /// <summary>
        /// When true, OnExperienceBarButtonClick returns at once, with no sound and no popup.
        /// </summary>
        bool _experienceBarClickOverridden;
        int _stars
        {
            get;
            set;
        }
        #endregion
        
        #region Wirings
        const int EXPERIENCE_VALUE_DEFAULT_FONT_SIZE = 40;
        public void OnExperienceBarButtonClick()
        {
            if (_experienceBarClickOverridden)
            {
                return;
            }

            this.Publish(new ButtonClickEvent(true));
            // The match scene uses its own popup helper; every other scene uses the general one.
            if (CoreSceneManager.IsCurrentScene(SceneName.Game.ToString()))
            {
                ExperiencePopupHelper.ShowExperiencePopupEventForMatchScene(_experienceReportPlace, true);
            }
            else
            {
                ExperiencePopupHelper.ShowExperiencePopupEvent(_experienceReportPlace, true);
            }
        }
        #endregion

        #region Constructor
        public ExperienceViewModel(StoreAssets storeAssets, AdsManager adsManager, GameTranslator translator)
        {
            _storeAssets = storeAssets;
            _adsManager = adsManager;
            _gameTranslator = translator;
        }
        #endregion
        
        #region Event Handlers
        [CoreRegisterEventHandler(typeof(StoreAssetsChangedEvent))]
        void OnStoreAssetsChangedEvent(object sender, EventArgs arg)
        {
        }
        #endregion
        
        #region Logic
        internal void AssignInspectorValues(Text experienceText, Image experienceStarImage, Color experienceGainedColor, 
            Color experienceLostColor, Color experienceDefaultColor, ExperienceReportPlace experienceReportPlace, 
            bool experienceBarClickOverridden)
        {
            _experienceBarClickOverridden = experienceBarClickOverridden;
            _experienceText = experienceText;
            _experienceStarIcon = experienceStarImage;
            _experienceGainedColor = experienceGainedColor;
            _experienceLostColor = experienceLostColor;
            _experienceBaseColor = experienceDefaultColor;
            _experienceReportPlace = experienceReportPlace;
            // Skipping Refresh while a flow runs keeps the label on the animated value instead of
            // jumping to the final total mid-animation.
            if (_goTweenFlow != null && _goTweenFlow.state == GoTweenState.Running)
            {
                return;
            }
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            // Copies the stored count, then raises a property change so the view's bound _stars
            // setter writes it to the label.
            _stars = _storeAssets.Pr_Stars;
            FireOnPropertyChanged(() => _stars);
        }
        /// <summary>
        /// Tween target: GoTween's intProp drives this property by the name "Stars", so the
        /// animation reads and writes the label text directly, and the getter's int.Parse throws if
        /// the label holds no integer.
        /// </summary>
        public int Stars
        {
            get
            {
                return int.Parse(_experienceText.text);
            }
            set
            {
                _experienceText.text = value.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Target values that arrived while a flow was running; one is taken after each flow
        /// completes.
        /// </summary>
        private Queue<int> _starsQueue = new Queue<int>();

        [CoreRegisterEventHandler(typeof(ExperienceGainedEvent))]
        void OnExperienceGainedEvent(object sender, EventArgs arg)
        {
            // -1 is a sentinel meaning "read the current total from StoreAssets".
            AnimateExperienceValue(-1);
        }

        [CoreRegisterEventHandler(typeof(RefreshExperienceViewEvent))]
        void OnRefreshExperienceViewEvent(object sender, EventArgs arg)
        {
            Refresh();
        }

        void AnimateExperienceValue(int newStars)
        {
            // The sentinel is resolved here, so a queued value is the total at the time the event
            // arrived, not at playback.
            newStars = newStars == -1 ? _storeAssets.Pr_Stars : newStars;
            if (_goTweenFlow != null)
            {
                _starsQueue.Enqueue(newStars);
                return;
            }

            // The start is whatever the label shows: label 120 and total 135 give +15 and the gain
            // color, total 110 gives -10 and the loss color.
            int startStars = int.Parse(_experienceText.text);
            int experiencePoints = newStars - startStars;
            
            // No change means no animation, but the next queued value is still played so the queue
            // keeps draining.
            if (experiencePoints == 0)
            {
                if (_starsQueue.Count > 0)
                {
                    AnimateExperienceValue(_starsQueue.Dequeue());
                }
                return;
            }

            Color defaultColor = _experienceBaseColor;
            GoTween tween1 = new GoTween(this, 1,
                new GoTweenConfig().intProp("Stars", newStars).setEaseType(GoEaseType.SineIn));
            Color tween2Color = experiencePoints > 0 ? _experienceGainedColor : _experienceLostColor;
            GoTween tween2 = new GoTween(_experienceText, 0.15f, new GoTweenConfig().colorProp("color", tween2Color)
                .setEaseType(GoEaseType.SineIn));
            GoTween tween3 = new GoTween(_experienceText, 0.15f,
                new GoTweenConfig().colorProp("color", defaultColor).setEaseType(GoEaseType.SineOut));
            GoTween tween4 = new GoTween(_experienceStarIcon.transform, 0.2f,
                new GoTweenConfig().scale(2).setEaseType(GoEaseType.ExpoIn));
            GoTween tween5 = new GoTween(_experienceStarIcon.transform, 0.2f,
                new GoTweenConfig().scale(1).setEaseType(GoEaseType.ExpoOut));

            // Timeline of about 1.2 s: the count (1 s) and color flash (0.15 s) start at 0, the
            // icon grows to 2x at 0.8 s, the color returns at 0.85 s, and the icon shrinks back
            // from 1.0 s to 1.2 s; unscaled time makes it independent of Time.timeScale.
            _goTweenFlow = new GoTweenFlow();
            _goTweenFlow.useUnscaledTime(true);
            _goTweenFlow.insert(0, tween2);
            _goTweenFlow.insert(0, tween1);
            _goTweenFlow.insert(0.80f, tween4);
            _goTweenFlow.insert(0.85f, tween3);
            _goTweenFlow.insert(1, tween5);
            _goTweenFlow.setOnCompleteHandler(x =>
            {
                // The final state is written explicitly, so the label ends on the exact target,
                // base color and default font size.
                _experienceText.color = defaultColor;
                _experienceText.text = newStars.ToString();
                _experienceText.fontSize = EXPERIENCE_VALUE_DEFAULT_FONT_SIZE;
                // Must be cleared before dequeuing, because AnimateExperienceValue queues instead
                // of playing whenever _goTweenFlow is non-null.
                _goTweenFlow = null;
                if (_starsQueue.Count > 0)
                {
                    newStars = _starsQueue.Dequeue();
                    AnimateExperienceValue(newStars);
                }
            });
            _goTweenFlow.play();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stops and releases any running flow so no tween keeps writing to the label after
            // destruction.
            if (_goTweenFlow != null)
            {
                _goTweenFlow.pause();
                _goTweenFlow.destroy();
                _goTweenFlow = null;
            }
        }
    }
    
    /// <summary>
    /// Carries no data; the handler reads the new total from StoreAssets.
    /// </summary>
    public class ExperienceGainedEvent : CoreGameEvent
    {
        
    }
    
    public class RefreshExperienceViewEvent : CoreGameEvent
    {
        
    }
}
