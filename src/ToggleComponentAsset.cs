/*
 * Clip asset that resolves a scene MonoBehaviour through the graph's resolver. It passes that
 * component, with the enabled states wanted at clip start and clip end, to a
 * ToggleComponentPlayable that applies them.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ToggleComponentAsset : PlayableAsset 
{
	public ExposedReference<MonoBehaviour> Component;
	public bool EnabledOnStart;
	public bool EnabledOnEnd;
	
	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<ToggleComponentPlayable>.Create(graph);
		
		var behaviour = playable.GetBehaviour();
		MonoBehaviour target = Component.Resolve(graph.GetResolver());
		behaviour.Initialize(target, EnabledOnStart, EnabledOnEnd);
		
		return playable;
	}
}
