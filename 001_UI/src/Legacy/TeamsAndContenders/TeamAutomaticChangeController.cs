/*
 * Works out the automatic libero substitution a team needs, if any. It snapshots the six players
 * on court, applies the substitutions already queued in the change controller to that snapshot,
 * and inspects the resulting lineup. If a receiving team would have no libero on court, it returns
 * a change bringing one in. If the libero would end up in the front row, it returns the reverse of
 * the change that brought it in; otherwise it returns null.
 */
using Saveable;
using TeamsAndContenders.Single;

namespace Legacy.TeamsAndContenders
{
    public static class TeamAutomaticChangeController
    {
        /// <summary>
        /// Copies a contender's id and position name so the lineup can be edited without touching
        /// the contenders.
        /// </summary>
        private class ContenderChangeInfo
        {
            public readonly int ContenderId;
            public readonly ContenderPositionName Position;

            public ContenderChangeInfo(ContenderScript contender)
            {
                ContenderId = contender.ContenderInfo.Id;
                Position = contender.ContenderInfo.Info.Position;
            }
        }

        public static TeamChangeContenderInfo PrepareAutomaticChange(TeamScript team, TeamChangeController changeController, bool isServingTeam)
        {
            // Six court slots, filled in the order of CurrentlyPlayingPlayers so the indexes match
            // the position set.
            var currentPlayers = new ContenderChangeInfo[6];
            bool isLiberoOnField = false;
            var teamInfo = new ContenderChangeInfo[team.Contenders.Length];
            ContenderScript lastContender = null;
            for (int i = 0; i < team.Contenders.Length; ++i)
            {
                teamInfo[i] = new ContenderChangeInfo(team.Contenders[i]);
                var contender = team.Contenders[i];
                // The first contender whose starting position is BD is the one brought in by an
                // automatic libero change.
                if (lastContender == null && contender.ContenderInfo.StartingPosition == ContenderStartingPosition.BD)
                {
                    lastContender = contender;
                }
            }

            for (int i = 0; i < team.CurrentlyPlayingPlayers.Length; ++i)
            {
                var current = team.CurrentlyPlayingPlayers[i];
                currentPlayers[i] = new ContenderChangeInfo(current);
                // Tracks a libero on court now, before queued changes apply.
                if (current.ContenderInfo.Info.Position == ContenderPositionName.LIBERO)
                {
                    isLiberoOnField = true;
                }
            }

            // Each queued substitution overwrites the outgoing player's slot, giving the lineup as
            // it will be after the queue is processed.
            foreach (var playerInfo in changeController.ChangeInfo.PlayersToChanges)
            {
                var contenderOut = new ContenderChangeInfo(team.GetContenderById(playerInfo.PlayerOutId));
                var contenderIn = new ContenderChangeInfo(team.GetContenderById(playerInfo.PlayerInId));
                ReplacePlayerWithPlayer(currentPlayers, contenderOut, contenderIn);
            }

            var possibleLiberoChange = false;
            var isLiberoInFrontPlayers = false;
            ContenderChangeInfo liberoContender = null;
            for (int i = 0; i < currentPlayers.Length; ++i)
            {
                var contender = currentPlayers[i];
                if (contender.Position == ContenderPositionName.LIBERO)
                {
                    possibleLiberoChange = true;
                    liberoContender = contender;
                    // Checks whether the libero's slot index is one of the front-row indexes of
                    // the current position set.
                    foreach (var index in team.Positions.CurrentPositionSet.GetPositionIndexFrontPlayers())
                    {
                        if (index == i)
                        {
                            isLiberoInFrontPlayers = true;
                            break;
                        }
                    }
                    break;
                }
            }

            // A libero is sent in only when neither the current nor the planned lineup has one and
            // the team is receiving; a serving team gets no change here.
            if (!possibleLiberoChange && !isLiberoOnField)
            {
                if (!isServingTeam)
                {
                    // The player in the slot where the libero belongs is the one taken off.
                    var whoShouldBeLiberoIndex = team.Positions.CurrentPositionSet.GetPositionLiberoShouldBe();
                    var liberoShouldBe = team.CurrentlyPlayingPlayers[whoShouldBeLiberoIndex];

                    var info = new TeamChangeContenderInfo()
                    {
                        LiberoChange = true,
                        AutomaticChange = true,
                        PlayerInId = lastContender.ContenderInfo.Id,
                        PlayerOutId = liberoShouldBe.ContenderInfo.Id,
                        AutomaticLiberoToField = true,
                    };
                    // The change is still returned but marked as not possible when that player
                    // already has a pending change or pending reverse change.
                    if (changeController.IsPlayerWaitingForChange(liberoShouldBe.ContenderInfo.Id) ||
                        changeController.HasWaitingReversChange(liberoShouldBe.ContenderInfo.Id))
                    {
                        info.ChangeCantBeMade = true;
                    }

                    return info;
                }
            }

            if (possibleLiberoChange && isLiberoInFrontPlayers)
            {
                // The player who left when the libero came in returns and the libero goes out;
                // with no such earlier change there is nothing to undo and null is returned.
                var reverseChange = changeController.FindReverseChangePlayerIn(liberoContender.ContenderId);
                if (reverseChange == null)
                {
                    return null;
                }
                return new TeamChangeContenderInfo()
                {
                    PlayerInId = reverseChange.PlayerOutId,
                    PlayerOutId = liberoContender.ContenderId,
                    LiberoChange = true,
                    AutomaticChange = true,
                };
            }

            return null;
        }

        private static void ReplacePlayerWithPlayer(ContenderChangeInfo[] array, ContenderChangeInfo contenderOut, ContenderChangeInfo contenderIn)
        {
            // Only the first slot holding the outgoing id is replaced; if none matches, the lineup
            // is left as is.
            for (int i = 0; i < array.Length; ++i)
            {
                if (array[i].ContenderId == contenderOut.ContenderId)
                {
                    array[i] = contenderIn;
                    return;
                }
            }
        }
    }
}
