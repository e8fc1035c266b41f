using UnityEngine;

namespace Main.Rooms.Items.UpgradeEffects
{
	//An effect to move an object over a time period (in the x y z, if desired)
	[CreateAssetMenu(fileName = "MoveEffect", menuName = "Effects/MoveEffect")]
	public class MoveEffect : EffectBase 
	{
		[SerializeField]
		private Vector3 m_moveInDimensions = Vector3.one;

		Vector3 m_initialPosition = Vector3.zero;

		protected override void Init(GameObject go)
		{
			m_initialPosition = go.transform.position;
		}

		public override void DoEffectOneFrame(GameObject go, float value)
		{
			//Lets just take what we need, and keep the others in place
			Vector3 currentPos = go.transform.position;
			go.transform.position = new Vector3(Mathf.Lerp(currentPos.x, m_initialPosition.x + value, m_moveInDimensions.x),
												Mathf.Lerp(currentPos.y, m_initialPosition.y + value, m_moveInDimensions.y),
												Mathf.Lerp(currentPos.z, m_initialPosition.z + value, m_moveInDimensions.z));
		}
	}
}
