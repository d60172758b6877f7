/*
 * A line-up slot whose contender is looked up among the team's players without a starting
 * position, matched on the slot's configured Position. Unlike the base Init, it does not return
 * early for a none Position, and it subscribes to exchanges the same way.
 */
using TeamsAndContenders.Single;

namespace UI.StartingLineUp
{
    public class LineUpOutOfLinePlayerObj : LineUpPlayerObj
    {
        public override void Init(Saveable.GameSaveTeamInfo team, LineUpExchangeManager exchangeManager, GameTranslator gameTranslator)
        {
            ContenderInfo = team.NoneStartingPositionContenders.Find(c => c.StartingPosition == Position);
            ExchangeManager = exchangeManager;
            InitInternal(ContenderInfo, gameTranslator);
            ExchangeManager.ContenderExchange += OnContenderExchange;
        }
    }
}
