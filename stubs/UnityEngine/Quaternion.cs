// Stand-in for UnityEngine.Quaternion (the engine is not available here): the members the game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		/// <summary>
		/// A rotation of z degrees about the z axis, then x about the x axis, then y about the y axis
		/// (Unity's order): q = qY * qX * qZ.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * (Math.PI / 360.0);
			double hy = y * (Math.PI / 360.0);
			double hz = z * (Math.PI / 360.0);
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qY * qX * qZ, multiplied out.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>A rotation of angle degrees about axis; identity if the axis is zero.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double length = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (length < 1e-5)
			{
				return identity;
			}
			double half = angle * (Math.PI / 360.0);
			double s = Math.Sin(half) / length;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		/// <summary>The angles (degrees, each 0..360) that Euler turns back into this rotation.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w;
				if (n < 1e-20)
				{
					return Vector3.zero;
				}
				double s = 2.0 / n;
				// The rotation matrix R = Ry * Rx * Rz; the entries that hold the angles.
				double r00 = 1.0 - s * ((double)y * y + (double)z * z);
				double r01 = s * ((double)x * y - (double)w * z);
				double r02 = s * ((double)x * z + (double)w * y);
				double r10 = s * ((double)x * y + (double)w * z);
				double r11 = 1.0 - s * ((double)x * x + (double)z * z);
				double r12 = s * ((double)y * z - (double)w * x);
				// R12 = -sin(x), and R10, R11 = cos(x) * (sin(z), cos(z)).
				double cosX = Math.Sqrt(r10 * r10 + r11 * r11);
				double ex = Math.Atan2(-r12, cosX);
				// Straight up or down (gimbal lock) only y + or - z is known: z is then 0.
				double ez = cosX < 1e-6 ? 0.0 : Math.Atan2(r10, r11);
				// y from R * Rz^-1 * Rx^-1 = Ry, so that it makes up for any error in z near the lock.
				double sx = Math.Sin(ex), cx = Math.Cos(ex);
				double sz = Math.Sin(ez), cz = Math.Cos(ez);
				double cosY = r00 * cz - r01 * sz;
				double sinY = (r00 * sz + r01 * cz) * sx + r02 * cx;
				double ey = Math.Atan2(sinY, cosY);
				return new Vector3(Degrees360(ex), Degrees360(ey), Degrees360(ez));
			}
		}

		static float Degrees360(double radians)
		{
			// Adding 0 turns -0 into 0.
			double d = radians * (180.0 / Math.PI) % 360.0 + 0.0;
			if (d < 0.0)
			{
				d += 360.0;
			}
			float f = (float)d;
			return f >= 360f ? 0f : f;
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			double n = (double)rotation.x * rotation.x + (double)rotation.y * rotation.y
				+ (double)rotation.z * rotation.z + (double)rotation.w * rotation.w;
			if (n < 1e-20)
			{
				return rotation;
			}
			return new Quaternion(
				(float)(-rotation.x / n),
				(float)(-rotation.y / n),
				(float)(-rotation.z / n),
				(float)(rotation.w / n));
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		/// <summary>The rotation rhs followed by the rotation lhs.</summary>
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>The point rotated by the rotation.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		/// <summary>Approximate, as Unity's: true when the dot product is above 1 - 1e-6.</summary>
		public static bool operator ==(Quaternion a, Quaternion b)
		{
			return Dot(a, b) > 0.999999f;
		}

		public static bool operator !=(Quaternion a, Quaternion b)
		{
			return !(a == b);
		}

		/// <summary>Exact, as Unity's Equals (the operator is the approximate one).</summary>
		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion q && Equals(q);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z, w);
		}

		public override string ToString()
		{
			return ToString("F5");
		}

		public string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ", " + w.ToString(format, c) + ")";
		}
	}
}
