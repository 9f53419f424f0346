// Stand-in for Unity's value types (UnityEngine): not Unity itself. Only the members that the
// project's scripts and the host call, each computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public void Set(float newX, float newY)
		{
			x = newX;
			y = newY;
		}

		public override string ToString()
		{
			// Unity pads each component to a fixed count of decimals, while this stub trims
			// trailing zeros, so new Vector2(1, 2) prints as (1, 2).
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		// Two decimals, and no "-0".
		static double Round(float f)
		{
			return Math.Round(f, 2) + 0.0;
		}

		// Unity's implicit conversions: w is 0 one way and dropped the other.
		public static implicit operator Vector4(Vector3 v)
		{
			return new Vector4(v.x, v.y, v.z, 0);
		}

		public static implicit operator Vector3(Vector4 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", Round(x), Round(y), Round(z));
		}
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public float this[int index]
		{
			// Here any other index, negative or above 3, gives w, and there is no setter. Unity's
			// indexer throws IndexOutOfRangeException outside 0 to 3 and can also be set.
			get { return index == 0 ? x : (index == 1 ? y : (index == 2 ? z : w)); }
		}
	}

	public struct Quaternion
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

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float fLength = axis.magnitude;
			if (fLength == 0)
			{
				return identity;
			}
			double dHalf = angle * Mathf.Deg2Rad / 2;
			float s = (float)Math.Sin(dHalf) / fLength;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(dHalf));
		}

		// Unity's order: about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		// A zero quaternion (as `new Quaternion ()` gives) stands for no rotation.
		internal Quaternion Normalized()
		{
			double n = Math.Sqrt(x * x + y * y + z * z + w * w);
			return n < 1e-6 ? identity : new Quaternion((float)(x / n), (float)(y / n), (float)(z / n), (float)(w / n));
		}

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix entries of q, read back in the order Euler builds it.
				float m02 = 2 * (x * z + w * y);
				float m22 = 1 - 2 * (x * x + y * y);
				float m12 = 2 * (y * z - w * x);
				float m10 = 2 * (x * y + w * z);
				float m11 = 1 - 2 * (x * x + z * z);
				float m00 = 1 - 2 * (y * y + z * z);
				float m20 = 2 * (x * z - w * y);
				float ex = (float)Math.Atan2(-m12, Math.Sqrt(m10 * m10 + m11 * m11));
				float ey, ez;
				if (Math.Abs(m12) < 0.9999f)
				{
					ey = (float)Math.Atan2(m02, m22);
					ez = (float)Math.Atan2(m10, m11);
				}
				else
				{
					ey = (float)Math.Atan2(-m20, m00);
					ez = 0;
				}
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
		}

		static float Wrap(float fAngle)
		{
			fAngle %= 360f;
			if (fAngle < 0)
			{
				fAngle += 360f;
			}
			return fAngle > 359.995f ? 0 : fAngle;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(p.x, p.y, p.z);
		}
	}

	public struct Matrix4x4
	{
		float[] m_arrColumns;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m_arrColumns = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
				return m;
			}
		}

		public void SetColumn(int index, Vector4 column)
		{
			if (m_arrColumns == null)
			{
				m_arrColumns = new float[16];
			}
			for (int iRow = 0; iRow < 4; iRow++)
			{
				m_arrColumns[index * 4 + iRow] = column[iRow];
			}
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			float[] r = new float[4];
			for (int iRow = 0; iRow < 4; iRow++)
			{
				for (int iColumn = 0; iColumn < 4; iColumn++)
				{
					r[iRow] += (m.m_arrColumns == null ? 0 : m.m_arrColumns[iColumn * 4 + iRow]) * v[iColumn];
				}
			}
			return new Vector4(r[0], r[1], r[2], r[3]);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }

		public override string ToString()
		{
			// Unity prints three fixed decimals, as RGBA(1.000, 1.000, 1.000, 1.000), while this
			// stub trims trailing zeros, so white prints as RGBA(1, 1, 1, 1).
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public void Set(float x, float y, float width, float height)
		{
			this = new Rect(x, y, width, height);
		}

		public float xMin { get { return x; } }

		public Vector2 position
		{
			get { return new Vector2(x, y); }
			set { x = value.x; y = value.y; }
		}

		public Vector2 size
		{
			get { return new Vector2(width, height); }
			set { width = value.x; height = value.y; }
		}

		public override string ToString()
		{
			// Unity prints each value with two fixed decimals, while here trailing zeros go, so
			// new Rect(0, 0, 10, 5) prints (x:0, y:0, width:10, height:5).
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:0.##}, y:{1:0.##}, width:{2:0.##}, height:{3:0.##})", x, y, width, height);
		}
	}
}
