/*
 * Carries a team, a contender-change record and a callback taking a bool, so the handler of the
 * event can report a yes or no result back to the sender.
 */
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using Saveable;
using System;

namespace UI.Popups
{
    public class AutomaticChangeLiberoInCanceledPopupEvent : CoreGameEvent
    {
        public TeamScript Team { get; }

        public TeamChangeContenderInfo ChangeInfo { get; }

        public Action<bool> OnResult { get; }

        public AutomaticChangeLiberoInCanceledPopupEvent(TeamScript team, TeamChangeContenderInfo changeInfo, Action<bool> callback)
        {
            Team = team;
            ChangeInfo = changeInfo;
            OnResult = callback;
        }
    }
}
