// Stand-in for UnityEngine.Matrix4x4: column-major 4x4 transform matrix.
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		// Stored column by column, so element i of the layout is [i % 4, i / 4].
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		[UnscopedRef]
		private ref float At(int index)
		{
			if ((uint)index > 15)
			{
				throw new IndexOutOfRangeException("Invalid matrix index!");
			}
			return ref Unsafe.Add(ref m00, index);
		}

		public float this[int index]
		{
			get { return At(index); }
			set { At(index) = value; }
		}

		public float this[int row, int column]
		{
			get { return At(row + column * 4); }
			set { At(row + column * 4) = value; }
		}

		public static Matrix4x4 zero => new Matrix4x4();
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public Vector4 GetColumn(int index) => new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);
		public Vector4 GetRow(int index) => new Vector4(this[index, 0], this[index, 1], this[index, 2], this[index, 3]);

		public void SetColumn(int index, Vector4 column)
		{
			for (int row = 0; row < 4; row++)
			{
				this[row, index] = column[row];
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = identity;
			m.SetColumn(0, (Vector4)(q * new Vector3(s.x, 0f, 0f)));
			m.SetColumn(1, (Vector4)(q * new Vector3(0f, s.y, 0f)));
			m.SetColumn(2, (Vector4)(q * new Vector3(0f, 0f, s.z)));
			m.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1f));
			return m;
		}

		public static Matrix4x4 Translate(Vector3 vector) => TRS(vector, Quaternion.identity, Vector3.one);
		public static Matrix4x4 Rotate(Quaternion q) => TRS(Vector3.zero, q, Vector3.one);
		public static Matrix4x4 Scale(Vector3 vector) => TRS(Vector3.zero, Quaternion.identity, vector);

		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 t = new Matrix4x4();
				for (int i = 0; i < 16; i++)
				{
					t[i / 4, i % 4] = this[i % 4, i / 4];
				}
				return t;
			}
		}

		// Gauss-Jordan elimination with partial pivoting; a singular matrix gives zero, as in Unity.
		public Matrix4x4 inverse
		{
			get
			{
				Matrix4x4 a = this, inv = identity;
				for (int c = 0; c < 4; c++)
				{
					int pivot = c;
					for (int r = c + 1; r < 4; r++)
					{
						if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c]))
						{
							pivot = r;
						}
					}
					if (Math.Abs(a[pivot, c]) < 1e-12f)
					{
						return zero;
					}
					for (int k = 0; k < 4; k++)
					{
						(a[c, k], a[pivot, k]) = (a[pivot, k], a[c, k]);
						(inv[c, k], inv[pivot, k]) = (inv[pivot, k], inv[c, k]);
					}
					float d = a[c, c];
					for (int k = 0; k < 4; k++)
					{
						a[c, k] /= d;
						inv[c, k] /= d;
					}
					for (int r = 0; r < 4; r++)
					{
						float f = a[r, c];
						if (r == c || f == 0f)
						{
							continue;
						}
						for (int k = 0; k < 4; k++)
						{
							a[r, k] -= f * a[c, k];
							inv[r, k] -= f * inv[c, k];
						}
					}
				}
				return inv;
			}
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector4 v = this * new Vector4(p.x, p.y, p.z, 1f);
			return new Vector3(v.x, v.y, v.z) / v.w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			Vector4 r = new Vector4();
			for (int row = 0; row < 4; row++)
			{
				r[row] = m[row, 0] * v.x + m[row, 1] * v.y + m[row, 2] * v.z + m[row, 3] * v.w;
			}
			return r;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 16; i++)
			{
				int row = i % 4, col = i / 4;
				r[i] = a[row, 0] * b[0, col] + a[row, 1] * b[1, col] + a[row, 2] * b[2, col] + a[row, 3] * b[3, col];
			}
			return r;
		}

		public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++)
			{
				if (!this[i].Equals(other[i]))
				{
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);
		public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));
	}
}
