/*
 * Binds the eight main-menu buttons by name to handler methods of MainMenuTopButtonsViewModel
 * through ButtonBind attributes.
 */
using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu
{
    public class MainMenuTopButtonsView : View<MainMenuTopButtonsViewModel>
    {
        [SerializeField][ButtonBind("OnTournamentClick")]
        private Button _tournamentButton;
        /// <summary>
        /// The second name refers to the view model's CanClickMulti property. It is true only while
        /// server info is held and is updated through property change notifications.
        /// </summary>
        [SerializeField] [ButtonBind("OnMultiClickNew", "CanClickMulti")]
        private Button _multiButton;
        [SerializeField] [ButtonBind("OnQuickMatchClick")]
        private Button _quickMatchButton;
        [SerializeField] [ButtonBind("OnAchievementsClick")]
        private Button _achievementsButton;
        [SerializeField] [ButtonBind("OnTutorialClick")]
        private Button _tutorialButton;
        [SerializeField] [ButtonBind("OnTeamsClick")]
        private Button _teamsButton;
        [SerializeField] [ButtonBind("OnAcademyClick")]
        private Button _academyButton;
        [SerializeField] [ButtonBind("OnMessagesClick")]
        private Button _messagesButton;
    }
}
