/*
 * Mixer of a TransformTweenTrack: each playing clip gives a pose between its start and end location
 * by the clip's progress; the poses are blended by the inputs' weights and set on the bound Transform.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TransformTweenMixerBehaviour : PlayableBehaviour
{
	public override void ProcessFrame(Playable playable, FrameData info, object playerData)
	{
		Transform trackBinding = playerData as Transform;
		if (trackBinding == null)
			return;

		Vector3 blendedPosition = trackBinding.position;
		Quaternion blendedRotation = trackBinding.rotation;
		float totalWeight = 0f;

		int inputCount = playable.GetInputCount();
		for (int i = 0; i < inputCount; i++)
		{
			float inputWeight = playable.GetInputWeight(i);
			ScriptPlayable<TransformTweenBehaviour> inputPlayable = (ScriptPlayable<TransformTweenBehaviour>)playable.GetInput(i);
			TransformTweenBehaviour input = inputPlayable.GetBehaviour();
			if (inputWeight <= 0f || input.startLocation == null || input.endLocation == null)
				continue;

			float progress = (float)(inputPlayable.GetTime() / inputPlayable.GetDuration());
			Vector3 position = Vector3.Lerp(input.startLocation.position, input.endLocation.position, progress);
			Quaternion rotation = Quaternion.Slerp(input.startLocation.rotation, input.endLocation.rotation, progress);

			// Running weighted average: the first input sets the pose, later ones pull it by their share.
			totalWeight += inputWeight;
			blendedPosition = Vector3.Lerp(blendedPosition, position, inputWeight / totalWeight);
			blendedRotation = Quaternion.Slerp(blendedRotation, rotation, inputWeight / totalWeight);
		}

		if (totalWeight > 0f)
		{
			trackBinding.position = blendedPosition;
			trackBinding.rotation = blendedRotation;
		}
	}
}
