// Stand-in for the Unity engine, written for this project: plain vector, rotation, matrix and rectangle math.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		// Equal when closer than 1e-5, as the engine compares vectors.
		public static bool operator ==(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).Sq() < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		internal float Sq() => x * x + y * y + z * z;
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return t >= 1 ? b : a + (b - a) * t;
		}

		// Turns the direction along the arc between a and b while the length moves linearly; t is clamped.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			if (t >= 1) return b;
			if (t <= 0) return a;
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1e-6f || mb < 1e-6f) return Lerp(a, b, t);
			Vector3 ua = a / ma, ub = b / mb;
			float dot = Mathf.Clamp(Dot(ua, ub), -1, 1);
			double angle = Math.Acos(dot);
			if (angle < 1e-5) return Lerp(a, b, t);
			Vector3 dir;
			if (Math.PI - angle < 1e-4)
			{
				// Opposite directions: turn about an axis square to a (up first).
				Vector3 n = Cross(ua, new Vector3(0, 1, 0));
				if (n.Sq() < 1e-8f) n = Cross(ua, new Vector3(1, 0, 0));
				n = n / n.magnitude;
				Vector3 w = Cross(n, ua);
				dir = ua * (float)Math.Cos(angle * t) + w * (float)Math.Sin(angle * t);
			}
			else
			{
				double s = Math.Sin(angle);
				dir = ua * (float)(Math.Sin((1 - t) * angle) / s) + ub * (float)(Math.Sin(t * angle) / s);
			}
			return dir * (ma + (mb - ma) * t);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// Degrees; turns about z, then x, then y, as the engine does.
		public static Quaternion Euler(float x, float y, float z)
		{
			double r = Math.PI / 360;
			Quaternion qx = new Quaternion((float)Math.Sin(x * r), 0, 0, (float)Math.Cos(x * r));
			Quaternion qy = new Quaternion(0, (float)Math.Sin(y * r), 0, (float)Math.Cos(y * r));
			Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(z * r), (float)Math.Cos(z * r));
			return qy * qx * qz;
		}
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		internal Quaternion Inverse() => new Quaternion(-x, -y, -z, w);

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (t >= 1) return b;
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			float ka = 1 - t, kb = t;
			if (dot < 0.9995f)
			{
				double angle = Math.Acos(dot), s = Math.Sin(angle);
				ka = (float)(Math.Sin((1 - t) * angle) / s);
				kb = (float)(Math.Sin(t * angle) / s);
			}
			Quaternion q = new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	// Only the first two rows are kept: the GUI maps 2D points through it.
	public struct Matrix4x4
	{
		internal float m00, m01, m03, m10, m11, m13;
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1 };
		/// <summary>
		/// Keeps only the x and y of pos and of the rotated, scaled x and y axes, so depth and the
		/// scale's z have no effect, unlike Unity's full 4x4 matrix.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0);
			return new Matrix4x4 { m00 = cx.x, m10 = cx.y, m01 = cy.x, m11 = cy.y, m03 = pos.x, m13 = pos.y };
		}
		internal Vector2 Map(float x, float y) => new Vector2(m00 * x + m01 * y + m03, m10 * x + m11 * y + m13);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		/// <summary>
		/// Internal here, so game scripts cannot call it; Unity's Mathf.Clamp01 is public.
		/// </summary>
		internal static float Clamp01(float v) => Clamp(v, 0, 1);
	}
}
