/*
 * Turns ball contact with the antenna into a game event: Awake takes the required ColliderInfo,
 * sets only its TriggerExit flag to true, and subscribes a handler that raises BallTouchedAntena
 * with the contact point as payload and this component as sender.
 */
using UnityEngine;

[RequireComponent(typeof(ColliderInfo))]
public class AntennaScript : EventsBase{

	public ColliderInfo Pr_ColliderInfo { get; internal set; }

	#region Init

	void Awake() {
		this.Pr_ColliderInfo						= this.GetComponent<ColliderInfo>();
		this.Pr_ColliderInfo.ColliderEnter			= false;
		this.Pr_ColliderInfo.ColliderExit			= false;
		this.Pr_ColliderInfo.TriggerExit			= true;
		this.Pr_ColliderInfo.TriggerEnter			= false;

		this.Pr_ColliderInfo.Ev_OnCollided			+= OnEventBallCollidedWithBall;
	}

	#endregion

	#region Event Handling

	void OnEventBallCollidedWithBall(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus) {
		this.InvokeEvent(En_EventsNames.BallTouchedAntena, vrpContactPoint, this);
	}

	#endregion

	#region Support Methods

	/// <summary>
	/// Builds a filter item that accepts objects tagged "Ball".
	/// </summary>
	ColliderItem CreateColliderItemBall() {
		ColliderItem vrlItem	= new ColliderItem();
		vrlItem.Action			= En_ColliderAction.Accept;
		vrlItem.Tag				= "Ball";

		return vrlItem;
	}

	#endregion
}
