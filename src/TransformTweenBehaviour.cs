/*
 * Data of one TransformTweenClip: the Transforms the bound object tweens from and to over the clip.
 * TransformTweenMixerBehaviour does the moving.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class TransformTweenBehaviour : PlayableBehaviour
{
	public Transform startLocation;
	public Transform endLocation;
}
