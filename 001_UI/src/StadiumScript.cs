/*
 * Reports ball contacts with the stadium collider as game events. Awake configures its
 * ColliderInfo to report only collision enter, and Start finds the ball. Each contact raises
 * BallTouchedStadium with the contact point, plus BallTouchedOutsideArena when that point lies
 * outside a fixed rectangle.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ColliderInfo))]
public class StadiumScript : EventsBase {

    /// <summary>
    /// Packed as (minX, maxX, minZ, maxZ) with inclusive limits; y is not checked.
    /// </summary>
    private Vector4 vrcArenaBounds = new Vector4(-4.5f, 4.5f, -9f, 9f);

    public ColliderInfo Pr_ColliderInfo
    {
        get;
        internal set;
    }

    public BallScript Pr_Ball
    {
        get;
        internal set;
    }


    void Awake()
    {
        
		Pr_ColliderInfo = GetComponent<ColliderInfo> ();

		Pr_ColliderInfo.ColliderEnter = true;
		Pr_ColliderInfo.ColliderExit = false;
		Pr_ColliderInfo.TriggerExit = false;
		Pr_ColliderInfo.TriggerEnter = false;
		Pr_ColliderInfo.Ev_OnCollided += OnEventBallCollidedWithBall;

    }

    // Use this for initialization
    void Start()
    {

        Pr_Ball = FindObjectOfType<BallScript>();
    }

    private void OnEventBallCollidedWithBall(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus)
    {
        // Contacts are ignored entirely while the ball's added-force flag is set.
        if (Pr_Ball.Pr_BallAddedForce)
        {
            return;
        }
        InvokeEvent(En_EventsNames.BallTouchedStadium, vrpContactPoint, this);
        if (!IsContantPointInsideArenaBounds(vrpContactPoint))
        {
            InvokeEvent(En_EventsNames.BallTouchedOutsideArena, null, null);
        }
    }

    private bool IsContantPointInsideArenaBounds(Vector3 vrpContactPoint)
    {
        // Example: contact (5, 0, 2) fails x <= 4.5, so it counts as outside.
        return vrpContactPoint.x >= vrcArenaBounds.x && vrpContactPoint.x <= vrcArenaBounds.y
            && vrpContactPoint.z >= vrcArenaBounds.z && vrpContactPoint.z <= vrcArenaBounds.w;
    }


    private ColliderItem CreateColliderItemBall()
    {
        ColliderItem vrlColliderItem = new ColliderItem();
        vrlColliderItem.Action = En_ColliderAction.Accept;
        vrlColliderItem.Tag = "Ball";
        return vrlColliderItem;
    }
}
