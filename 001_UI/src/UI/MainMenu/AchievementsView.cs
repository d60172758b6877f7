/*
 * Shows an achievement banner whose title, points reward, icon sprite and panel top-right offset
 * are all pushed in from the view model. On enable it hands the inspector timings and the panel
 * transform to the view model, then runs the base enable. While enabled it advances the view
 * model's lerp every frame. A static reference to the enabled instance lets other code read
 * IsAnimating without holding a reference.
 */
using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu
{
    public class AchievementsView : View<AchievementsViewModel>
    {
        [SerializeField]
        private RectTransform _panelTransform;

        [SerializeField, TextBind]
        private Text _achievementTitle;

        [SerializeField, TextBind]
        private Text _achievementPointsReward;

        [SerializeField]
        private Image _achievementIcon;

        /// <summary>
        /// The getter always returns null because the binding only needs to write the sprite.
        /// </summary>
        [PropertyBind]
        private Sprite _achievementSprite
        {
            get => null;
            set => _achievementIcon.sprite = value;
        }

        /// <summary>
        /// Setting this moves the panel's top-right corner offset, which is how the view model's
        /// lerp animates the banner.
        /// </summary>
        [PropertyBind]
        private Vector2 _rectTransformMaxOffset
        {
            get => Vector2.zero;
            set => _panelTransform.offsetMax = value;
        }

        private float _timeToShow = 0.5f;
        private float _timeToStay = 2.5f;
        private float _timeToHide = 0.5f;

        private static AchievementsView _achievementsViewInstance;
        
        protected override void OnEnable()
        {
            _achievementsViewInstance = this;
            ViewModel.InitWithInspectorValues(_timeToShow, _timeToStay, _timeToHide, _panelTransform);
            base.OnEnable();
        }

        protected void OnDisable()
        {
            _achievementsViewInstance = null;
        }

        private void Update()
        {
            ViewModel.UpdateLerp();
        }

        /// <summary>
        /// False whenever no AchievementsView is enabled, since OnDisable clears the static
        /// reference.
        /// </summary>
        public static bool IsAnimating
        {
            get
            {
                return _achievementsViewInstance != null && _achievementsViewInstance.ViewModel.IsAnimating;
            }
        }
    }
}
