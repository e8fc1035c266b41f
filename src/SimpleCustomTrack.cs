/*
 * Timeline track that accepts SimpleCustomAsset clips and uses a SimpleCustomPlayable as its
 * mixer. The mixer is created with one input per clip so Timeline can connect each clip to it.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[TrackClipType(typeof(SimpleCustomAsset))]
[TrackColor(1f, 0f, 0f)]
public class SimpleCustomTrack : TrackAsset
{
	// The entry point for Timeline.
	public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
	{
		return ScriptPlayable<SimpleCustomPlayable>.Create (graph, inputCount);
	}
}
