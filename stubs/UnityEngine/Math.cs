// Stand-in for the Unity engine: vectors, quaternions, colours, rects, curves and the random
// numbers, with the math that the game's scripts call.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }
		public void Normalize() { this = normalized; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
		public static Vector3 MoveTowards(Vector3 a, Vector3 b, float step) {
			Vector3 d = b - a;
			return d.magnitude <= step ? b : a + d.normalized * step;
		}
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// <summary>Unity's order: around z, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		static Quaternion Axis(Vector3 a, float degrees) {
			float h = degrees * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
			return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h));
		}

		public Vector3 eulerAngles {
			get {
				float m23 = 2 * (y * z - w * x), m13 = 2 * (x * z + w * y), m33 = 1 - 2 * (x * x + y * y);
				float m21 = 2 * (x * y + w * z), m22 = 1 - 2 * (x * x + z * z);
				var e = new Vector3((float)Math.Asin(-Mathf.Clamp(m23, -1, 1)), (float)Math.Atan2(m13, m33), (float)Math.Atan2(m21, m22)) * Mathf.Rad2Deg;
				return new Vector3((e.x + 360) % 360, (e.y + 360) % 360, (e.z + 360) % 360);
			}
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
			Vector3 f = forward.normalized, r = Vector3.Cross(up, f).normalized;
			if (r.sqrMagnitude < 0.5f) r = Vector3.right;
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z;
			if (trace > 0) {
				float s = (float)Math.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z) {
				float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public override string ToString() { return string.Format("RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() { return string.Format("({0:0}, {1:0}, {2:0}, {3:0})", x, y, width, height); }
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180, Rad2Deg = 180 / (float)Math.PI;
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
		public static float MoveTowards(float a, float b, float step) { return Math.Abs(b - a) <= step ? b : a + Math.Sign(b - a) * step; }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random {
		static System.Random generator = new System.Random();
		/// <summary>
		/// Setting a seed starts a fresh System.Random, so a given seed yields a different sequence
		/// here than Unity's own generator gives for that seed.
		/// </summary>
		public static int seed { set { generator = new System.Random(value); } }
		/// <summary>
		/// NextDouble never returns 1, so this value lies in [0, 1), whereas Unity's Random.value
		/// can also return 1.
		/// </summary>
		public static float value { get { return (float)generator.NextDouble(); } }
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
		/// <summary>
		/// Because value stays below 1, the result never reaches max, while Unity's float Range
		/// includes max; with min 2, max 4 and value 0.5 this gives 3.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public struct Keyframe {
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Linear between its keys; outside them the wrap modes clamp, loop or ping-pong the time.</summary>
	public class AnimationCurve {
		public Keyframe[] keys;
		public WrapMode preWrapMode, postWrapMode;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float t) {
			float start = keys[0].time, length = keys[keys.Length - 1].time - start;
			var mode = t < start ? preWrapMode : postWrapMode;
			if (length > 0 && mode == WrapMode.Loop) t = start + ((t - start) % length + length) % length;
			else if (length > 0 && mode == WrapMode.PingPong) {
				float p = ((t - start) % (2 * length) + 2 * length) % (2 * length);
				t = start + (p > length ? 2 * length - p : p);
			}
			if (t <= start) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
}
