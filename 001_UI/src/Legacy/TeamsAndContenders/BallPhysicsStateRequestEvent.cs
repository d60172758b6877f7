/*
 * Event wrapper that carries a ball physics state request through the core event system, set once
 * in the constructor.
 */
using Core.InternalCommunication;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
	public class BallPhysicsStateRequestEvent : CoreGameEvent
	{
		public BallPhysicsStateRequest Request
		{
			get;
		}

		public BallPhysicsStateRequestEvent(BallPhysicsStateRequest request)
		{
			Request = request;
		}
	}
}
