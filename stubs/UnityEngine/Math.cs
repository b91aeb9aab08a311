// Stand-in for the Unity engine: vectors, rotations and the small math helpers the scripts call.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => (float)Math.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public void Normalize() { this = normalized; }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	// As in the engine, vectors closer than 1e-5 count as equal.
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
		t = Mathf.Clamp01(t);
		float ma = a.magnitude, mb = b.magnitude;
		if (ma < 1e-5f || mb < 1e-5f) return Lerp(a, b, t);
		Vector3 na = a / ma, nb = b / mb;
		float angle = (float)Math.Acos(Mathf.Clamp(Dot(na, nb), -1f, 1f));
		if (angle < 1e-4f) return Lerp(a, b, t);
		Vector3 axis = Cross(na, nb);
		if (axis.sqrMagnitude < 1e-10f) axis = Cross(na, Math.Abs(na.x) < 0.9f ? right : up);
		Vector3 dir = Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, axis) * na;
		return dir * (ma + (mb - ma) * t);
	}
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}

	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	public static Quaternion AngleAxis(float degrees, Vector3 axis) {
		axis.Normalize();
		double h = degrees * Mathf.Deg2Rad / 2;
		float s = (float)Math.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
	}

	// The engine turns around z first, then x, then y.
	public static Quaternion Euler(float x, float y, float z) =>
		AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

	public Vector3 eulerAngles {
		get {
			float m12 = 2 * (y * z - w * x), m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
			float m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
			float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1f, 1f)), ey, ez;
			if (Math.Abs(m12) < 0.9999f) {
				ey = (float)Math.Atan2(m02, m22);
				ez = (float)Math.Atan2(m10, m11);
			} else {
				ey = (float)Math.Atan2(-(2 * (x * z - w * y)), 1 - 2 * (y * y + z * z));
				ez = 0;
			}
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
	}

	// Angles come back in [0, 360); float noise just under 360 counts as 0.
	static float Wrap(float a) {
		a %= 360f;
		if (a < 0) a += 360f;
		return a >= 359.9995f ? 0f : a;
	}

	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float dot = Dot(a, b);
		if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
		float wa = 1 - t, wb = t;
		if (dot < 0.9995f) {
			double angle = Math.Acos(dot), s = Math.Sin(angle);
			wa = (float)(Math.Sin((1 - t) * angle) / s);
			wb = (float)(Math.Sin(t * angle) / s);
		}
		return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
	}

	static Quaternion Normalize(Quaternion q) {
		float m = (float)Math.Sqrt(Dot(q, q));
		return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
		from.Normalize(); to.Normalize();
		float dot = Vector3.Dot(from, to);
		if (dot < -0.999999f) {
			Vector3 axis = Vector3.Cross(from, Math.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up);
			return AngleAxis(180, axis);
		}
		Vector3 c = Vector3.Cross(from, to);
		return Normalize(new Quaternion(c.x, c.y, c.z, 1 + dot));
	}

	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		Vector3 f = forward.normalized;
		if (f == Vector3.zero) return identity;
		Vector3 r = Vector3.Cross(up, f);
		if (r.sqrMagnitude < 1e-10f) return FromToRotation(Vector3.forward, f);
		r.Normalize();
		Vector3 u = Vector3.Cross(f, r);
		float m00 = r.x, m11 = u.y, m22 = f.z, trace = m00 + m11 + m22;
		Quaternion q;
		if (trace > 0) {
			float s = (float)Math.Sqrt(trace + 1) * 2;
			q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
		} else if (m00 > m11 && m00 > m22) {
			float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
			q = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
		} else if (m11 > m22) {
			float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
			q = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
		} else {
			float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
			q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
		}
		return Normalize(q);
	}
}

public static class Mathf {
	public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
	public static int FloorToInt(float f) => (int)Math.Floor(f);
	public static int Min(int a, int b) => Math.Min(a, b);
	public static float Min(float a, float b) => Math.Min(a, b);
	public static float Abs(float f) => Math.Abs(f);
	public static float Sign(float f) => f >= 0 ? 1f : -1f;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0f, 1f);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct LayerMask {
	public int value;
	public static implicit operator int(LayerMask m) => m.value;
	public static implicit operator LayerMask(int v) => new LayerMask { value = v };
}

public struct RaycastHit {
	public Vector3 point;
}

public struct WheelHit {
	public Vector3 point, normal;
	public float sidewaysSlip;
}

/// <summary>
/// There are only two phases here, so Ended is 1; Unity also has Moved, Stationary and Canceled,
/// with Began at 0 and Ended at 3.
/// </summary>
public enum TouchPhase { Began, Ended }

public struct Touch {
	public Vector2 position;
	public TouchPhase phase;
}

/// <summary>
/// This enum has a single key, whereas Unity's KeyCode has many.
/// </summary>
public enum KeyCode { Escape }
}
