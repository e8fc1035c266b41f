// Stand-in for UnityEngine.Playables.PlayableDirector (Unity's Playables API): plays a PlayableAsset, such as a
// TimelineAsset, on the stand-in's simulated time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	// A MonoBehaviour here (a Behaviour in Unity) so that the stand-in's frame loop sends it Update and OnEnable/OnDisable.
	public partial class PlayableDirector : MonoBehaviour, IExposedPropertyTable
	{
		[SerializeField] PlayableAsset m_PlayableAsset;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] DirectorWrapMode m_WrapMode = DirectorWrapMode.None;
		[SerializeField] DirectorUpdateMode m_UpdateMode = DirectorUpdateMode.GameTime;
		[SerializeField] double m_InitialTime;
		// Bindings and exposed references as serialized lists, so that a cloned director points into the clone.
		[SerializeField] List<Object> m_BindingKeys = new List<Object>();
		[SerializeField] List<Object> m_BindingValues = new List<Object>();
		[SerializeField] List<PropertyName> m_ExposedNames = new List<PropertyName>();
		[SerializeField] List<Object> m_ExposedValues = new List<Object>();
		PlayableGraph m_Graph;
		Playable m_Root;
		double m_Time;
		PlayState m_State = PlayState.Paused;
		ulong m_FrameId;

		public event Action<PlayableDirector> played;
		public event Action<PlayableDirector> stopped;

		public PlayableAsset playableAsset { get { return m_PlayableAsset; } set { m_PlayableAsset = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public double time { get { return m_Time; } set { m_Time = value; } }
		public double duration { get { return m_PlayableAsset != null ? m_PlayableAsset.duration : 0; } }
		public PlayState state { get { return m_State; } }

		public void Play()
		{
			if (m_PlayableAsset == null || m_State == PlayState.Playing)
				return;
			if (!m_Graph.IsValid())
				Build();
			m_State = PlayState.Playing;
			m_Graph.Play();
			m_Root.node.behaviour?.OnBehaviourPlay(m_Root, Frame(0f));
			Process(0f);
			played?.Invoke(this);
		}

		public void Stop()
		{
			bool wasBuilt = m_Graph.IsValid();
			Halt();
			m_Time = m_InitialTime;
			if (wasBuilt)
				stopped?.Invoke(this);
		}

		public Object GetGenericBinding(Object key) { int i = m_BindingKeys.IndexOf(key); return i >= 0 ? m_BindingValues[i] : null; }

		public void SetReferenceValue(PropertyName id, Object value) { Set(m_ExposedNames, m_ExposedValues, id, value); }
		public Object GetReferenceValue(PropertyName id, out bool idValid) { int i = m_ExposedNames.IndexOf(id); idValid = i >= 0; return idValid ? m_ExposedValues[i] : null; }

		static void Set<K>(List<K> keys, List<Object> values, K key, Object value, bool remove = false)
		{
			int i = keys.IndexOf(key);
			if (i >= 0 && remove)
			{
				keys.RemoveAt(i);
				values.RemoveAt(i);
			}
			else if (i >= 0)
				values[i] = value;
			else if (!remove)
			{
				keys.Add(key);
				values.Add(value);
			}
		}

		void OnEnable()
		{
			if (m_PlayOnAwake)
				Play();
		}

		// Leaves the time as it is (RestorePlayableDirectorState reads it afterwards).
		void OnDisable()
		{
			Halt();
		}

		void OnDestroy()
		{
			Halt();
		}

		void Update()
		{
			if (m_State != PlayState.Playing || m_UpdateMode == DirectorUpdateMode.Manual)
				return;
			float dt = m_UpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
			double end = duration;
			m_Time += dt;
			if (m_Time < end)
			{
				Process(dt);
				return;
			}
			double over = m_Time - end;
			m_Time = end;
			Process(dt);
			// If the wrap mode is Loop but the length is 0, or the value is neither Loop nor None
			// (Unity's Hold has no member here), the time stays at the end while the director
			// keeps playing, so every frame processes the end again.
			if (m_WrapMode == DirectorWrapMode.Loop && end > 0)
			{
				m_Time = over % end;
				Process(0f);
			}
			else if (m_WrapMode == DirectorWrapMode.None)
				Stop();
		}

		void Build()
		{
			m_Graph = PlayableGraph.Create(name);
			m_Graph.SetResolver(this);
			m_Root = m_PlayableAsset.CreatePlayable(m_Graph, gameObject);
			if (!m_Root.IsValid())
				m_Root = Playable.Create(m_Graph);
		}

		// Pauses the behaviours and stops the graph; destroys it unless only pausing.
		void Halt(bool destroy = true)
		{
			if (!m_Graph.IsValid())
				return;
			if (m_State == PlayState.Playing)
			{
				m_State = PlayState.Paused;
				FrameData info = Frame(0f);
				info.effectivePlayState = PlayState.Paused;
				m_Root.node.behaviour?.OnBehaviourPause(m_Root, info);
			}
			m_Graph.Stop();
			if (destroy)
			{
				m_Graph.Destroy();
				m_Graph = default;
				m_Root = Playable.Null;
			}
		}

		FrameData Frame(float dt)
		{
			return new FrameData { frameId = ++m_FrameId, deltaTime = dt, weight = 1f, effectivePlayState = m_State };
		}

		void Process(float dt)
		{
			m_Root.SetTime(m_Time);
			FrameData info = Frame(dt);
			m_Root.node.behaviour?.PrepareFrame(m_Root, info);
			m_Root.node.behaviour?.ProcessFrame(m_Root, info, null);
		}
	}
}
