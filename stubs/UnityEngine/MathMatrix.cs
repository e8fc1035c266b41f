// Stand-in for UnityEngine.Matrix4x4: column-major 4x4 transform matrix.
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial struct Matrix4x4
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

		public float this[int row, int column]
		{
			get { return At(row + column * 4); }
			set { At(row + column * 4) = value; }
		}

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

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
	}
}
