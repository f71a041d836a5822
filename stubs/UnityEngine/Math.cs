// A plain stand-in for the Unity engine, not Unity itself: vectors, rotations, bounds and the
// maths and random numbers the game calls.
namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one {
			get { return new Vector3(1, 1, 1); }
		}

		public float magnitude {
			get { return (float)System.Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float f) {
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}
	}

	/// <summary>
	/// A rotation kept as its Euler angles in degrees.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion identity {
			get { return new Quaternion(); }
		}

		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}

		public Vector3 min {
			get { return center - size * 0.5f; }
		}

		public Vector3 max {
			get { return center + size * 0.5f; }
		}

		/// <summary>
		/// True for a point inside the box or on its faces.
		/// </summary>
		public bool Contains(Vector3 point) {
			return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
		}
	}

	public static class Mathf {
		public static float Abs(float f) {
			return System.Math.Abs(f);
		}

		public static float Max(float a, float b) {
			return System.Math.Max(a, b);
		}

		public static int Max(int a, int b) {
			return System.Math.Max(a, b);
		}

		public static int RoundToInt(float f) {
			return (int)System.Math.Round(f);
		}

		/// <summary>
		/// Interpolates from a to b, with t held within 0..1.
		/// </summary>
		public static float Lerp(float a, float b, float t) {
			t = System.Math.Clamp(t, 0, 1);
			return a + (b - a) * t;
		}

		/// <summary>
		/// Wraps t into 0..length.
		/// </summary>
		public static float Repeat(float t, float length) {
			return t - (float)System.Math.Floor(t / length) * length;
		}

		/// <summary>
		/// Runs t up from 0 to length and back down, over and over.
		/// </summary>
		public static float PingPong(float t, float length) {
			float repeated = t - (float)System.Math.Floor(t / (length * 2)) * length * 2;
			return length - System.Math.Abs(repeated - length);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static float value {
			get { return (float)random.NextDouble(); }
		}

		/// <summary>
		/// A whole number from min up to max, max excluded.
		/// </summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}
	}
}
