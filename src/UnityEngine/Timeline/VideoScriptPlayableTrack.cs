/*
 * Video track that accepts VideoScriptPlayableAsset clips. It builds a
 * VideoSchedulerPlayableBehaviour mixer and hands it the PlayableDirector on the owner object and
 * this track's clips, so each clip can be scheduled against director time.
 */
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	[Serializable]
	[TrackClipType(typeof(VideoScriptPlayableAsset))]
	[TrackMediaType(TimelineAsset.MediaType.Video)]
	[TrackColor(0.008f, 0.698f, 0.655f)]
	public class VideoScriptPlayableTrack : TrackAsset
	{
		public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
		{
			PlayableDirector ownerDirector = go.GetComponent<PlayableDirector>();
			ScriptPlayable<VideoSchedulerPlayableBehaviour> mixer = ScriptPlayable<VideoSchedulerPlayableBehaviour>.Create(graph, inputCount);
			VideoSchedulerPlayableBehaviour scheduler = mixer.GetBehaviour();
			if (scheduler != null)
			{
				scheduler.director = ownerDirector;
				scheduler.clips = GetClips();
			}
			return mixer;
		}
	}
}
