/*
 * Behaviour of SimpleCustomAsset clips and mixer of SimpleCustomTrack. It has no settings and does
 * nothing of its own: the track only marks spans of a timeline.
 */
using UnityEngine;
using UnityEngine.Playables;

public class SimpleCustomPlayable : PlayableBehaviour
{
}
