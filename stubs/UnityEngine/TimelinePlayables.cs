// Stand-in for UnityEngine.Playables (Unity's Playables API): graphs of playables whose behaviours get callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }

	/// <summary>
	/// Unity also has Hold, numbered 0, which this stub lacks.
	/// </summary>
	public enum DirectorWrapMode { Loop = 1, None }

	/// <summary>
	/// Unity also has DSPClock, numbered 0, which this stub lacks.
	/// </summary>
	public enum DirectorUpdateMode { GameTime = 1, UnscaledGameTime, Manual }

	// One node of a graph; Playable and ScriptPlayable<T> are handles on it.
	internal sealed partial class PlayableNode
	{
		internal PlayableGraph graph;
		internal IPlayableBehaviour behaviour;
		internal List<PlayableNode> inputs = new List<PlayableNode>();
		internal List<float> weights = new List<float>();
		internal double time, duration = double.PositiveInfinity;
		internal PlayState state = PlayState.Playing;
	}

	public partial struct PlayableHandle
	{
		internal PlayableNode node;
	}

	public partial interface IPlayable
	{
		PlayableHandle GetHandle();
	}

	public partial interface IPlayableBehaviour
	{
		void OnGraphStart(Playable playable);
		void OnGraphStop(Playable playable);
		void OnPlayableCreate(Playable playable);
		void OnPlayableDestroy(Playable playable);
		void OnBehaviourPlay(Playable playable, FrameData info);
		void OnBehaviourPause(Playable playable, FrameData info);
		void PrepareFrame(Playable playable, FrameData info);
		void ProcessFrame(Playable playable, FrameData info, object playerData);
	}

	public partial interface IPlayableAsset
	{
		double duration { get; }
		Playable CreatePlayable(PlayableGraph graph, GameObject owner);
	}

	public partial struct FrameData
	{
		public ulong frameId { get; internal set; }
		public float deltaTime { get; internal set; }
		public float weight { get; internal set; }
		public PlayState effectivePlayState { get; internal set; }
	}

	public partial struct Playable : IPlayable, IEquatable<Playable>
	{
		internal PlayableNode node;

		internal Playable(PlayableNode n) { node = n; }

		public static Playable Null { get { return new Playable(); } }

		public static Playable Create(PlayableGraph graph, int inputCount = 0) { return new Playable(graph.AddNode(null, inputCount)); }

		public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }

		public bool Equals(Playable other) { return node == other.node; }
	}

	public partial struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
	{
		internal PlayableNode node;

		public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) { return Create(graph, null, inputCount); }

		public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
		{
			T behaviour = template is ICloneable c ? (T)c.Clone() : new T();
			return new ScriptPlayable<T> { node = graph.AddNode(behaviour, inputCount) };
		}

		public T GetBehaviour() { return node?.behaviour as T; }

		public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }

		public bool Equals(ScriptPlayable<T> other) { return node == other.node; }

		public static implicit operator Playable(ScriptPlayable<T> p) { return new Playable(p.node); }

		public static explicit operator ScriptPlayable<T>(Playable p)
		{
			if (p.node != null && !(p.node.behaviour is T))
				throw new InvalidCastException("Playable is not a ScriptPlayable<" + typeof(T).Name + ">");
			return new ScriptPlayable<T> { node = p.node };
		}
	}

	public static partial class PlayableExtensions
	{
		static PlayableNode N<U>(U p) where U : struct, IPlayable { return p.GetHandle().node; }

		public static bool IsValid<U>(this U p) where U : struct, IPlayable { return N(p) != null; }
		public static PlayableGraph GetGraph<U>(this U p) where U : struct, IPlayable { return N(p).graph; }
		public static int GetInputCount<U>(this U p) where U : struct, IPlayable { return N(p).inputs.Count; }
		public static Playable GetInput<U>(this U p, int index) where U : struct, IPlayable { return new Playable(N(p).inputs[index]); }
		public static float GetInputWeight<U>(this U p, int index) where U : struct, IPlayable { return N(p).weights[index]; }
		public static void SetInputWeight<U>(this U p, int index, float weight) where U : struct, IPlayable { N(p).weights[index] = weight; }
		public static double GetTime<U>(this U p) where U : struct, IPlayable { return N(p).time; }
		public static void SetTime<U>(this U p, double value) where U : struct, IPlayable { N(p).time = value; }
		public static double GetDuration<U>(this U p) where U : struct, IPlayable { return N(p).duration; }
		public static void SetDuration<U>(this U p, double value) where U : struct, IPlayable { N(p).duration = value; }

		public static void SetInputCount<U>(this U p, int count) where U : struct, IPlayable
		{
			PlayableNode n = N(p);
			while (n.inputs.Count < count) { n.inputs.Add(null); n.weights.Add(0f); }
			if (n.inputs.Count > count) { n.inputs.RemoveRange(count, n.inputs.Count - count); n.weights.RemoveRange(count, n.weights.Count - count); }
		}

		/// <summary>
		/// sourceOutputIndex is ignored because nodes in this stub keep no outputs, unlike Unity,
		/// where the source's output port is connected.
		/// </summary>
		public static void ConnectInput<U, V>(this U p, int inputIndex, V source, int sourceOutputIndex, float weight = 0f) where U : struct, IPlayable where V : struct, IPlayable
		{
			PlayableNode n = N(p);
			if (inputIndex >= n.inputs.Count)
				p.SetInputCount(inputIndex + 1);
			n.inputs[inputIndex] = N(source);
			n.weights[inputIndex] = weight;
		}
	}

	public partial struct PlayableGraph
	{
		// Graph state; a struct handle on it like Unity's.
		internal sealed class Data
		{
			internal List<PlayableNode> nodes = new List<PlayableNode>();
			internal IExposedPropertyTable resolver;
			internal bool playing;
		}

		internal Data data;

		/// <summary>
		/// The name is dropped in this stub, unlike Unity, which keeps it as the graph's editor
		/// name.
		/// </summary>
		public static PlayableGraph Create(string name = null) { return new PlayableGraph { data = new Data() }; }

		public bool IsValid() { return data != null; }
		public IExposedPropertyTable GetResolver() { return data.resolver; }
		public void SetResolver(IExposedPropertyTable resolver) { data.resolver = resolver; }

		internal PlayableNode AddNode(IPlayableBehaviour behaviour, int inputCount)
		{
			PlayableNode n = new PlayableNode { graph = this, behaviour = behaviour };
			for (int i = 0; i < inputCount; i++) { n.inputs.Add(null); n.weights.Add(0f); }
			data.nodes.Add(n);
			behaviour?.OnPlayableCreate(new Playable(n));
			return n;
		}

		/// <summary>
		/// A playing graph is not evaluated on its own in this stub, unlike Unity, where a playing
		/// graph is evaluated every frame: Play only sets the flag and sends OnGraphStart, and
		/// PlayableDirector drives the frames itself.
		/// </summary>
		public void Play()
		{
			if (data.playing)
				return;
			data.playing = true;
			foreach (PlayableNode n in data.nodes.ToArray())
				n.behaviour?.OnGraphStart(new Playable(n));
		}

		public void Stop()
		{
			if (!data.playing)
				return;
			data.playing = false;
			foreach (PlayableNode n in data.nodes.ToArray())
				n.behaviour?.OnGraphStop(new Playable(n));
		}

		/// <summary>
		/// After Destroy, IsValid stays true for every copy of this handle because data is kept,
		/// unlike Unity, where a destroyed graph is invalid; PlayableDirector resets its own copy
		/// to default.
		/// </summary>
		public void Destroy()
		{
			if (data == null)
				return;
			Stop();
			foreach (PlayableNode n in data.nodes.ToArray())
				n.behaviour?.OnPlayableDestroy(new Playable(n));
			data.nodes.Clear();
		}
	}

	public abstract partial class PlayableBehaviour : IPlayableBehaviour, ICloneable
	{
		public virtual void OnGraphStart(Playable playable) { }
		public virtual void OnGraphStop(Playable playable) { }
		public virtual void OnPlayableCreate(Playable playable) { }
		public virtual void OnPlayableDestroy(Playable playable) { }
		public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
		public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
		public virtual void PrepareFrame(Playable playable, FrameData info) { }
		public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
		public virtual object Clone() { return MemberwiseClone(); }
	}

	public abstract partial class PlayableAsset : ScriptableObject, IPlayableAsset
	{
		public virtual double duration { get { return double.PositiveInfinity; } }
		public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
	}
}

namespace UnityEngine
{
	public partial interface IExposedPropertyTable
	{
		Object GetReferenceValue(PropertyName id, out bool idValid);
	}

	public partial interface IPropertyCollector { }

	[Serializable]
	public partial struct ExposedReference<T> where T : Object
	{
		public PropertyName exposedName;
		public Object defaultValue;

		public T Resolve(IExposedPropertyTable resolver)
		{
			if (resolver != null)
			{
				Object value = resolver.GetReferenceValue(exposedName, out bool valid);
				if (valid)
					return value as T;
			}
			return defaultValue as T;
		}
	}

	// Unity keeps a hash; the stand-in keeps the name.
	[Serializable]
	public partial struct PropertyName : IEquatable<PropertyName>
	{
		[SerializeField] string m_Name;

		public PropertyName(string name) { m_Name = name ?? ""; }
		public static implicit operator PropertyName(string name) { return new PropertyName(name); }
		public bool Equals(PropertyName other) { return (m_Name ?? "") == (other.m_Name ?? ""); }
		public override bool Equals(object other) { return other is PropertyName p && Equals(p); }
		public override int GetHashCode() { return (m_Name ?? "").GetHashCode(); }
		public override string ToString() { return m_Name ?? ""; }
	}
}
