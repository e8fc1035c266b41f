/*
 * Behaviour that, when its clip starts playing, sends the agent toward the target's current
 * position at the set speed. The destination is set once per play, so later target movement is not
 * followed. If either reference failed to resolve, the clip does nothing.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;

public class SetAgentTargetPlayable : PlayableBehaviour
{
	private float _agentSpeed;
	private Transform _target;
	public NavMeshAgent _agent;

	public void Initialize(float agentSpeed, Transform target, NavMeshAgent agent)
	{
		_agentSpeed = agentSpeed;
		_target = target;
		_agent = agent;
	}
	
	public override void OnBehaviourPlay(Playable playable, FrameData info)
	{
		if (_target != null && _agent != null)
        {
			_agent.destination = _target.position;
			_agent.speed = _agentSpeed;
		}       
	}
}
