// Stand-in for the Unity engine's value types and maths: Vector2, Vector3, Quaternion, Color,
// Rect, Mathf and Random, with the operators and conversions that the game's scripts use.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public static Vector2 one { get { return new Vector2 (1, 1); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }

		public float sqrMagnitude { get { return x * x + y * y; } }

		public static Vector2 Scale (Vector2 a, Vector2 b)
		{
			return new Vector2 (a.x * b.x, a.y * b.y);
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }

		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }

		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }

		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }

		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }

		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }

		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }

		public override bool Equals (object other) { return other is Vector2 && this == (Vector2)other; }

		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }

		public override string ToString () { return string.Format ("({0:F1}, {1:F1})", x, y); }
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }

		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static Vector3 Scale (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Distance (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return LerpUnclamped (a, b, Mathf.Clamp01 (t));
		}

		public static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t)
		{
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }

		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }

		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object other) { return other is Vector3 && this == (Vector3)other; }

		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }

		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion Euler (Vector3 euler)
		{
			return Euler (euler.x, euler.y, euler.z);
		}

		// Unity applies z, then x, then y.
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, new Vector3 (0, 1, 0)) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin (half);
			return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (half));
		}

		public static Quaternion Inverse (Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0)
				return identity;
			return new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public Vector3 eulerAngles {
			get {
				double sinx = 2 * (w * x - y * z);
				double ex = Math.Abs (sinx) >= 1 ? Math.Sign (sinx) * Math.PI / 2 : Math.Asin (sinx);
				double ey = Math.Atan2 (2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2 (2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3 (Deg (ex), Deg (ey), Deg (ez));
			}
			set { this = Euler (value); }
		}

		private static float Deg (double radians)
		{
			double d = radians * 180.0 / Math.PI;
			if (d < 0)
				d += 360;
			return (float)d;
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion (v.x, v.y, v.z, 0) * new Quaternion (-q.x, -q.y, -q.z, q.w);
			return new Vector3 (p.x, p.y, p.z);
		}

		public static bool operator == (Quaternion a, Quaternion b)
		{
			return Math.Abs (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.999999f;
		}

		public static bool operator != (Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals (object other) { return other is Quaternion && this == (Quaternion)other; }

		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode () ^ w.GetHashCode (); }
	}

	[Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }

		public static Color red { get { return new Color (1, 0, 0, 1); } }

		public static Color green { get { return new Color (0, 1, 0, 1); } }

		public static Color blue { get { return new Color (0, 0, 1, 1); } }

		public static Color yellow { get { return new Color (1, 0.921568632f, 0.0156862754f, 1); } }

		public static Color cyan { get { return new Color (0, 1, 1, 1); } }

		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f, 1); } }

		/// <summary>
		/// Compares every channel exactly, unlike Unity, whose Color equality treats colours a tiny
		/// distance apart as equal.
		/// </summary>
		public static bool operator == (Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }

		public static bool operator != (Color a, Color b) { return !(a == b); }

		public override bool Equals (object other) { return other is Color && this == (Color)other; }

		public override int GetHashCode () { return r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode (); }

		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

	}

	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs (float f) { return Math.Abs (f); }

		public static int Abs (int value) { return Math.Abs (value); }

		public static float Min (float a, float b) { return a < b ? a : b; }

		public static int Min (int a, int b) { return a < b ? a : b; }

		public static float Max (float a, float b) { return a > b ? a : b; }

		public static int Max (int a, int b) { return a > b ? a : b; }

		public static float Round (float f) { return (float)Math.Round (f); }

		public static int RoundToInt (float f) { return (int)Math.Round (f); }

		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }

		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }

		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }

		public static float Clamp01 (float value) { return Clamp (value, 0f, 1f); }

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }

	}

	public static class Random
	{
		private static System.Random generator = new System.Random ();
		private static readonly object gate = new object ();

		// The int form leaves out its maximum, as Unity's does.
		public static int Range (int min, int max)
		{
			if (max <= min)
				return min;
			lock (gate)
				return generator.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			lock (gate)
				return min + (float)generator.NextDouble () * (max - min);
		}

	}
}
