/*
 * Timeline clip asset: each clip builds a playable from a copy of template, then resolves the
 * exposed start and end references through the graph's resolver so the copy holds real scene
 * Transforms; ClipCaps.Blending lets overlapping clips blend.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[System.Serializable]
public class TransformTweenClip : PlayableAsset, ITimelineClipAsset
{
	public ExposedReference<Transform> startLocation;
	public ExposedReference<Transform> endLocation;

	public TransformTweenBehaviour template = new TransformTweenBehaviour ();
	public ClipCaps clipCaps => ClipCaps.Blending;

	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<TransformTweenBehaviour>.Create (graph, template);
		TransformTweenBehaviour clone = playable.GetBehaviour ();
		clone.startLocation = startLocation.Resolve (graph.GetResolver ());
		clone.endLocation = endLocation.Resolve (graph.GetResolver ());
		return playable;
	}
}
