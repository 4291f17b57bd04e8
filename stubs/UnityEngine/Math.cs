// Stand-in for the Unity engine: vectors, rotations and the math helpers the scripts call, with the
// engine's conventions (y up, a positive yaw turns +z toward +x, angles in degrees, 0..360).
using System;
using System.Globalization;

namespace UnityEngine {
	
	public struct Vector3 {
		
		public float x, y, z;
		
		public Vector3 (float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}
		
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		
		/// <summary>
		/// Any index other than 0 or 1 gives z, unlike Unity, which throws for an index outside
		/// 0..2.
		/// </summary>
		public float this[int index] => index == 0 ? x : index == 1 ? y : z;
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// A zero vector gives NaN components here, unlike Unity, which returns the zero vector
		/// when the magnitude is tiny.
		/// </summary>
		public Vector3 normalized => this / magnitude;
		
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		
		public override string ToString () => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}
	
	public struct Quaternion {
		
		public float x, y, z, w;
		
		public Quaternion (float x, float y, float z, float w) {
			this.x = x; this.y = y; this.z = z; this.w = w;
		}
		
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		
		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			float half = angle * Mathf.Deg2Rad / 2;
			Vector3 v = axis.normalized * MathF.Sin(half);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}
		
		// The engine's order: z first, then x, then y.
		public static Quaternion Euler (float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));
		
		public static Quaternion Euler (Vector3 euler) => Euler(euler.x, euler.y, euler.z);
		
		public static Quaternion Inverse (Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		
		public Vector3 eulerAngles {
			get {
				float pitch = MathF.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1));
				float yaw = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float roll = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Wrap(pitch * Mathf.Rad2Deg), Wrap(yaw * Mathf.Rad2Deg), Wrap(roll * Mathf.Rad2Deg));
			}
		}
		
		private static float Wrap (float angle) {
			angle %= 360;
			if (angle < 0) angle += 360;
			return angle >= 360 ? 0 : angle;
		}
		
		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}
	
	public static class Mathf {
		
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;
		
		public static float Abs (float f) => Math.Abs(f);
		public static float Max (float a, float b) => Math.Max(a, b);
		public static float Clamp (float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Clamp01 (float value) => Math.Clamp(value, 0f, 1f);
		
		public static float MoveTowards (float current, float target, float maxDelta) =>
			Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
		
		// Interpolates along the shorter way round.
		public static float LerpAngle (float a, float b, float t) {
			float delta = ((b - a) % 360 + 540) % 360 - 180;
			return a + delta * Clamp01(t);
		}
	}
	
	public struct Color {
		
		public float r, g, b, a;
		
		public Color (float r, float g, float b, float a) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
		
		public static Color red => new Color(1, 0, 0, 1);
	}
}
