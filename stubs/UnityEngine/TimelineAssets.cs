// Stand-in for UnityEngine.Timeline (Unity's Timeline package): timeline, track and clip assets and the playable that plays them.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// Only Blending is defined in this stub; Unity's ClipCaps also has None, Looping,
	/// Extrapolation, ClipIn, SpeedMultiplier and All.
	/// </summary>
	[Flags]
	public enum ClipCaps { Blending = 16 }

	public partial interface ITimelineClipAsset
	{
		ClipCaps clipCaps { get; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public partial class TrackColorAttribute : Attribute
	{
		/// <summary>
		/// The colour is dropped in this stub, unlike Unity, which keeps it in the attribute's
		/// color.
		/// </summary>
		public TrackColorAttribute(float r, float g, float b) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public partial class TrackClipTypeAttribute : Attribute
	{
		public readonly Type inspectedType;

		/// <summary>
		/// allowAutoCreate is ignored in this stub, unlike Unity, which keeps it in a field of the
		/// same name.
		/// </summary>
		public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate = true) { inspectedType = clipClass; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public partial class TrackBindingTypeAttribute : Attribute
	{
		public readonly Type type;

		public TrackBindingTypeAttribute(Type type) { this.type = type; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public partial class TrackMediaType : Attribute
	{
		public readonly TimelineAsset.MediaType m_MediaType;

		public TrackMediaType(TimelineAsset.MediaType mt) { m_MediaType = mt; }
	}

	public partial class TimelineAsset : PlayableAsset
	{
		public enum MediaType { Video = 3 }

		[SerializeField] List<TrackAsset> m_Tracks = new List<TrackAsset>();

		// The end of the last clip.
		public override double duration
		{
			// Only clip ends count in this stub; Unity also has a fixed-length duration mode that
			// overrides them.
			get
			{
				double d = 0;
				foreach (TrackAsset track in m_Tracks)
					foreach (TimelineClip clip in track.GetClips())
						d = Math.Max(d, clip.end);
				return d;
			}
		}

		public IEnumerable<TrackAsset> GetOutputTracks() { return m_Tracks; }

		public T CreateTrack<T>(string trackName) where T : TrackAsset
		{
			T track = CreateInstance<T>();
			track.name = trackName;
			m_Tracks.Add(track);
			return track;
		}

		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			ScriptPlayable<TimelinePlayable> root = ScriptPlayable<TimelinePlayable>.Create(graph);
			root.GetBehaviour().Build(this, graph, go);
			root.SetDuration(duration);
			return root;
		}
	}

	public abstract partial class TrackAsset : PlayableAsset
	{
		[SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();
		[SerializeField] bool m_Muted;

		public bool muted { get { return m_Muted; } set { m_Muted = value; } }
		public IEnumerable<TimelineClip> GetClips() { return m_Clips; }

		// A new clip of the asset type T, placed after the last clip (5 s long when the asset has no length).
		public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
		{
			T asset = CreateInstance<T>();
			double start = 0, length = asset.duration;
			foreach (TimelineClip c in m_Clips)
				start = Math.Max(start, c.end);
			TimelineClip clip = new TimelineClip { asset = asset, start = start, duration = double.IsInfinity(length) || length <= 0 ? 5 : length, displayName = typeof(T).Name };
			m_Clips.Add(clip);
			return clip;
		}

		public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
		{
			return Playable.Create(graph, inputCount);
		}

		public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver) { }

		public override Playable CreatePlayable(PlayableGraph graph, GameObject go) { return Playable.Null; }
	}

	// The track that holds clips of any PlayableAsset (the game's own clip assets go on one).
	public partial class PlayableTrack : TrackAsset { }

	[Serializable]
	public partial class TimelineClip
	{
		[SerializeField] double m_Start;
		[SerializeField] double m_Duration;
		[SerializeField] double m_ClipIn;
		[SerializeField] double m_TimeScale = 1;
		[SerializeField] double m_BlendInDuration;
		[SerializeField] double m_BlendOutDuration;
		[SerializeField] Object m_Asset;
		[SerializeField] string m_DisplayName;

		public double start { get { return m_Start; } set { m_Start = value; } }
		public double duration { get { return m_Duration; } set { m_Duration = value; } }
		public double end { get { return m_Start + m_Duration; } }
		public double clipIn { get { return m_ClipIn; } set { m_ClipIn = value; } }
		public double timeScale { get { return m_TimeScale; } set { m_TimeScale = value; } }
		public double blendInDuration { get { return m_BlendInDuration; } set { m_BlendInDuration = value; } }
		public double blendOutDuration { get { return m_BlendOutDuration; } set { m_BlendOutDuration = value; } }
		public Object asset { get { return m_Asset; } set { m_Asset = value; } }
		public string displayName { get { return m_DisplayName; } set { m_DisplayName = value; } }

		/// <summary>
		/// No extrapolation is applied in this stub, so times outside the clip map linearly, unlike
		/// Unity, which applies the clip's pre- and post-extrapolation modes.
		/// </summary>
		public double ToLocalTime(double time) { return (time - m_Start) * m_TimeScale + m_ClipIn; }

		// 0 outside the clip; ramps up over the blend-in and down over the blend-out.
		internal float Weight(double time)
		{
			if (time < m_Start || time >= end)
				return 0f;
			double w = 1;
			if (m_BlendInDuration > 0)
				w = Math.Min(w, (time - m_Start) / m_BlendInDuration);
			if (m_BlendOutDuration > 0)
				w = Math.Min(w, (end - time) / m_BlendOutDuration);
			return (float)Math.Max(w, 1e-3);
		}
	}

	// The root playable of a played timeline: per track a mixer with one input per clip; it switches the clips on and
	// off by the time and runs the behaviours' callbacks (Unity keeps a similar playable internal).
	internal sealed class TimelinePlayable : PlayableBehaviour
	{
		sealed class Run
		{
			internal TrackAsset track;
			internal Playable mixer;
			internal List<TimelineClip> clips;
			internal bool[] active;
		}

		readonly List<Run> m_Runs = new List<Run>();
		PlayableDirector m_Director;

		internal void Build(TimelineAsset timeline, PlayableGraph graph, GameObject go)
		{
			m_Director = go != null ? go.GetComponent<PlayableDirector>() : null;
			foreach (TrackAsset track in timeline.GetOutputTracks())
			{
				List<TimelineClip> clips = new List<TimelineClip>(track.GetClips());
				Playable mixer = track.CreateTrackMixer(graph, go, clips.Count);
				if (!mixer.IsValid())
					mixer = Playable.Create(graph, clips.Count);
				for (int i = 0; i < clips.Count; i++)
				{
					TimelineClip clip = clips[i];
					Playable input = clip.asset is IPlayableAsset asset ? asset.CreatePlayable(graph, go) : Playable.Null;
					if (!input.IsValid())
						input = Playable.Create(graph);
					input.SetDuration(clip.clipIn + clip.duration * clip.timeScale);
					mixer.ConnectInput(i, input, 0);
					// Overlapping clips of a blending clip type cross-fade over the overlap, as the editor sets them.
					if (clip.asset is ITimelineClipAsset caps && (caps.clipCaps & ClipCaps.Blending) != 0)
						foreach (TimelineClip other in clips)
							if (other != clip && other.start < clip.start && other.end > clip.start && other.end < clip.end)
							{
								clip.blendInDuration = Math.Max(clip.blendInDuration, other.end - clip.start);
								other.blendOutDuration = Math.Max(other.blendOutDuration, other.end - clip.start);
							}
				}
				m_Runs.Add(new Run { track = track, mixer = mixer, clips = clips, active = new bool[clips.Count] });
			}
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
			foreach (Run run in m_Runs)
				run.mixer.node.behaviour?.OnBehaviourPlay(run.mixer, info);
		}

		public override void OnBehaviourPause(Playable playable, FrameData info)
		{
			info.effectivePlayState = PlayState.Paused;
			foreach (Run run in m_Runs)
			{
				for (int i = 0; i < run.clips.Count; i++)
					if (run.active[i])
						SetActive(run, i, false, info);
				run.mixer.node.behaviour?.OnBehaviourPause(run.mixer, info);
			}
		}

		public override void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
			double time = playable.GetTime();
			foreach (Run run in m_Runs)
			{
				// Muted tracks are skipped frame by frame in this stub; Unity leaves them out of
				// the graph when it is built.
				if (run.track.muted)
					continue;
				object binding = m_Director != null ? m_Director.GetGenericBinding(run.track) : null;
				for (int i = 0; i < run.clips.Count; i++)
				{
					TimelineClip clip = run.clips[i];
					Playable input = run.mixer.GetInput(i);
					float weight = clip.Weight(time);
					run.mixer.SetInputWeight(i, weight);
					input.SetTime(clip.ToLocalTime(Math.Clamp(time, clip.start, clip.end)));
					FrameData clipInfo = info;
					clipInfo.weight = weight;
					clipInfo.effectivePlayState = weight > 0 ? PlayState.Playing : PlayState.Paused;
					if ((weight > 0) != run.active[i])
						SetActive(run, i, weight > 0, clipInfo);
					if (weight > 0)
					{
						input.node.behaviour?.PrepareFrame(input, clipInfo);
						input.node.behaviour?.ProcessFrame(input, clipInfo, binding);
					}
				}
				run.mixer.SetTime(time);
				run.mixer.node.behaviour?.PrepareFrame(run.mixer, info);
				run.mixer.node.behaviour?.ProcessFrame(run.mixer, info, binding);
			}
		}

		static void SetActive(Run run, int index, bool on, FrameData info)
		{
			Playable input = run.mixer.GetInput(index);
			run.active[index] = on;
			input.node.state = on ? PlayState.Playing : PlayState.Paused;
			if (on)
				input.node.behaviour?.OnBehaviourPlay(input, info);
			else
				input.node.behaviour?.OnBehaviourPause(input, info);
		}
	}
}
