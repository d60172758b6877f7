/*
 * Builds a view of a team as it will look after its pending substitutions. Current on-field
 * players are copied into six slots, and each change puts the incoming player into the outgoing
 * player's slot. Liberos are recorded for now and for after the changes. Front players are read
 * from the changed slots using the current position set's front indices.
 */
using System.Collections.Generic;
using Rules;

namespace Legacy.TeamsAndContenders
{
    // Этот класс на основе списков
    // {"TeamPositionIndex":2,"PlayerOutId":39,"PlayerInId":43},
    // {"TeamPositionIndex":5,"PlayerOutId":99999,"PlayerInId":44},
    // формирует объект, в котором:
    // массив имеющихся участников
    // массив участников которые будут после замен
    // ссылка на либеро, который сейчас на поле
    // ссылка на либеро который будет после замены
    public class TeamChangeAfterForthComingChanges
    {
        public ContenderScript LiberoOnField { get; }
        public ContenderScript LiberoWillBeOnField { get; }

        public List<ContenderScript> PlayingContenders { get; }

        public List<ContenderScript> FrontContenders { get; }
        
        public TeamChangeAfterForthComingChanges(TeamScript team, List<Saveable.TeamChangeContenderInfo> forthComingChanges)
        {
            // Slot index matches the index in CurrentlyPlayingPlayers; the array holds at most six
            // players.
            var contendersOnField = new ContenderScript[6];
            for (var i = 0; i < team.CurrentlyPlayingPlayers.Length; i++)
            {
                var contender = team.CurrentlyPlayingPlayers[i];
                contendersOnField[i] = contender;
                // With more than one libero on the field, the last one in slot order is kept.
                if (contender.ContenderInfo.Info.Position == global::TeamsAndContenders.Single.ContenderPositionName.LIBERO)
                    LiberoOnField = contender;
            }

            foreach (var replacer in forthComingChanges)
            {
                var contenderOut = team.GetContenderById(replacer.PlayerOutId);
                var contenderIn = team.GetContenderById(replacer.PlayerInId);
                // When the outgoing id matches no slot, the slots stay unchanged.
                ReplacePlayerWithPlayer(contendersOnField, contenderOut, contenderIn);

                // An incoming libero wins over the fallback below; with several, the last change
                // applied is kept.
                if (contenderIn.ContenderInfo.Info.Position == global::TeamsAndContenders.Single.ContenderPositionName.LIBERO)
                    LiberoWillBeOnField = contenderIn;
            }

            // No libero is brought in, so the libero is looked for among the slots after the
            // changes, which may still be the current one unless it was swapped out.
            if (LiberoWillBeOnField == null)
            {
                foreach (var contender in contendersOnField)
                {
                    if (contender.ContenderInfo.Info.Position == global::TeamsAndContenders.Single.ContenderPositionName.LIBERO)
                        LiberoWillBeOnField = contender;
                }
            }

            // Front indices come from the current position set, not a future one, and are applied
            // to the changed slots.
            var positions = team.Positions.CurrentPositionSet.GetPositionIndexFrontPlayers();
            FrontContenders = new List<ContenderScript>();
            foreach (var position in positions)
            {
                FrontContenders.Add(contendersOnField[position]);
            }
            PlayingContenders = new List<ContenderScript>(contendersOnField);
        }

        private void ReplacePlayerWithPlayer(ContenderScript[] array, ContenderScript contenderOut, ContenderScript contenderIn)
        {
            for (var i = 0; i < array.Length; i++)
            {
                // Matching is by ContenderInfo.Id, and only the first matching slot is replaced.
                if (array[i].ContenderInfo.Id == contenderOut.ContenderInfo.Id)
                {
                    array[i] = contenderIn;
                    return;
                }
            }
        }
    }
}
