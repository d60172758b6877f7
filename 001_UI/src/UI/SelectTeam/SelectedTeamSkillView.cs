/*
 * View bound to SelectedTeamSkillViewModel. Binding attributes link the unlock and choose buttons
 * to view-model handlers, the price text to a view-model value, and three view-model properties to
 * the setters here. The team setter shows the four strength skills. The visibility setter
 * cross-fades between the choose and unlock buttons, and the text setter relabels the choose
 * button.
 */
using Core;
using Core.Attributes;
using MVVM;
using Saveable;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SelectTeam
{
    public class SelectedTeamSkillView : View<SelectedTeamSkillViewModel>
    {
        [SerializeField]
        private HorizontalScrollSnapScaler _scrollSnap;

        [SerializeField]
        private UISkill _defenseSkill;
        [SerializeField]
        private UISkill _attackSkill;
        [SerializeField]
        private UISkill _blockSkill;
        [SerializeField]
        private UISkill _serveSkill;

        [SerializeField]
        [ButtonBind("OnUnlockButtonClick")]
        private Button _unlockButton;

        [SerializeField]
        [ButtonBind("OnChooseButtonClick", "_canClickChooseButton")]
        private Button _chooseButton;

        [SerializeField]
        [TextBind]
        private Text _unlockPrice;

        [MVVM.PropertyBind]
        private TeamInfo _teamInfo
        {
            get
            {
                return null;
            }
            set
            {
                // A null team leaves the skill displays as they were.
                if (value == null)
                {
                    return;
                }

                // Each of the four strength values goes to its own UISkill display.
                _defenseSkill.SetSkillLevel(value.Strength.Defense);
                _attackSkill.SetSkillLevel(value.Strength.Attack);
                _blockSkill.SetSkillLevel(value.Strength.Block);
                _serveSkill.SetSkillLevel(value.Strength.Serve);
            }
        }

        [MVVM.PropertyBind]
        private bool _chooseButtonVisibility
        {
            get
            {
                return false;
            }
            set
            {
                // Running fades are stopped first. Otherwise a hide started by an earlier call
                // could finish later and deactivate a button this call has just shown.
                this.StopAllCoroutines();

                if (value)
                {
                    _chooseButton.gameObject.SetActive(true);
                    // The button being shown fades in over 0.2 s. The other fades out over 0.1 s
                    // and is deactivated when its fade ends.
                    StartCoroutine(GraphicHelper.InternalShow(_chooseButton.GetComponent<CanvasGroup>(), 0.2f));
                    StartCoroutine(GraphicHelper.InternalHide(_unlockButton.GetComponent<CanvasGroup>(), 0.1f,
                        () => { _unlockButton.gameObject.SetActive(false); }));
                }
                else
                {
                    StartCoroutine(GraphicHelper.InternalHide(_chooseButton.GetComponent<CanvasGroup>(), 0.1f,
                        () => { _chooseButton.gameObject.SetActive(false); }));

                    _unlockButton.gameObject.SetActive(true);
                    StartCoroutine(GraphicHelper.InternalShow(_unlockButton.GetComponent<CanvasGroup>(), 0.2f));
                }
            }
        }

        [MVVM.PropertyBind]
        private string _chooseButtonText
        {
            get
            {
                return string.Empty;
            }
            set
            {
                GraphicHelper.SetText(_chooseButton, value);
            }
        }
    }
}
