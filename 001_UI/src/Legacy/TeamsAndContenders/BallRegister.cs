/*
 * Tracks whether a rally is under way: a served ball sets GameHasBeenStarted, and touching the
 * arena or stadium, or any play error, clears it.
 */
using System;
using Core.Attributes;
using Core.DI;
using Match.InGameEvents;

namespace Legacy.TeamsAndContenders
{
	[CoreRegister]
	public class BallRegister : IDisposable
	{
		public bool GameHasBeenStarted
		{
			get;
			private set;
		}

		public BallRegister()
		{
			// Subscribing here means the flag follows events only from construction until Dispose
			// unsubscribes the handlers.
			RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
		}

		[CoreRegisterEventHandler(typeof(TeamServedBallEvent))]
		private void OnTeamServedBallEvent(object sender, EventArgs arg)
		{
			GameHasBeenStarted = true;
		}

		[CoreRegisterEventHandler(typeof(BallTouchedArenaEvent))]
		public void OnEventBallTouchArena(object sender, EventArgs arg)
		{
			GameHasBeenStarted = false;
		}

		[CoreRegisterEventHandler(typeof(BallTouchedStadiumEvent))]
		public void OnEventBallTouchStadium(object sender, EventArgs arg)
		{
			GameHasBeenStarted = false;
		}

		[CoreRegisterEventHandler(typeof(GamePlayErrorEvent))]
		private void OnGameErrorEvent(object sender, EventArgs arg)
		{
			GameHasBeenStarted = false;
		}

		public void Dispose()
		{
			RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
		}
	}
}
