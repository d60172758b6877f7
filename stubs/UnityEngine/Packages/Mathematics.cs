// Stands in for Unity.Mathematics (package com.unity.mathematics): the vector types and math functions the game
// uses, with their real arithmetic and conversions to and from the engine's vectors.
using System;

namespace Unity.Mathematics
{
	[Serializable]
	public struct float2 : IEquatable<float2>
	{
		public float x;
		public float y;

		public float2(float x, float y) { this.x = x; this.y = y; }

		public static float2 operator +(float2 a, float2 b) { return new float2(a.x + b.x, a.y + b.y); }
		public static float2 operator -(float2 a, float2 b) { return new float2(a.x - b.x, a.y - b.y); }
		public static float2 operator -(float2 a) { return new float2(-a.x, -a.y); }
		public static float2 operator *(float2 a, float b) { return new float2(a.x * b, a.y * b); }
		public static float2 operator *(float a, float2 b) { return b * a; }
		public static float2 operator /(float2 a, float b) { return new float2(a.x / b, a.y / b); }
		public static implicit operator float2(UnityEngine.Vector2 v) { return new float2(v.x, v.y); }
		public static implicit operator UnityEngine.Vector2(float2 v) { return new UnityEngine.Vector2(v.x, v.y); }

		public bool Equals(float2 other) { return x == other.x && y == other.y; }
		public override bool Equals(object o) { return o is float2 l_v && Equals(l_v); }
		/// <summary>
		/// This hash is built like the engine vectors' hashes, so its values differ from
		/// Unity.Mathematics, which hashes through math.hash. The same holds for float3, float4 and
		/// bool2.
		/// </summary>
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("float2({0}f, {1}f)", x, y); }
	}

	[Serializable]
	public struct float3 : IEquatable<float3>
	{
		public float x;
		public float y;
		public float z;

		public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static float3 operator +(float3 a, float3 b) { return new float3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static float3 operator -(float3 a, float3 b) { return new float3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static float3 operator -(float3 a) { return new float3(-a.x, -a.y, -a.z); }
		public static float3 operator *(float3 a, float b) { return new float3(a.x * b, a.y * b, a.z * b); }
		public static float3 operator *(float a, float3 b) { return b * a; }
		public static float3 operator /(float3 a, float b) { return new float3(a.x / b, a.y / b, a.z / b); }
		public static implicit operator float3(UnityEngine.Vector3 v) { return new float3(v.x, v.y, v.z); }
		public static implicit operator UnityEngine.Vector3(float3 v) { return new UnityEngine.Vector3(v.x, v.y, v.z); }

		public bool Equals(float3 other) { return x == other.x && y == other.y && z == other.z; }
		public override bool Equals(object o) { return o is float3 l_v && Equals(l_v); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("float3({0}f, {1}f, {2}f)", x, y, z); }
	}

	[Serializable]
	public struct float4 : IEquatable<float4>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public float4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static implicit operator float4(UnityEngine.Vector4 v) { return new float4(v.x, v.y, v.z, v.w); }
		public static implicit operator UnityEngine.Vector4(float4 v) { return new UnityEngine.Vector4(v.x, v.y, v.z, v.w); }

		public bool Equals(float4 other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
		public override bool Equals(object o) { return o is float4 l_v && Equals(l_v); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("float4({0}f, {1}f, {2}f, {3}f)", x, y, z, w); }
	}

	// Four float3 columns.
	[Serializable]
	public struct float3x4
	{
		public float3 c0;
		public float3 c1;
		public float3 c2;
		public float3 c3;

		public float3x4(float3 c0, float3 c1, float3 c2, float3 c3) { this.c0 = c0; this.c1 = c1; this.c2 = c2; this.c3 = c3; }

		/// <summary>
		/// The indexer is get-only and returns a copy, so a column cannot be changed through it. In
		/// Unity.Mathematics the indexer returns a reference to the column, so code like m[1].x = 5
		/// writes into the matrix.
		/// </summary>
		public float3 this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return c0;
					case 1: return c1;
					case 2: return c2;
					case 3: return c3;
					default: throw new ArgumentOutOfRangeException(nameof(index));
				}
			}
		}
	}

	[Serializable]
	public struct bool2 : IEquatable<bool2>
	{
		public bool x;
		public bool y;

		public bool2(bool x, bool y) { this.x = x; this.y = y; }

		public bool Equals(bool2 other) { return x == other.x && y == other.y; }
		public override bool Equals(object o) { return o is bool2 l_v && Equals(l_v); }
		public override int GetHashCode() { return (x ? 1 : 0) | (y ? 2 : 0); }
		public override string ToString() { return string.Format("bool2({0}, {1})", x, y); }
	}

	public static class math
	{
		public static int max(int x, int y) { return x > y ? x : y; }
		/// <summary>
		/// When y is NaN this returns NaN. Unity.Mathematics checks float.IsNaN(y) and returns x in
		/// that case, and its min does the same.
		/// </summary>
		public static float max(float x, float y) { return x > y ? x : y; }
		public static int min(int x, int y) { return x < y ? x : y; }
		public static float min(float x, float y) { return x < y ? x : y; }
		public static float abs(float x) { return Math.Abs(x); }
		/// <summary>
		/// Math.Abs throws OverflowException for int.MinValue. Unity.Mathematics computes abs as
		/// max(-x, x), which returns int.MinValue without throwing.
		/// </summary>
		public static int abs(int x) { return Math.Abs(x); }
		public static float sqrt(float x) { return (float)Math.Sqrt(x); }
		public static float pow(float x, float y) { return (float)Math.Pow(x, y); }
		public static float dot(float2 a, float2 b) { return a.x * b.x + a.y * b.y; }
		public static float dot(float3 a, float3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float length(float2 x) { return sqrt(dot(x, x)); }
		public static float length(float3 x) { return sqrt(dot(x, x)); }
		public static float distance(float2 x, float2 y) { return length(y - x); }
		public static float distance(float3 x, float3 y) { return length(y - x); }
		public static float2 normalize(float2 x) { return x / length(x); }
		public static float3 normalize(float3 x) { return x / length(x); }
	}
}
