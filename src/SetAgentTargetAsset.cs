/*
 * Timeline clip asset that, when the graph is built, resolves the scene's NavMeshAgent and target
 * Transform through the graph's exposed-reference resolver. It passes them with the speed to a
 * SetAgentTargetPlayable. The target's position is read later, when the clip starts.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;

public class SetAgentTargetAsset : PlayableAsset 
{
	public ExposedReference<NavMeshAgent> Agent;
	public ExposedReference<Transform> Target;
	public float AgentSpeed;
	
	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<SetAgentTargetPlayable>.Create(graph);
		
		var behaviour = playable.GetBehaviour();		
		NavMeshAgent agent = Agent.Resolve(graph.GetResolver());
		Transform target = Target.Resolve(graph.GetResolver());
		behaviour.Initialize(AgentSpeed, target, agent);
		
		return playable;
	}
}
