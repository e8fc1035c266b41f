/*
 * Binds its own game object to a RuntimeLink asset at Start and releases its binding when destroyed.
 */
using UnityEngine;

namespace Utilities.RuntimeLinking
{
	public class ClaimRuntimeLink : MonoBehaviour
	{
		[SerializeField]
		protected RuntimeLink m_bindedTo;

		public RuntimeLink BindedTo
		{
			get { return m_bindedTo; }
			set { m_bindedTo = value; }
		}

		private void Start()
		{
			if(!m_bindedTo.IsResolved)
			{
				m_bindedTo.Bind(gameObject);
			}
		}

		private void OnDestroy()
		{
			// Unbinds only its own binding, so a link another object claimed first stays bound.
			if(m_bindedTo.Get() == gameObject)
			{
				m_bindedTo.UnBind();
			}
		}

		public void Bind()
		{
			// Has no effect while the link is already resolved.
			m_bindedTo.Bind(gameObject);
		}
	}
}
