/*
 * Clip asset of a VideoScriptPlayableTrack: it resolves the scene's VideoPlayer through the graph's
 * resolver and hands it, with the video to show and how early to prepare it, to a new
 * VideoPlayableBehaviour.
 */
using System;
using UnityEngine.Playables;
using UnityEngine.Video;

namespace UnityEngine.Timeline
{
	[Serializable]
	public class VideoScriptPlayableAsset : PlayableAsset
	{
		public ExposedReference<VideoPlayer> videoPlayer;
		public VideoClip videoClip;
		public double preloadTime = 0.3;

		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			ScriptPlayable<VideoPlayableBehaviour> playable = ScriptPlayable<VideoPlayableBehaviour>.Create(graph);
			VideoPlayableBehaviour behaviour = playable.GetBehaviour();
			behaviour.videoPlayer = videoPlayer.Resolve(graph.GetResolver());
			behaviour.videoClip = videoClip;
			behaviour.preloadTime = preloadTime;
			return playable;
		}
	}
}
