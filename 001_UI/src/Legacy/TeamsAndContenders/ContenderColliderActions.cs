using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// Controls contender colliders events - callbacks are sent only when contender collides with ball
    /// </summary>
    [RequireComponent(typeof(ContenderColliderArea))]
    public class ContenderColliderActions : MonoBehaviour
    {
        /// <summary>
        /// Raised with the contender and which of its three colliders touched the ball.
        /// </summary>
        public delegate void OnContenderCollidedWithBall(ContenderScript contender, ContenderColliderType colliderType);

        private ContenderScript _contender;
        
        /// <summary>
        /// When true, ball hits are still received but no event is raised.
        /// </summary>
        public bool IgnoreAll = false;
        /// <summary>
        /// Called when contender collided with ball, MUST BE INITIALIZED AFTER INIT METHOD, because it relays on
        /// ContenderColliderArea to be initialized.
        /// </summary>
        public event OnContenderCollidedWithBall ContenderCollidedWithBallEvent;

        public void Init(ContenderScript contender)
        {
            _contender = contender;

            // Init must run after the collider area's OnAwake, since these ColliderSettings are
            // looked up there; subscribing twice would raise each hit twice.
            _contender.CollidersArea.WorstColliderInfo.OnCollision += (collider1, @float3, arg3) => { InvokePlayerCollidedWithBall(ContenderColliderType.Worst); };
            _contender.CollidersArea.StrikeColliderInfo.OnCollision += (collider1, @float3, arg3) => { InvokePlayerCollidedWithBall(ContenderColliderType.Strike); };
            _contender.CollidersArea.DefenseDownColliderInfo.OnCollision += (collider1, @float3, arg3) => {InvokePlayerCollidedWithBall(ContenderColliderType.DefenseDown); };
        }

        private void InvokePlayerCollidedWithBall(ContenderColliderType colliderType)
        {
            if (!IgnoreAll)
            {
                ContenderCollidedWithBallEvent?.Invoke(_contender, colliderType);
            }
        }

    }
}
