// Stands in for Unity's vector and colour types (Vector2, Vector3, Quaternion, Color, Rect), Mathf and Random.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2(0f, 0f); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public override string ToString() {
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")";
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0f) {
		}

		public static Vector3 zero {
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one {
			get { return new Vector3(1f, 1f, 1f); }
		}

		public static Vector3 up {
			get { return new Vector3(0f, 1f, 0f); }
		}

		public float sqrMagnitude {
			get { return x * x + y * y + z * z; }
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static bool operator ==(Vector3 a, Vector3 b) {
			return (a - b).sqrMagnitude < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) {
			return !(a == b);
		}

		/// <summary>
		/// Equals goes through the approximate ==, so vectors less than 1e-5 apart count as equal.
		/// Unity's Equals compares the components exactly and keeps the approximate test for ==
		/// only.
		/// </summary>
		public override bool Equals(object o) {
			return o is Vector3 && this == (Vector3)o;
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
		}

		public override string ToString() {
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity {
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		// Unity's order: around z, then x, then y (degrees).
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);
		}

		public static Quaternion Euler(Vector3 euler) {
			return Euler(euler.x, euler.y, euler.z);
		}

		static Quaternion Axis(float ax, float ay, float az, float degrees) {
			float half = degrees * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		public Vector3 eulerAngles {
			get {
				float sx = 2f * (w * x - y * z);
				float ex = Math.Abs(sx) >= 1f ? 90f * Math.Sign(sx) : (float)Math.Asin(sx) * Mathf.Rad2Deg;
				float ey = (float)Math.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y)) * Mathf.Rad2Deg;
				float ez = (float)Math.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z)) * Mathf.Rad2Deg;
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
		}

		static float Wrap(float degrees) {
			degrees %= 360f;
			return degrees < 0f ? degrees + 360f : degrees;
		}

		public static Quaternion Inverse(Quaternion q) {
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f) {
		}

		public static Color white {
			get { return new Color(1f, 1f, 1f, 1f); }
		}

		public override string ToString() {
			return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")";
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Rad2Deg = 180f / (float)Math.PI;

		public static int FloorToInt(float f) {
			return (int)Math.Floor(f);
		}

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Clamp(float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01(float value) {
			return Clamp(value, 0f, 1f);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		// Maximum excluded.
		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		// Maximum included.
		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}
