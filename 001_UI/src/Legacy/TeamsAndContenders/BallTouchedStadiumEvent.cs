using Core.InternalCommunication;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	/// <summary>
	/// Stadium publishes this with the contact point when the ball hits the stadium outside the
	/// arena; GameRulesJudge judges the point from it.
	/// </summary>
	public class BallTouchedStadiumEvent : CoreGameEvent
	{
		public Vector3 CollidedPosition
		{
			get;
		}

		public BallTouchedStadiumEvent(Vector3 collidedPosition)
		{
			CollidedPosition = collidedPosition;
		}
	}
}
