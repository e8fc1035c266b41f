// Stand-in for Holoville.HOTween (the HOTween tween engine): HOTween.To, TweenParms (Prop, Ease, Loops), Tweener,
// EaseType, LoopType. Tweens move a float, Vector2, Vector3 or Color field/property over simulated time, driven
// each frame by a hidden "HOTween" object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseInQuad = 1, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic
	}

	/// <summary>
	/// HOTween also has LoopType.Incremental, which this stub lacks.
	/// </summary>
	public enum LoopType
	{
		Restart, Yoyo
	}

	public partial class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;

		public TweenParms Prop(string propName, object endVal)
		{
			props.Add(new KeyValuePair<string, object>(propName, endVal));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}
	}

	public partial class Tweener
	{
		class Prop
		{
			public FieldInfo field;
			public PropertyInfo property;
			public object from;
			public object to;
		}

		readonly List<Prop> m_props = new List<Prop>();
		readonly TweenParms m_parms;
		readonly float m_duration;
		float m_elapsed;

		public object target { get; private set; }
		public bool destroyed { get; private set; }

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			m_duration = duration;
			m_parms = parms;
			foreach (KeyValuePair<string, object> kv in parms.props)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
				Prop p = new Prop { field = target.GetType().GetField(kv.Key, flags), property = target.GetType().GetProperty(kv.Key, flags), to = kv.Value };
				p.from = p.property != null ? p.property.GetValue(target) : p.field.GetValue(target);
				m_props.Add(p);
			}
		}

		public void Kill()
		{
			destroyed = true;
		}

		// Advances by dt seconds and sets the properties; false once finished (or its target is gone).
		internal bool Update(float dt)
		{
			if (destroyed || (target is UnityEngine.Object uo && uo == null))
			{
				return false;
			}
			m_elapsed += dt;
			int cycle = m_duration > 0f ? (int)(m_elapsed / m_duration) : int.MaxValue;
			bool done = m_parms.loops >= 0 && cycle >= Math.Max(1, m_parms.loops);
			float t = done ? 1f : (m_elapsed - cycle * m_duration) / m_duration;
			if (done)
			{
				cycle = Math.Max(1, m_parms.loops) - 1;
			}
			if (m_parms.loopType == LoopType.Yoyo && cycle % 2 == 1)
			{
				t = 1f - t;
			}
			t = Ease(m_parms.ease, t);
			foreach (Prop p in m_props)
			{
				object value = Lerp(p.from, p.to, t);
				if (p.property != null)
				{
					p.property.SetValue(target, value);
				}
				else
				{
					p.field.SetValue(target, value);
				}
			}
			destroyed = done;
			return !done;
		}

		static float Ease(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return t * (2f - t);
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case EaseType.EaseInCubic: return t * t * t;
				case EaseType.EaseOutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
				case EaseType.EaseInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
				default: return t;
			}
		}

		static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		static object Lerp(object from, object to, float t)
		{
			if (from is float f)
			{
				return Lerp(f, Convert.ToSingle(to), t);
			}
			if (from is Vector2 a2 && to is Vector2 b2)
			{
				return new Vector2(Lerp(a2.x, b2.x, t), Lerp(a2.y, b2.y, t));
			}
			if (from is Vector3 a3 && to is Vector3 b3)
			{
				return new Vector3(Lerp(a3.x, b3.x, t), Lerp(a3.y, b3.y, t), Lerp(a3.z, b3.z, t));
			}
			if (from is Color ac && to is Color bc)
			{
				return new Color(Lerp(ac.r, bc.r, t), Lerp(ac.g, bc.g, t), Lerp(ac.b, bc.b, t), Lerp(ac.a, bc.a, t));
			}
			// Any other type (int, Rect, Quaternion, string and so on) is not interpolated: it
			// keeps its start value until the eased time reaches 1 and then takes the end value,
			// unlike HOTween, whose plugins tween these types.
			return t < 1f ? from : to;
		}
	}

	public static partial class HOTween
	{
		static readonly List<Tweener> s_tweeners = new List<Tweener>();
		static HOTweenRunner s_runner;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (s_runner == null)
			{
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_runner = go.AddComponent<HOTweenRunner>();
			}
			Tweener tweener = new Tweener(target, duration, parms);
			s_tweeners.Add(tweener);
			return tweener;
		}

		/// <summary>
		/// includeNestedTweens is ignored, as this stub has no sequences to nest tweens in.
		/// </summary>
		public static List<Tweener> GetTweenersByTarget(object target, bool includeNestedTweens)
		{
			return s_tweeners.FindAll(t => t.target == target && !t.destroyed);
		}

		internal static void Update(float dt)
		{
			foreach (Tweener tweener in s_tweeners.ToArray())
			{
				if (!tweener.Update(dt))
				{
					s_tweeners.Remove(tweener);
				}
			}
		}
	}

	internal class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
