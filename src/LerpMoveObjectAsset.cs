/*
 * Clip asset that resolves the object to move and the destination Transform through the resolver
 * of the playable's graph, which is the graph passed in. It passes both to a
 * LerpMoveObjectPlayable, which does the moving.
 */
using UnityEngine;
using UnityEngine.Playables;

public class LerpMoveObjectAsset : PlayableAsset 
{
	public ExposedReference<GameObject> ObjectToMove;
	public ExposedReference<Transform> LerpMoveTo;

	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<LerpMoveObjectPlayable>.Create(graph);
		
		var behaviour = playable.GetBehaviour();
		GameObject objectToLerp = ObjectToMove.Resolve(playable.GetGraph().GetResolver());
		Transform lerpMoveTo = LerpMoveTo.Resolve(playable.GetGraph().GetResolver());
		behaviour.Initialize(objectToLerp, lerpMoveTo);
		
		return playable;
	}
}
