// Stands in for the Unity engine (UnityEngine.CoreModule): Quaternion (Euler angles in Z, X, Y order, degrees).
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Lacks Unity's Lerp, Slerp, SlerpUnclamped, RotateTowards, ToAngleAxis, SetLookRotation,
	/// kEpsilon and the index operator; only LerpUnclamped blends two rotations.
	/// </summary>
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
			set { this = Euler(value); }
		}

		public Quaternion normalized
		{
			get
			{
				float l_m = (float)Math.Sqrt(Dot(this, this));
				return l_m < Mathf.Epsilon ? identity : new Quaternion(x / l_m, y / l_m, z / l_m, w / l_m);
			}
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 l_n = axis.normalized;
			float l_half = angle * Mathf.Deg2Rad * 0.5f;
			float l_s = (float)Math.Sin(l_half);
			return new Quaternion(l_n.x * l_s, l_n.y * l_s, l_n.z * l_s, (float)Math.Cos(l_half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		static Vector3 ToEuler(Quaternion q)
		{
			// Rotation matrix entries of q, then the Z-X-Y decomposition.
			float l_m12 = 2f * (q.y * q.z - q.w * q.x);
			float l_sx = Mathf.Clamp(-l_m12, -1f, 1f);
			float l_ex = (float)Math.Asin(l_sx);
			float l_ey, l_ez;
			if (Math.Abs(l_sx) < 0.9999f)
			{
				float l_m02 = 2f * (q.x * q.z + q.w * q.y);
				float l_m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
				float l_m10 = 2f * (q.x * q.y + q.w * q.z);
				float l_m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
				l_ey = (float)Math.Atan2(l_m02, l_m22);
				l_ez = (float)Math.Atan2(l_m10, l_m11);
			}
			else
			{
				float l_m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
				float l_m20 = 2f * (q.x * q.z - q.w * q.y);
				l_ey = (float)Math.Atan2(-l_m20, l_m00);
				l_ez = 0f;
			}
			return new Vector3(Wrap(l_ex * Mathf.Rad2Deg), Wrap(l_ey * Mathf.Rad2Deg), Wrap(l_ez * Mathf.Rad2Deg));
		}

		static float Wrap(float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float l_d = Dot(rotation, rotation);
			return l_d < Mathf.Epsilon ? identity : new Quaternion(-rotation.x / l_d, -rotation.y / l_d, -rotation.z / l_d, rotation.w / l_d);
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float l_d = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return l_d > 0.999999f ? 0f : (float)Math.Acos(l_d) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 l_f = forward.normalized;
			// A zero forward gives identity without a message; Unity also logs that the look
			// rotation viewing vector is zero.
			if (l_f.sqrMagnitude < Mathf.Epsilon)
				return identity;
			Vector3 l_r = Vector3.Cross(upwards, l_f).normalized;
			if (l_r.sqrMagnitude < Mathf.Epsilon)
				return FromToRotation(Vector3.forward, l_f);
			Vector3 l_u = Vector3.Cross(l_f, l_r);
			// Matrix with columns right, up, forward -> quaternion.
			float l_m00 = l_r.x, l_m01 = l_u.x, l_m02 = l_f.x;
			float l_m10 = l_r.y, l_m11 = l_u.y, l_m12 = l_f.y;
			float l_m20 = l_r.z, l_m21 = l_u.z, l_m22 = l_f.z;
			float l_trace = l_m00 + l_m11 + l_m22;
			Quaternion l_q;
			if (l_trace > 0f)
			{
				float l_s = (float)Math.Sqrt(l_trace + 1f) * 2f;
				l_q = new Quaternion((l_m21 - l_m12) / l_s, (l_m02 - l_m20) / l_s, (l_m10 - l_m01) / l_s, 0.25f * l_s);
			}
			else if (l_m00 > l_m11 && l_m00 > l_m22)
			{
				float l_s = (float)Math.Sqrt(1f + l_m00 - l_m11 - l_m22) * 2f;
				l_q = new Quaternion(0.25f * l_s, (l_m01 + l_m10) / l_s, (l_m02 + l_m20) / l_s, (l_m21 - l_m12) / l_s);
			}
			else if (l_m11 > l_m22)
			{
				float l_s = (float)Math.Sqrt(1f + l_m11 - l_m00 - l_m22) * 2f;
				l_q = new Quaternion((l_m01 + l_m10) / l_s, 0.25f * l_s, (l_m12 + l_m21) / l_s, (l_m02 - l_m20) / l_s);
			}
			else
			{
				float l_s = (float)Math.Sqrt(1f + l_m22 - l_m00 - l_m11) * 2f;
				l_q = new Quaternion((l_m02 + l_m20) / l_s, (l_m12 + l_m21) / l_s, 0.25f * l_s, (l_m10 - l_m01) / l_s);
			}
			return l_q.normalized;
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 l_a = fromDirection.normalized;
			Vector3 l_b = toDirection.normalized;
			float l_d = Vector3.Dot(l_a, l_b);
			if (l_d < -0.999999f)
			{
				Vector3 l_axis = Vector3.Cross(Vector3.right, l_a);
				if (l_axis.sqrMagnitude < 1E-06f)
					l_axis = Vector3.Cross(Vector3.up, l_a);
				return AngleAxis(180f, l_axis);
			}
			Vector3 l_c = Vector3.Cross(l_a, l_b);
			return new Quaternion(l_c.x, l_c.y, l_c.z, 1f + l_d).normalized;
		}

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f)
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 l_u = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 l_t = 2f * Vector3.Cross(l_u, point);
			return point + rotation.w * l_t + Vector3.Cross(l_u, l_t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
		public override bool Equals(object other) { return other is Quaternion l_q && Equals(l_q); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
