using Core.InternalCommunication;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	/// <summary>
	/// A received ball-touched-the-net launch; MyRequest says whether it came from this client.
	/// </summary>
	public class BallTouchedNetPreviousRequestEvent : CoreGameEvent
	{
		public Vector3 Force { get; }
		public Vector3 BallPosition { get; }
		public float TimeToGetToPosition { get; }
		public bool MyRequest { get; }

		public BallTouchedNetPreviousRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest)
		{
			Force = force;
			BallPosition = ballPosition;
			TimeToGetToPosition = timeToGetToPosition;
			MyRequest = myRequest;
		}
	}
}
