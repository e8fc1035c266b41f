/*
 * Upgrade effect that leaves the object untouched, so only the base class's FX prefab spawning
 * shows.
 */
using UnityEngine;

namespace Main.Rooms.Items.UpgradeEffects
{
	[CreateAssetMenu(fileName = "ParticleOnlyEffect", menuName = "Effects/ParticleOnlyEffect")]
	public class ParticleOnlyEffect : EffectBase
	{
		public override void DoEffectOneFrame(GameObject go, float value)
		{
			//not doing anything
		}
	}
}
