/*
 * Base class for scene services. Each instance registers itself by its concrete type in Awake and
 * unregisters when destroyed, and a second instance of the same type destroys its own game object.
 * A registered instance runs OnAwake and then CoroutineInitialise as a coroutine. Other code polls
 * IsReady, on the instance or through the manager, to learn when that initialisation is done.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Utilities.SingletonPattern
{
	/// <summary>
	/// SingletonBehaviour implementation to be used as a MonoBehaviour that you 
	/// would normally use as a static class.
	/// 
	/// Note: For this class to be used you must create a MonobeHaviour which 
	/// inherits from this class and that script must be added to a game object as
	/// a component and this object must have been added to the scene hierarchy. 
	/// </summary>
	public abstract class SingletonBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Handles the Awake event to force registration as a service.
		/// 
		/// AWAKE automatically called by the Unity engine.
		/// </summary>
		private void Awake()
		{

			// If we haven't registered this instance for the given type
			if(SingletonManager.RegisterService(this) == false)
			{
				//then destroy this instance and log an error - second instances are disallowed
				Destroy(gameObject);
				// Destroy is deferred to the end of the frame, so the object's name can still be
				// read here.
				Debug.LogError("SingletonBehaviour: Failed to successfully register service for game object " + gameObject.name);

			}
			else
			{
				// OnAwake runs before the coroutine starts, so subclasses can set up fields that
				// initialisation relies on.
				OnAwake();
				StartCoroutine(CoroutineInitialise());
			}
		}

		/// <summary>
		/// Unregisters this instance when it is destroyed (a refused second instance leaves the
		/// registered one in place), so a service in a reloaded scene can register again.
		/// </summary>
		private void OnDestroy()
		{
			SingletonManager.UnRegisterService(this);
		}

		/// <summary>
		/// Creates an enumerator to initialise this object so that it
		/// doesn't complicate the main game threads in the engine.
		/// 
		/// Must yield null before ending otherwise the initialisation
		/// will not work. 
		/// </summary>
		/// <returns>The initialise.</returns>
		public virtual IEnumerator CoroutineInitialise()
		{
			// An override that does not call this base version must set IsReady itself, or the
			// service never reports ready.
			IsReady = true;
			yield return null;
		}
		protected virtual void OnAwake() { }
		
		#region Public Properties
		/// <summary>
		/// Flag to tell other services that this service is ready to be used by
		/// the game.
		/// </summary>
		private bool m_isReady = false;
		public bool IsReady 
		{ 
			get { return m_isReady; } 
			set 
			{ 
				// Only an actual change has any effect, so setting true twice logs only once.
				if(value != m_isReady)
				{
					m_isReady = value;

					if(m_isReady)
					{
						// Becoming ready clears any record of what the service was waiting on.
						m_isWaitingFor.Clear();
						Debug.Log("SingletonBehaviour: Service is ready: " + GetType().Name);
					}
				}
			}
		}

		private readonly WaitingFor m_isWaitingFor = new WaitingFor();
		public WaitingFor WaitingFor { get { return m_isWaitingFor; } }
		#endregion
	}
}
