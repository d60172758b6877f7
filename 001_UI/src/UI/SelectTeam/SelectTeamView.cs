/*
 * Unity view bound to SelectTeamViewModel. Its property-bound setters work as commands sent by the
 * view model: one shows or hides the global lock, one moves the horizontal scroll snap, and one
 * hides a slot padlock with an animation. Their getters return constants. Start calls AfterBinding
 * so that the first scroll positioning happens once bindings exist.
 */
using MVVM;
using Saveable;
using UI.Controls;
using UnityEngine;

namespace UI.SelectTeam
{
    public class SelectTeamView : View<SelectTeamViewModel>
    {
        [SerializeField] private Transform _globalLock;
        [SerializeField] private HorizontalScrollSnapScaler _scrollSnap;
        [SerializeField] private SelectTeamSlotsView _selectTeamSlotsView;
        private TeamInfo _currentTeam;

        //Binded
        [PropertyBind]
        private bool _lock
        {
            get { return false; }
            set { _globalLock.gameObject.SetActive(value); }
        }
        
        [PropertyBind]
        private bool _setNextHorizontalScrollElement
        {
            get { return false; }
            // true moves to the next scroll element (opponent pick), false moves back to the first
            // (player pick); either way the team now at StartingScreen is reported back to the
            // view model.
            set
            {
                if (value)
                {
                    _scrollSnap.SetNextElement();
                }
                else
                {
                    _scrollSnap.SetFirstElement();
                }

                var team = _selectTeamSlotsView.Teams[_scrollSnap.StartingScreen];
                // A null team is logged, but it is still passed on to OnTeamChanged.
                if (team == null)
                {
                    Development.Logging.CoreLogger.Log(this, "Select team view team is null.", Development.Logging.LogLevel.Error);
                }
                ViewModel.OnTeamChanged(team);
            }
        }
        
        [PropertyBind]
        private int _setPadlockInvisibleWithAnim
        {
            get { return 0; }
            // The value is a team id, and the slots view removes that team's padlock with an
            // animation.
            set { _selectTeamSlotsView.SetPadlockInvisibleWithAnim(value); }
        }

        private void Start()
        {
            ViewModel.AfterBinding();
        }
    }
}
