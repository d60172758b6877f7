/*
 * Unity view for the multiplayer team picker. It turns view model notifications into screen
 * actions: showing or hiding a global lock, advancing the horizontal scroll snap, and hiding a
 * team's padlock. On Start it asks the view model to reload start positions, which fires the
 * scroll-advance binding. That setter moves the snap, takes the team at the snap's StartingScreen
 * from the slots view's Teams list, and reports it back through OnTeamChanged.
 */
using Analytics;
using MVVM;
using Rules;
using Saveable;
using UI.Controls;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SelectTeam
{
    public class SelectTeamMultiplayerView : View<SelectTeamMultiplayerViewModel>
    {
        [SerializeField]
        private Transform _globalLock;

        [SerializeField]
        private HorizontalScrollSnapScaler _scrollSnap;

        [SerializeField]
        private SelectTeamSlotsView _selectTeamSlotsView;

        private TeamInfo _currentTeam;

        [PropertyBind]
        private bool _lock
        {
            get
            {
                return false;
            }
            set
            {
                _globalLock.gameObject.SetActive(value);
            }
        }



        [PropertyBind]
        private bool _setNextHorizontalScrollElement
        {
            get
            {
                return false;
            }
            set
            {
                _scrollSnap.SetNextElement(false);
                // StartingScreen is used as an index into Teams, so the slots view must already
                // hold a team at that position when this binding fires.
                TeamInfo team = _selectTeamSlotsView.Teams[_scrollSnap.StartingScreen];
                ViewModel.OnTeamChanged(team);
            }
        }

        [PropertyBind]
        private int _setPadlockInvisibleWithAnim
        {
            get
            {
                return 0;
            }
            set
            {
                _selectTeamSlotsView.SetPadlockInvisibleWithAnim(value);
            }
        }


        // Start is called before the first frame update
        void Start()
        {
            ViewModel.ReloadStartPositions();
        }
    }
}
