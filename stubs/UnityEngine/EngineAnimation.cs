// Stand-in for UnityEngine's legacy Animation (AnimationClip, AnimationState, WrapMode, PlayMode, QueueMode) and the
// Animator (RuntimeAnimatorController, AnimatorStateInfo). Nothing moves: a clip is a name and a length, and a
// playing state runs for that length of simulated (scaled) time. An Animator's controller is data: a list of
// StandIn.AnimatorStateData; the current state is the first whose bool/trigger conditions all hold.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity also declares Default (0), and Once and Clamp (both 1). Advance stops a clip at its
	/// end when its wrap mode is left at 0 or set to any value other than these three.
	/// </summary>
	public enum WrapMode { Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public partial class Motion : Object { }

	// A clip: give it a name and a length (seconds); WrapMode.Loop keeps it playing.
	public partial class AnimationClip : Motion
	{
		[SerializeField] float m_length = 1f;
		[SerializeField] WrapMode m_wrapMode;

		public float length { get { return m_length; } set { m_length = value; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
	}

	// Its time runs on Time.time times speed while enabled; a clip that does not loop stops at its end.
	public partial class AnimationState
	{
		float m_time;
		float m_stamp;
		float m_speed = 1f;
		bool m_enabled;
		internal float endedAt;

		public AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
		public bool enabled { get { Advance(); return m_enabled; } set { Advance(); m_enabled = value; } }
		public float speed { get { return m_speed; } set { Advance(); m_speed = value; } }
		public float time { get { Advance(); return m_time; } set { Advance(); m_time = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }

		void Advance()
		{
			float now = Time.time;
			if (m_enabled)
			{
				m_time += (now - m_stamp) * m_speed;
				bool holds = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
				if (!holds && m_speed > 0f && m_time >= length)
				{
					endedAt = now - (m_time - length) / m_speed;
					m_enabled = false;
					m_time = 0f;
				}
			}
			m_stamp = now;
		}

		internal void Start(float at)
		{
			Advance();
			m_time = 0f;
			m_enabled = true;
			m_stamp = at;
		}
	}

	public partial class Animation : Behaviour
	{
		[SerializeField] List<AnimationClip> m_clips = new List<AnimationClip>();
		[SerializeField] List<string> m_names = new List<string>();
		[SerializeField] AnimationClip m_clip;
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		readonly List<string> m_queue = new List<string>();

		public AnimationClip clip
		{
			get { return m_clip; }
			set
			{
				m_clip = value;
				if (value != null && this[value.name] == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				int index = m_names.IndexOf(name);
				if (!m_states.TryGetValue(name ?? string.Empty, out state) && index >= 0 && m_clips[index] != null)
				{
					state = m_states[name] = new AnimationState(m_clips[index], name);
				}
				return index >= 0 ? state : null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_clips.Add(clip);
			m_names.Add(newName);
		}

		public void RemoveClip(string clipName)
		{
			int index = m_names.IndexOf(clipName);
			if (index >= 0)
			{
				m_clips.RemoveAt(index);
				m_names.RemoveAt(index);
				m_states.Remove(clipName);
			}
		}

		public int GetClipCount() { return m_clips.Count; }

		public AnimationClip GetClip(string name)
		{
			int index = m_names.IndexOf(name);
			return index >= 0 ? m_clips[index] : null;
		}

		IEnumerable<AnimationState> States()
		{
			foreach (string name in m_names.ToArray())
			{
				yield return this[name];
			}
		}

		// Advances the states; when none plays any more, the first queued one starts where the last one ended.
		void Refresh()
		{
			float lastEnd = float.MinValue;
			foreach (AnimationState state in States())
			{
				if (state.enabled)
				{
					return;
				}
				lastEnd = Math.Max(lastEnd, state.endedAt);
			}
			if (m_queue.Count > 0)
			{
				AnimationState next = this[m_queue[0]];
				m_queue.RemoveAt(0);
				next.Start(Math.Max(lastEnd, 0f));
				Refresh();
			}
		}

		public bool isPlaying
		{
			get
			{
				Refresh();
				foreach (AnimationState state in States())
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			Refresh();
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool Play() { return m_clip != null && Play(m_clip.name); }

		// Stops the others; a state that is already playing goes on without rewinding (as in Unity).
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			// The play mode is not read: every other state is stopped, since there are no layers
			// to tell apart.
			AnimationState target = this[animation];
			if (target == null)
			{
				return false;
			}
			m_queue.Clear();
			foreach (AnimationState state in States())
			{
				if (state != target)
				{
					state.enabled = false;
					state.time = 0f;
				}
			}
			if (!target.enabled)
			{
				target.Start(Time.time);
			}
			return true;
		}

		/// <summary>
		/// fadeLength is ignored and the clip switches at once, where Unity blends the weights over
		/// that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state != null && queue == QueueMode.PlayNow)
			{
				Play(animation, mode);
			}
			else if (state != null)
			{
				m_queue.Add(animation);
				Refresh();
			}
			return state;
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			return PlayQueued(animation, queue, mode);
		}

		public void Stop()
		{
			m_queue.Clear();
			foreach (AnimationState state in States())
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState state in States())
			{
				state.time = 0f;
			}
		}

		/// <summary>
		/// Sample does nothing here, because there are no animated values to apply; Unity writes
		/// the current states onto the objects.
		/// </summary>
		public void Sample() { }
	}

	public partial class RuntimeAnimatorController : Object
	{
		public List<StandIn.AnimatorStateData> states = new List<StandIn.AnimatorStateData>();
	}

	public partial struct AnimatorStateInfo
	{
		readonly StandIn.AnimatorStateData m_state;
		readonly float m_time;

		internal AnimatorStateInfo(StandIn.AnimatorStateData state, float time)
		{
			m_state = state;
			m_time = time;
		}

		public bool IsTag(string tag) { return m_state != null && m_state.tag == tag; }
	}

	public partial class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_controller;
		readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		readonly HashSet<string> m_triggers = new HashSet<string>();
		StandIn.AnimatorStateData m_current;
		float m_enteredAt;
		bool m_hold;

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_controller; } set { m_controller = value; m_current = null; } }
		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) { m_parameters[name] = value; }
		public bool GetBool(string name) { object v; return m_parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetTrigger(string name) { m_triggers.Add(name); }

		/// <summary>
		/// layerIndex is not read: one current state covers the whole controller, unlike Unity,
		/// which keeps a separate state per layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Evaluate();
			return new AnimatorStateInfo(m_current, (Time.time - m_enteredAt) * speed);
		}

		bool Holds(string condition)
		{
			return condition.StartsWith("!") ? !GetBool(condition.Substring(1)) : GetBool(condition) || m_triggers.Contains(condition);
		}

		void Evaluate()
		{
			if (m_controller == null || (m_hold && m_current != null && !m_current.loop && (Time.time - m_enteredAt) * speed < m_current.length))
			{
				return;
			}
			StandIn.AnimatorStateData next = m_controller.states.Find(s => s.conditions == null || Array.TrueForAll(s.conditions, Holds));
			if (next != m_current)
			{
				bool triggered = next != null && next.conditions != null && Array.FindAll(next.conditions, c => m_triggers.Remove(c)).Length > 0;
				Enter(next, triggered, Time.time);
			}
			else
			{
				m_hold = false;
			}
		}

		void Enter(StandIn.AnimatorStateData state, bool hold, float at)
		{
			m_current = state;
			m_hold = hold;
			m_enteredAt = at;
		}
	}
}

namespace UnityEngine.StandIn
{
	// One state of an Animator's controller: it is current when each condition holds ("Show": bool Show is true or
	// trigger Show is set; "!Show": bool Show is false). Entering consumes the triggers named in its conditions.
	[Serializable]
	public partial class AnimatorStateData
	{
		public string name;
		public string tag;
		public float length = 1f;
		public bool loop;
		public string[] conditions;
	}
}
