/*
 * Clip asset that hands its inspector-set time scale to a new BulletTimePlayable for each clip;
 * the slow-motion effect is applied by that behaviour.
 */
using UnityEngine;
using UnityEngine.Playables;

public class BulletTimeAsset : PlayableAsset 
{

	public float BulletTimeTimeScale;
	
	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<BulletTimePlayable>.Create(graph);
		
		var behaviour = playable.GetBehaviour();
		behaviour.Initialize(BulletTimeTimeScale);
		
		return playable;
	}
}
