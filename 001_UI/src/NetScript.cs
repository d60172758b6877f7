/*
 * Drives the net: a ball collision shakes the net material at the contact point, toward the side
 * the ball was travelling, and raises the net-touch events. Each frame it keeps the net sitting on
 * the ground as its height scale changes and nudges a ball that has stalled on the net plane.
 */
using UnityEngine;

[RequireComponent(typeof(ColliderInfo))]
[RequireComponent(typeof(NetShake))]
public class NetScript : EventsBase {

	public ColliderInfo Pr_ColliderInfo { get; internal set; }

	public NetShake Pr_NetShake { get; internal set; }

	public BallScript Pr_Ball { get; internal set; }

	public NetPlaneScript Pr_NetPlane { get; internal set; }

	#region Init

	void Awake() {
		this.Pr_ColliderInfo = this.GetComponent<ColliderInfo>();
		this.Pr_ColliderInfo.ColliderEnter = true;
		this.Pr_ColliderInfo.Ev_OnCollided += OnEventColliderBall;

		this.Pr_NetShake = this.GetComponent<NetShake>();
		this.Pr_Ball = FindObjectOfType<BallScript>();
		this.Pr_NetPlane = FindObjectOfType<NetPlaneScript>();
	}

	#endregion

	#region Event Handling

	float vrcLastScaleY;

	void OnEventColliderBall(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus) {
		float vrlHalfNetWidth = MatchConstants.ARENA_WIDTH / 2.0f;
		// InverseLerp maps the contact x across the arena width to 0..1, so the centre gives 0.5;
		// the side is -3 when the ball moves toward +z and 3 otherwise.
		this.Pr_NetShake.Shake(Mathf.InverseLerp(-vrlHalfNetWidth, vrlHalfNetWidth, vrpContactPoint.x), this.Pr_Ball.Pr_Rigidbody.velocity.z > 0 ? -3 : 3);

		this.InvokeEvent(En_EventsNames.BallTouchedNetPrevious, null, this);
		this.InvokeEvent(En_EventsNames.BallTouchedNet, null, this);
	}

	void Update() {
		// The cached scale starts at 0, so the first frame repositions the net.
		if (this.vrcLastScaleY != this.transform.localScale.y) {
			this.UpdateNetPosition();
		}

		if (Mathf.Approximately(this.Pr_Ball.transform.position.z, 0.0f) &&
                      !this.Pr_Ball.HasVelocity()) {
                // The integer Random.Range excludes its upper bound, so the z push is either -1 or
                // 0.
                this.Pr_Ball.AddForce(new Vector3(0, 0, Random.Range(-1, 1)), 1.0f);
            }
	}

	#endregion

	void UpdateNetPosition() {
		this.vrcLastScaleY = this.transform.localScale.y;
		Vector3 vrlPosition = this.transform.position;
		// Half the Y scale puts a centred object's base at y 0; for example, a scale of 2.4 gives
		// y 1.2.
		vrlPosition.y = this.vrcLastScaleY / 2.0f ;
		this.transform.position = vrlPosition;
	}

	/// <summary>
	/// Only the scale changes here; Update moves the net to match on its next run.
	/// </summary>
	public void MakeNetHeight(float vrpNewHeight) {
		Vector3 vrlScale	= this.transform.localScale;
		vrlScale.y			= vrpNewHeight;
		this.transform.localScale = vrlScale;
	}

	public float GetNetHeight() {
		return this.transform.localScale.y;
	}
}
