using Core.InternalCommunication;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
	/// <summary>
	/// A received contender touch of the ball; MyRequest says whether it came from this client.
	/// </summary>
	public class ContenderTouchBallRequestEvent : CoreGameEvent
	{
		public Vector3 Force { get; }
		public Vector3 BallPosition { get; }
		public float TimeToGetToPosition { get; }
		public bool MyRequest { get; }
		public ContenderTouchBallInfoData TouchInfo { get; }

		public ContenderTouchBallRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest,
			ContenderTouchBallInfoData touchInfo)
		{
			Force = force;
			BallPosition = ballPosition;
			TimeToGetToPosition = timeToGetToPosition;
			MyRequest = myRequest;
			TouchInfo = touchInfo;
		}
	}
}
