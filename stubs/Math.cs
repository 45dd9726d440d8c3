// Unity engine stand-in (not Unity's code): the math types that src/ calls, as Unity documents them.
using SN = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y) : this(x, y, 0) {}
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)System.Math.Sqrt(x*x + y*y + z*z); } }
		// A vector too short to scale gives zero, as in Unity.
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x+b.x, a.y+b.y, a.z+b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x-b.x, a.y-b.y, a.z-b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x*d, a.y*d, a.z*d); }
		public static Vector3 operator * (float d, Vector3 a) { return a*d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x/d, a.y/d, a.z/d); }
		// Equal within Unity's tolerance.
		public static bool operator == (Vector3 a, Vector3 b) { Vector3 d = a-b; return Dot(d, d) < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x*b.x, a.y*b.y, a.z*b.z); }
		public static float Dot (Vector3 a, Vector3 b) { return a.x*b.x + a.y*b.y + a.z*b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3(a.y*b.z - a.z*b.y, a.z*b.x - a.x*b.z, a.x*b.y - a.y*b.x); }
		public static float Distance (Vector3 a, Vector3 b) { return (a-b).magnitude; }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b-a)*Mathf.Clamp(t, 0f, 1f); }
		public override string ToString () { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
		internal SN.Vector3 N { get { return new SN.Vector3(x, y, z); } }
		internal static Vector3 From (SN.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		Quaternion (SN.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
		SN.Quaternion N { get { return new SN.Quaternion(x, y, z, w); } }
		public static Quaternion identity { get { return new Quaternion(SN.Quaternion.Identity); } }
		static SN.Quaternion Axis (float x, float y, float z, float deg) { return SN.Quaternion.CreateFromAxisAngle(new SN.Vector3(x, y, z), deg / Mathf.Rad2Deg); }
		// Unity turns about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z) { return new Quaternion(Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z)); }
		public static Quaternion Euler (Vector3 e) { return Euler(e.x, e.y, e.z); }
		public Vector3 eulerAngles { get {
			// From the rotation matrix R = Ry Rx Rz.
			float r02 = 2*(x*z + w*y), r10 = 2*(x*y + w*z), r11 = 1 - 2*(x*x + z*z), r12 = 2*(y*z - w*x), r22 = 1 - 2*(x*x + y*y);
			float ex = (float)System.Math.Asin(Mathf.Clamp(-r12, -1f, 1f)) * Mathf.Rad2Deg;
			float ey = Mathf.Atan2(r02, r22) * Mathf.Rad2Deg, ez = Mathf.Atan2(r10, r11) * Mathf.Rad2Deg;
			return new Vector3(Mathf.Repeat(ex, 360), Mathf.Repeat(ey, 360), Mathf.Repeat(ez, 360));
		} }
		public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
			Vector3 f = forward.normalized, r = Vector3.Cross(up, f).normalized, u = Vector3.Cross(f, r);
			return new Quaternion(SN.Quaternion.Normalize(SN.Quaternion.CreateFromRotationMatrix(new SN.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1))));
		}
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) { return new Quaternion(SN.Quaternion.Lerp(a.N, b.N, Mathf.Clamp(t, 0f, 1f))); }
		public static Quaternion operator * (Quaternion a, Quaternion b) { return new Quaternion(a.N * b.N); }
		public static Vector3 operator * (Quaternion q, Vector3 v) { return Vector3.From(SN.Vector3.Transform(v.N, q.N)); }
		internal Quaternion Inverse { get { return new Quaternion(SN.Quaternion.Inverse(N)); } }
		/// <summary>
		/// Prints the Euler angles here, whereas Unity's Quaternion.ToString prints the four
		/// components x, y, z and w.
		/// </summary>
		public override string ToString () { return eulerAngles.ToString(); }
	}

	public static class Mathf {
		public const float Rad2Deg = 57.29578f;
		public static float Abs (float f) { return System.Math.Abs(f); }
		public static float Atan2 (float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Repeat (float t, float length) { return t - (float)System.Math.Floor(t / length) * length; }
		public static int FloorToInt (float f) { return (int)System.Math.Floor(f); }
	}

	public struct Bounds {
		public Vector3 center, extents;
		public Bounds (Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
		public override string ToString () { return "Center: " + center + ", Extents: " + extents; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Random {
		static System.Random r = new System.Random();
		public static int Range (int min, int max) { return r.Next(min, max); }
	}
}
