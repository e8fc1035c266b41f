/*
 * Upgrade effect that sets the object's local scale from the curve value each frame, on the axes
 * chosen.
 */
using UnityEngine;

namespace Main.Rooms.Items.UpgradeEffects
{
	[CreateAssetMenu(fileName = "ScaleEffect", menuName = "Effects/ScaleEffect")]
	public class ScaleEffect : EffectBase 
	{	
		[SerializeField]
		private Vector3 m_scaleInDimensions = Vector3.one;

		public override void DoEffectOneFrame(GameObject go, float value)
		{
			//Lets just take what we need, and keep the others in place
			Vector3 currentScale = go.transform.localScale;
			// Each axis lerps from its current scale toward the curve value by that axis's weight,
			// e.g. scale 1, value 2, weight 0.5 gives 1.5, while weight 0 keeps the axis.
			go.transform.localScale = new Vector3(Mathf.Lerp(currentScale.x, value, m_scaleInDimensions.x), 
												  Mathf.Lerp(currentScale.y, value, m_scaleInDimensions.y),
												  Mathf.Lerp(currentScale.z, value, m_scaleInDimensions.z));
		}
	}
}
