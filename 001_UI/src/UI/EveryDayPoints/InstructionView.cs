/*
 * Shows a one-time instruction panel whose kind is chosen in the inspector. On awake it checks
 * that kind's PlayerPrefs flag. The first time, it sets the flag to 1, saves, and publishes
 * ShowInstructionPanelEvent so the view model fills and enables the panel; after that, it makes
 * the panel transparent and disabled without a fade. The OnEnableDisable override wraps the base
 * enable and disable in a fade of the canvas group. The static Show publishes the same event for
 * any kind and ignores the flags.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Sounds;
using System;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace UI.EveryDayPoints
{
    [RequireComponent(typeof(CanvasGroup))]
    public class InstructionView : MVVM.View<InstructionViewModel>
    {
        /// <summary>
        /// Fade duration used both for showing and for hiding; the inspector limits it to the range
        /// 0 to 2.
        /// </summary>
        [SerializeField]
        [Range(0f, 2f)]
        private float _fadeTime = 0.5f;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Bound by name to the view model's OnHideButtonClick.
        /// </summary>
        [SerializeField]
        [MVVM.ButtonBind("OnHideButtonClick")]
        private Button _hideButton;
        [SerializeField]
        [MVVM.TextBind]
        private Text _title;
        /// <summary>
        /// Filled through TextBind; the view model raises change notifications for _title and
        /// _content, names that match these fields.
        /// </summary>
        [SerializeField]
        [MVVM.TextBind]
        private Text _content;
        /// <summary>
        /// Selects the flag and the instruction that OnAwake handles; a value with no case there,
        /// such as GameChangeInstruction, hides the panel at once.
        /// </summary>
        [SerializeField]
        private InstructionType _defaultInstructionType;

        /// <summary>
        /// PlayerPrefs keys; a stored value of 1 means that instruction was already shown.
        /// </summary>
        private const string EVERY_DAY_POINTS_INSTRUCTION_SHOWN = "everyDayPointsInstructionShown";
        private const string SELECT_TEAM_INSTRUCTION_SHOWN = "everyDayPointsInstructionShown";
        private const string COACH_TIME_INSTRUCTION_SHOWN = "coachTimeInstructionShown";
        private const string CHANGE_INSTRUCTION_SHOWN = "changeInstructionShown";
        private const string ACHIEVEMENT_INSTRUCTION_SHOWN = "keyAchievementsInfoShown";
        private const string TRAINING_INSTRUCTION_SHOWN = "keyTrainingInfoShown";
        private const string STARTING_LINEUP_SHOWN = "keyStartingLineupShown";
        private const string BEFORE_MATCH_SHOWN = "keyBeforeMatchShown";

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh install every property
        /// here reads false and each instruction shows once.
        /// </summary>
        private bool EveryDayInstructionsShown => PlayerPrefs.GetInt(EVERY_DAY_POINTS_INSTRUCTION_SHOWN) == 1;
        private bool SelectTeamInstructionShown => PlayerPrefs.GetInt(EVERY_DAY_POINTS_INSTRUCTION_SHOWN) == 1;
        private bool CoachTimeInstructionShown => PlayerPrefs.GetInt(COACH_TIME_INSTRUCTION_SHOWN) == 1;
        private bool ChangeInstructionShown => PlayerPrefs.GetInt(CHANGE_INSTRUCTION_SHOWN) == 1;
        private bool AchievementsShown => PlayerPrefs.GetInt(ACHIEVEMENT_INSTRUCTION_SHOWN) == 1;
        private bool TrainingInstructionShown => PlayerPrefs.GetInt(TRAINING_INSTRUCTION_SHOWN) == 1;
        private bool StartingLineupShown => PlayerPrefs.GetInt(STARTING_LINEUP_SHOWN) == 1;
        private bool BeforeMatchShown => PlayerPrefs.GetInt(BEFORE_MATCH_SHOWN) == 1;


        protected override void OnAwake()
        {
            base.OnAwake();

            // Each case either shows its instruction the first time or hides the panel; the cases
            // differ only in the flag key and the instruction type.
            switch (_defaultInstructionType)
            {
                case InstructionType.EveryDayPoints:
                    {
                        OnEveryDayInstruction();
                    }
                    break;
                case InstructionType.SelectTeam:
                    {
                        OnSelectTeamInstruction();
                    }
                    break;
                case InstructionType.CoachTime:
                    {
                        OnCoachTimeInstruction();
                    }
                    break;
                case InstructionType.Change:
                    {
                        OnChangeInstruction();
                    }
                    break;
                case InstructionType.Achievement:
                    {
                        OnAchievementsInstruction();
                    }
                    break;
                case InstructionType.Training:
                    {
                        OnTrainingInstruction();
                    }
                    break;
                case InstructionType.StartingLineup:
                    {
                        OnStartingLineupInstruction();
                    }
                    break;
                case InstructionType.BeforeMatch:
                    {
                        OnBeforeMatchInstruction();
                    }
                    break;
                default:
                    {
                        // base.OnEnableDisable is called directly, which skips this class's
                        // fade-out, so an unused panel disappears at once.
                        _canvasGroup.alpha = 0f;
                        base.OnEnableDisable(false);
                    } 
                    break;
            }            
        }

        private void OnBeforeMatchInstruction()
        {
            if (BeforeMatchShown == false)
            {
                // The flag is written and saved before the event is published, so the panel counts
                // as shown even if the app stops while it is open.
                PlayerPrefs.SetInt(BEFORE_MATCH_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.BeforeMatch));
            }
            else
            {
                // Alpha is zeroed first because the base call skips the fade, so the panel is
                // invisible before it is disabled.
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        private void OnStartingLineupInstruction()
        {
            if (StartingLineupShown == false)
            {
                PlayerPrefs.SetInt(STARTING_LINEUP_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.StartingLineup));
            }
            else
            {
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        private void OnEveryDayInstruction()
        {
            if (EveryDayInstructionsShown == false)
            {
                // Same order as the other kinds: the flag is saved first, then the view model is
                // asked to show the EveryDayPoints texts.
                PlayerPrefs.SetInt(EVERY_DAY_POINTS_INSTRUCTION_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.EveryDayPoints));
            }
            else
            {
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        private void OnSelectTeamInstruction()
        {
            if (SelectTeamInstructionShown == false)
            {
                PlayerPrefs.SetInt(EVERY_DAY_POINTS_INSTRUCTION_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.SelectTeam));
            }
            else
            {
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        private void OnCoachTimeInstruction()
        {
            if(CoachTimeInstructionShown == false)
            {
                // CoachTime sets its own key and then publishes the CoachTime event; later awakes
                // with this kind take the hidden path.
                PlayerPrefs.SetInt(COACH_TIME_INSTRUCTION_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.CoachTime));
            }
            else
            {
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        private void OnChangeInstruction()
        {
            if(ChangeInstructionShown == false)
            {
                // The Change flag is kept apart from the other kinds, so seeing another
                // instruction does not suppress this one.
                PlayerPrefs.SetInt(CHANGE_INSTRUCTION_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.Change));
            }
            else
            {
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        private void OnAchievementsInstruction()
        {
            if (AchievementsShown == false)
            {
                PlayerPrefs.SetInt(ACHIEVEMENT_INSTRUCTION_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.Achievement));
            }
            else
            {
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        private void OnTrainingInstruction()
        {
            if (TrainingInstructionShown == false)
            {
                PlayerPrefs.SetInt(TRAINING_INSTRUCTION_SHOWN, 1);
                PlayerPrefs.Save();
                Publish(new InstructionViewModel.ShowInstructionPanelEvent(InstructionType.Training));
            }
            else
            {
                _canvasGroup.alpha = 0f;
                base.OnEnableDisable(false);
            }
        }

        /// <summary>
        /// Shows the given kind every time it is called; no flag is read or written, and the sender
        /// is null.
        /// </summary>
        public static void Show(InstructionType typeOfInstruction)
        {
            CoreGameEventsManager.Publish(null, new InstructionViewModel.ShowInstructionPanelEvent(typeOfInstruction));
        }

        protected override void OnEnableDisable(bool active)
        {
            // Unity's overloaded == reports a destroyed component as null, so calls that reach a
            // destroyed view do nothing.
            if (this == null)
                return;

            if (active)
            {
                // The view is enabled before the fade-in so the fade can be seen.
                base.OnEnableDisable(true);
                GraphicHelper.Show(_canvasGroup, _fadeTime);
            }
            else
            {
                // Disabling is deferred to the fade-out's completion callback, so the panel stays
                // active while it fades.
                GraphicHelper.Hide(_canvasGroup, _fadeTime, () =>
                {
                    base.OnEnableDisable(false);
                });
            }
        }
    }
}
