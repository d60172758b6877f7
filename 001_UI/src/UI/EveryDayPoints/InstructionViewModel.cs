/*
 * Supplies the title and content text for the instruction panel and tells the view when to show or
 * hide. A ShowInstructionPanelEvent sets TypeOfInstruction, looks up both texts through the
 * translator, raises change notifications, subscribes to hardware back presses and asks the view
 * to enable. The hide button and a back press both go through OnHideButtonClick, which drops the
 * back subscription and asks the view to disable, so back presses are handled here only while the
 * panel is shown.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using MVVM;
using System;
using UnityEngine;

namespace UI.EveryDayPoints
{
    [CoreRegister]
    public class InstructionViewModel : ViewModelBase
    {
        /// <summary>
        /// Translation keys for each instruction kind; Change and GameChangeInstruction use the
        /// same title and content keys.
        /// </summary>
        private const string EVERY_DAY_POINTS_INSTRUCTION_CONTENT_KEY = "EVERY_DAY_POINTS_INSTRUCTION";
        private const string SELECT_TEAM_INSTRUCTION_CONTENT_KEY = "TUTORIAL_SELECT_TEAM_MESSAGE";
        private const string EVERY_DAY_POINTS_INSTRUCTION_TITLE_KEY = "EVERY_DAY_POINTS_INSTRUCTION_TITLE";
        private const string SELECT_TEAM_INSTRUCTION_TITLE_KEY = "TUTORIAL_SELECT_TEAM_TITLE";
        private const string GAME_CHANGE_INSTRUCTION_TITLE_KEY = "INSTRUCTION_STATS_TITLE";
        private const string GAME_CHANGE_INSTRUCTION_CONTENT_KEY = "INSTRUCTION_STATS";
        private const string COACH_TIME_INSTRUCTION_TITLE_KEY = "COACH_TIME_TUTORIAL_TITLE";
        private const string COACH_TIME_INSTRUCTION_CONTENT_KEY = "COACH_TIME_TUTORIAL_TEXT";
        private const string CHANGE_INSTRUCTION_TITLE_KEY = "INSTRUCTION_STATS_TITLE";
        private const string CHANGE_INSTRUCTION_CONTENT_KEY = "INSTRUCTION_STATS";
        private const string ACHIEVEMENT_INSTRUCTION_TITLE = "ACHIEV_INSTRUCTION_TITLE";
        private const string ACHIEVEMENT_INSTRUCTION_CONTENT_KEY = "ACHIEV_INSTRUCTION_MESSAGE";
        private const string TRAINING_INSTRUCTION_TITLE = "TRAINING_INSTRUCTION_TITLE";
        private const string TRAINING_INSTRUCTION_CONTENT_KEY = "TRAINING_INSTRUCTION_TEXT";
        private const string STARTING_LINEUP_TITLE = "STARTING_LINE_UP_INFO_TITLE";
        private const string STARTING_LINEUP_CONTENT_KEY = "STARTING_LINE_UP_INFO";
        private const string BEFORE_MATCH_TITLE = "MATCH_SUMMARY_INSTRUCTION_TITLE";
        private const string BEFORE_MATCH_CONTENT_KEY = "MATCH_SUMMARY_INSTRUCTION_TEXT";

        /// <summary>
        /// Set only by the show event; RefreshTitleAndContent switches on it.
        /// </summary>
        internal InstructionType TypeOfInstruction { get; private set; }

        private readonly GameTranslator _translator;
        
        /// <summary>
        /// Private properties raised through FireOnPropertyChanged in Refresh; they keep their last
        /// texts until a kind with a case replaces them.
        /// </summary>
        private string _title { get; set; }
        private string _content { get; set; }

        public InstructionViewModel(GameTranslator translator)
        {
            _translator = translator;
        }

        private void OnHideButtonClick()
        {
            // The back subscription is removed before disabling; the Invoke is skipped when
            // nothing is attached to OnEnableDisable.
            CoreGameEventsManager.Unsubscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);
            OnEnableDisable?.Invoke(false);
        }

        [CoreRegisterEventHandler(typeof(ShowInstructionPanelEvent))]
        private void OnShowInstructionPanelEvent(object sender, System.EventArgs arg)
        {
            // The double cast throws InvalidCastException for any other event type; the attribute
            // registers this handler only for ShowInstructionPanelEvent.
            ShowInstructionPanelEvent showWeeklyShopEvent = (ShowInstructionPanelEvent)(object)arg;
            showWeeklyShopEvent.Consumed = true;
            TypeOfInstruction = showWeeklyShopEvent.TypeOfInstruction;
            // Texts are refreshed before the view is enabled, so the panel fades in with the new
            // kind's title and content.
            RefreshTitleAndContent();
                      
            CoreGameEventsManager.Subscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);
            OnEnableDisable?.Invoke(true);
        }

        /// <summary>
        /// Event carrying the instruction kind; InstructionView publishes it on a first awake and
        /// from its static Show.
        /// </summary>
        internal class ShowInstructionPanelEvent : CoreGameEvent
        {
            public InstructionType TypeOfInstruction { get; }
            public ShowInstructionPanelEvent(InstructionType typeOfInstruction)
            {
                TypeOfInstruction = typeOfInstruction;
            }
        }

        private void OnHardwareBackButtonEvent(object sender, EventArgs arg)
        {
            HardwareBackButtonEvent hardwareBackButtonEvent = (HardwareBackButtonEvent)(object)arg;
            // The event is marked consumed before hiding, and the panel then closes the same way
            // as when the hide button is pressed.
            hardwareBackButtonEvent.Consumed = true;
            OnHideButtonClick();
        }

        private void RefreshTitleAndContent()
        {
            // A kind with no case leaves _title and _content unchanged, but Refresh still runs and
            // sends the previous texts again.
            switch (TypeOfInstruction)
            {
                case InstructionType.EveryDayPoints:
                    _title = _translator.Translate(EVERY_DAY_POINTS_INSTRUCTION_TITLE_KEY);
                    _content = _translator.Translate(EVERY_DAY_POINTS_INSTRUCTION_CONTENT_KEY);
                    break;
                case InstructionType.SelectTeam:
                    _title = _translator.Translate(SELECT_TEAM_INSTRUCTION_TITLE_KEY);
                    _content = _translator.Translate(SELECT_TEAM_INSTRUCTION_CONTENT_KEY);
                    break;
                case InstructionType.GameChangeInstruction:
                    _title = _translator.Translate(GAME_CHANGE_INSTRUCTION_TITLE_KEY);
                    _content = _translator.Translate(GAME_CHANGE_INSTRUCTION_CONTENT_KEY);
                    break;
                case InstructionType.CoachTime:
                    _title = _translator.Translate(COACH_TIME_INSTRUCTION_TITLE_KEY);
                    _content = _translator.Translate(COACH_TIME_INSTRUCTION_CONTENT_KEY);
                    break;
                case InstructionType.Change:
                    _title = _translator.Translate(CHANGE_INSTRUCTION_TITLE_KEY);
                    _content = _translator.Translate(CHANGE_INSTRUCTION_CONTENT_KEY);
                    break;
                case InstructionType.Achievement:
                    _title = _translator.Translate(ACHIEVEMENT_INSTRUCTION_TITLE);
                    _content = _translator.Translate(ACHIEVEMENT_INSTRUCTION_CONTENT_KEY);
                    break;
                case InstructionType.Training:
                    _title = _translator.Translate(TRAINING_INSTRUCTION_TITLE);
                    _content = _translator.Translate(TRAINING_INSTRUCTION_CONTENT_KEY);
                    break;
                case InstructionType.StartingLineup:
                    _title = _translator.Translate(STARTING_LINEUP_TITLE);
                    _content = _translator.Translate(STARTING_LINEUP_CONTENT_KEY);
                    break;
                case InstructionType.BeforeMatch:
                    _title = _translator.Translate(BEFORE_MATCH_TITLE);
                    _content = _translator.Translate(BEFORE_MATCH_CONTENT_KEY);
                    break;
            }

            Refresh();
        }

        /// <summary>
        /// Runs the base refresh, then raises one change notification for each text so the bound
        /// Text fields update.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            FireOnPropertyChanged(() => _title);
            FireOnPropertyChanged(() => _content);
        }        
    }
}
