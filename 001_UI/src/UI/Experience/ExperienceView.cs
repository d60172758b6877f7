/*
 * Connects the star counter widget to its view model. On awake it hands the label, star image,
 * three colors, report place and click-override flag to the view model, which from then on
 * refreshes and animates the label itself. The bound _stars setter only writes incoming values to
 * the label text.
 */
using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Experience
{
    public class ExperienceView : View<ExperienceViewModel>
    {
        // Serialized fields.
        [SerializeField] Text _experienceValueLabel;
        [SerializeField] Image _experienceStarImage;
        [SerializeField] bool _overrideExperienceBarClick;
        [SerializeField]
        [ButtonBind("OnExperienceBarButtonClick")] 
        Button _experienceBarButton;
        [SerializeField] ExperienceReportPlace _experienceReportPlace;

        /// <summary>
        /// Colors for a rising count, a falling count and the resting value; Reset restores the
        /// same values when the component is reset in the editor.
        /// </summary>
        private Color _experienceGainedColor = new Color32(122, 165, 61, 255);
        private Color _experienceLostColor = new Color32(244, 87, 61, 255);
        private Color _experienceBaseColor = new Color32(255, 190, 0, 255);

        // Properties bindings.
        [PropertyBind]
        int _stars
        {
            get { return 0; }
            set
            {
                _experienceValueLabel.text = value.ToString();
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            ViewModel.AssignInspectorValues(_experienceValueLabel, _experienceStarImage, _experienceGainedColor,
                _experienceLostColor, _experienceBaseColor, _experienceReportPlace, _overrideExperienceBarClick);
            // Forces a canvas layout pass right after the view model may have written new label
            // text.
            Canvas.ForceUpdateCanvases();
        }

        private void Reset()
        {
            _experienceGainedColor = new Color32(122, 165, 61, 255);
            _experienceLostColor = new Color32(244, 87, 61, 255);
            _experienceBaseColor = new Color32(255, 190, 0, 255);
        }
    }
}
