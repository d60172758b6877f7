/*
 * Treats the ball leaving the antenna's trigger as a play error. Only trigger exits are enabled,
 * and each reported exit publishes an antenna-touch event and then a general play error.
 */
using Collisions;
using Core;
using Match.InGameEvents;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class AntennaScript : CoreBehaviour
	{
		[SerializeField]
		private ColliderSettings _colliderSettings;

		protected override void OnAwake()
		{
			base.OnAwake();
			_colliderSettings.ColliderEnter = false;
			_colliderSettings.ColliderExit = false;
			_colliderSettings.TriggerExit = true;
			_colliderSettings.TriggerEnter = false;
			_colliderSettings.OnCollision += OnEventBallCollidedWithBall;
		}

		private void OnEventBallCollidedWithBall(Collider collider, Vector3 contactPoint, TriggerColliderStatus colliderStatus)
		{
			// The collider is not checked, so any object leaving the trigger raises both events.
			this.Publish<BallTouchedAntennaEvent>(new BallTouchedAntennaEvent(contactPoint, this));
			this.Publish<GamePlayErrorEvent>(new GamePlayErrorEvent());
		}
	}
}
