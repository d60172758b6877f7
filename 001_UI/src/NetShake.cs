/*
 * Deforms the net through two shader floats: Shake sets a clamped bend point and side, then tweens
 * both back to rest over two seconds, while Update copies the current values into the material
 * each frame.
 */
using UnityEngine;

public class NetShake : MonoBehaviour {

	public Material MaterialNet;

	protected float vrcDeformSide;
	protected float vrcDeformPoint = 0.5f;

	void Update() {
		if (this.MaterialNet != null) {
			this.MaterialNet.SetFloat("_Deform",		this.vrcDeformSide);
			this.MaterialNet.SetFloat("_DeformCenter",	this.vrcDeformPoint);
		}
	}

	public void Shake(float point, float side) {
		this.vrcDeformPoint = Mathf.Clamp(point, 0.1f, 0.9f);
		this.vrcDeformSide = Mathf.Clamp(side, -3f, 3f);

		Go.killAllTweensWithTarget(this);
		Go.to(this, 2f, new GoTweenConfig().floatProp("Pr_DeformPoint", 0.5f).setEaseType(GoEaseType.QuartIn));
		Go.to(this, 2f, new GoTweenConfig().floatProp("Pr_DeformSide", 0f).setEaseType(GoEaseType.ElasticOut));
	}

	/// <summary>
	/// The tweens reach the fields through these properties by name string, so renaming the
	/// properties breaks the animation.
	/// </summary>
	public float Pr_DeformPoint {
		get {
			return this.vrcDeformPoint;
		}
		set {
			this.vrcDeformPoint = value;
		}
	}
	public float Pr_DeformSide {
		get {
			return this.vrcDeformSide;
		}
		set {
			this.vrcDeformSide = value;
		}
	}
}
