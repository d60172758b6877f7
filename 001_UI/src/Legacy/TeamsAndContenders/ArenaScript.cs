/*
 * Reports the ball touching the arena on collision enter, the only enabled callback, unless the
 * ball is flagged as just having force applied; in that case the contact is only logged.
 */
using Collisions;
using Core;
using Development.Logging;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class ArenaScript : CoreBehaviour
	{
		[SerializeField]
		private ColliderSettings _colliderSettings;

		protected override void OnAwake()
		{
			_colliderSettings.ColliderEnter = true;
			_colliderSettings.ColliderExit = false;
			_colliderSettings.TriggerExit = false;
			_colliderSettings.TriggerEnter = false;
			_colliderSettings.OnCollision += OnEventBallCollidedWithBall;
		}

		private void OnEventBallCollidedWithBall(Collider collider, Vector3 contactPoint, TriggerColliderStatus status)
		{
			// While either force flag on the shared BallScript instance is set, the contact
			// publishes nothing.
			if (!BallScript.Instance.BallAddedForce && !BallScript.Instance.MultiplayerBallAddedForce)
			{
				this.Publish<BallTouchedArenaEvent>(new BallTouchedArenaEvent(contactPoint));
			}
			else
			{
				CoreLogger.Log(this, "FLAGS BLOCKING COLLISION WITH ARENA.", LogLevel.EditorInfo);
			}
		}
	}
}
