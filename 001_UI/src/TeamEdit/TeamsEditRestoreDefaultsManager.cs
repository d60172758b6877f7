/*
 * Asks the player to confirm restoring the shown team's default player names and reports the
 * outcome. The click plays a button sound and publishes a yes/no popup; its callback restores the
 * team only on a positive answer, and on any answer publishes TeamRestoredEvent saying whether the
 * restore happened. OnTeamChanged must have been called first, since the callback acts on the team
 * stored there.
 */
using Saveable;
using Core;
using Localization;
using Core.Attributes;
using Core.InternalCommunication;
using UI.Popups;

namespace TeamEdit
{
    /// <summary>
    /// Published after each answer to the restore popup; Restored tells listeners whether the
    /// team's names actually changed.
    /// </summary>
    public class TeamRestoredEvent : CoreGameEvent
    {
        public TeamRestoredEvent(TeamsEditRestoreDefaultsManager manager, TeamInfo team, bool restored)
        {
            Manager = manager;
            Team = team;
            Restored = restored;
        }

        public TeamsEditRestoreDefaultsManager Manager { get; }

        public bool Restored { get; }

        public TeamInfo Team { get; }
    }

    public class TeamsEditRestoreDefaultsManager : CoreBehaviour
    {
        TeamInfo _currentTeam;

        void OnRestorePopupResult(PopupResult popupResult)
        {
            if (popupResult.ResultType == PopupResultType.Positive)
            {
                _currentTeam.RestoreDefaults();
            }

            // Published on a negative answer as well, with Restored set to false.
            this.Publish<TeamRestoredEvent>(new TeamRestoredEvent(this, _currentTeam, popupResult.ResultType == PopupResultType.Positive));

        }

        public void OnRestoreDefaultClicked()
        {
            this.Publish<Sounds.ButtonClickEvent>(new Sounds.ButtonClickEvent(true));
            this.Publish<ShowPopupEvent>(new ShowPopupEvent(PopupOptions.PositiveNegative, null, "DEFAULT_PLAYER_NAMES_FOR_THIS_TEAM_WILL_BE_RESOTRED_ARE_YOU_SURE", OnRestorePopupResult));
        }

        public void OnTeamChanged(TeamInfo team)
        {
            _currentTeam = team;
        }
    }
}
