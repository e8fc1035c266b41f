// Stand-in for UnityEngine.Mathf, Random (seedable, one shared generator), AnimationCurve and Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int value) => Math.Abs(value);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Max(params float[] values) => values.Length == 0 ? 0f : System.Linq.Enumerable.Max(values);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
	}

	public static partial class Random
	{
		/// <summary>
		/// Numbers come from System.Random, so a seed passed to InitState gives a different
		/// sequence from Unity's own generator, and seeded results will not match Unity's.
		/// </summary>
		private static System.Random s_random = new System.Random();

		public static void InitState(int seed)
		{
			s_random = new System.Random(seed);
		}

		// In [0, 1], both ends included.
		public static float value => (float)(s_random.Next() / (double)(int.MaxValue - 1));

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
			{
				return s_random.Next(minInclusive, maxExclusive);
			}
			return minInclusive > maxExclusive ? s_random.Next(maxExclusive, minInclusive) + 1 : minInclusive;
		}
	}

	public partial struct Keyframe
	{
		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[System.Serializable]
	public partial class AnimationCurve
	{
		private List<Keyframe> m_keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// A copy of the keys, sorted by time; setting replaces them all.
		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set
			{
				m_keys.Clear();
				foreach (Keyframe key in value ?? new Keyframe[0])
				{
					AddKey(key);
				}
			}
		}

		public int length => m_keys.Count;
		public Keyframe this[int index] => m_keys[index];

		public int AddKey(Keyframe key)
		{
			int index = m_keys.FindIndex(k => k.time >= key.time);
			if (index >= 0 && m_keys[index].time == key.time)
			{
				return -1;
			}
			index = index < 0 ? m_keys.Count : index;
			m_keys.Insert(index, key);
			return index;
		}

		// Cubic Hermite between the two keys around time, using their out- and in-tangents; constant beyond the ends.
		public float Evaluate(float time)
		{
			if (m_keys.Count == 0)
			{
				return 0f;
			}
			if (time <= m_keys[0].time)
			{
				return m_keys[0].value;
			}
			Keyframe last = m_keys[m_keys.Count - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = m_keys.FindIndex(k => k.time > time);
			Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, tangent, tangent), new Keyframe(timeEnd, valueEnd, tangent, tangent));
		}
	}
}
