/*
 * Event payloads for asking for a force on the ball and for reporting where the ball hit the
 * arena; every value is fixed in the constructor.
 */
using Core.InternalCommunication;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class AddForceRequestEvent : CoreGameEvent
	{
		public Vector3 Force
		{
			get;
		}

		public Vector3 BallPosition
		{
			get;
		}

		public float TimeToGetToPosition
		{
			get;
		}

		public bool MyRequest
		{
			get;
		}

		public AddForceRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest)
		{
			Force = force;
			BallPosition = ballPosition;
			TimeToGetToPosition = timeToGetToPosition;
			MyRequest = myRequest;
		}
	}

	public class BallTouchedArenaEvent : CoreGameEvent
	{
		public Vector3 CollidedPosition
		{
			get;
		}

		/// <summary>
		/// ArenaScript publishes this with the contact point it gets from the collision callback.
		/// </summary>
		public BallTouchedArenaEvent(Vector3 collidedPosition)
		{
			CollidedPosition = collidedPosition;
		}
	}
}
