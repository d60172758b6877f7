/*
 * Raises a BallTouchedArena event each time the ball's collider hits this arena, unless the ball
 * currently has its added-force flag set. Awake sets up the required ColliderInfo so that it
 * reports only collision enter, and hooks the handler to it. Start then finds the scene's
 * BallScript, and the handler reads that ball's flag on every contact.
 */
using UnityEngine;
/// <summary>
/// Class represents arena in the game.
/// </summary>
[RequireComponent(typeof(ColliderInfo))]
public class ArenaScript : EventsBase
{
    #region Properties

            /// <summary>
            /// Reference to collider info.
            /// </summary>
            public ColliderInfo Pr_ColliderInfo
            {
                get;
                internal set;
            }

            /// <summary>
            /// Reference to game ball.
            /// </summary>
            public BallScript Pr_Ball
            {
                get;
                internal set;
            }
    #endregion

    #region Methods

            void Awake()
            {
                // RequireComponent guarantees that this lookup finds a ColliderInfo on the same
                // object.
                Pr_ColliderInfo                 = GetComponent<ColliderInfo>();
                Pr_ColliderInfo.ColliderEnter   = true;
                Pr_ColliderInfo.ColliderExit    = false;
                Pr_ColliderInfo.TriggerExit     = false;
                Pr_ColliderInfo.TriggerEnter    = false;
                
                // The subscription is made once in Awake, and this class never removes it.
                Pr_ColliderInfo.Ev_OnCollided   += OnEventBallCollidedWithBall;
            }

            void Start()
            {
                // This lookup runs in Start, after every object's Awake. The collision handler
                // dereferences this reference on each contact.
                Pr_Ball                         = GameObject.FindObjectOfType<BallScript>();
            }
                        
            private void OnEventBallCollidedWithBall(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus)
            {
                // Contacts made while the ball's added-force flag is true produce no event.
                if (Pr_Ball.Pr_BallAddedForce == true)
                {
                    return;
                }

                InvokeEvent(En_EventsNames.BallTouchedArena, vrpContactPoint, this);
            }
            

            private ColliderItem CreateColliderItemBall()
            {
                ColliderItem item           = new ColliderItem();
                item.Action                 = En_ColliderAction.Accept;
                item.Tag                    = "Ball";
                return item;
            }

    #endregion
}
