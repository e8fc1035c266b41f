/*
 * Static registry holding at most one service per concrete type, with every read and write guarded
 * by a single lock. Services add themselves on Awake, and callers fetch them by type with Get.
 * Callers can check readiness for one type or across the whole set, for example by comparing the
 * ready count with the total. Lookup uses the exact runtime type, so a service registered as a
 * subclass is not found by asking for its base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utilities.SingletonPattern
{
	/// <summary>
	/// Everything it holds is static, so one registry is shared for the whole process and entries
	/// stay until UnRegisterService or Clear removes them.
	/// </summary>
	public class SingletonManager
	{
		/// <summary>
		/// A dictionary containing all singleton references that are currently registered 
		/// with the manager.
		/// 
		/// Note: Our singleton implementation requires that we can access the manager from any 
		/// location with no actual reference being stored. Making that reference static makes it 
		/// available to all client code. 
		/// </summary>
		private static Dictionary<Type, SingletonBehaviour> s_registeredSingletons = new Dictionary<Type, SingletonBehaviour>();

		/// <summary>
		/// An object used to store the lock for protecting the contents of s_registeredSingletons.
		/// </summary>
		private static object m_lock = new object();


		/// <summary>
		/// Registers a singleton behaviour derived type with the singleton manager and returns a bool
		/// to show success of failure of the registration.
		/// </summary>
		/// <param name="serviceInstance">The singleton behaviour derived type instance to register.</param>
		/// <returns>
		/// A value of true if the singleton behaviour derived type has been successfully registered or false 
		/// if there is an existing registration there already.
		/// </returns>
		public static bool RegisterService(SingletonBehaviour serviceInstance)
		{
			bool result = true;

			// The key is the concrete runtime type, so two different subclasses of one base can
			// both register.
			Type instanceType = serviceInstance.GetType();

			// Lock the collection whilst we add to it
			lock(m_lock)
			{
				// Check if we have an existing registered singleton of this type
				if(!s_registeredSingletons.ContainsKey(instanceType))
				{
					// The first instance of a type stays registered; a later one is refused and
					// left for the caller to deal with.
					s_registeredSingletons.Add(instanceType, serviceInstance);	
				}
				else
				{
					// Registration failed: There is already an existing registration
					result = false;
				}

			} // Release the lock


			// Log an error if we failed to register the new singleton
			if(result == false)
			{
				// A duplicate is logged here and again by SingletonBehaviour.Awake, so it produces
				// two errors.
				Debug.LogError(string.Format("Registered service with type {0} has already been registered.  Cannot register service {1}", instanceType.ToString(), serviceInstance));
			}

			// Return the registration result
			return result;
		}

		/// <summary>
		/// Unregister a singleton behaviour derived type from the singleton manager and returns a bool
		/// to show success of failure of the unregistration.
		/// </summary>
		/// <param name="serviceInstance">The singleton behaviour derived type instance to unregister</param>
		/// <returns>
		/// A value of true if the singleton behaviour derived type has been successfully unregistered or false 
		/// if this instance is not the one registered for its type.
		/// </returns>
		public static bool UnRegisterService(SingletonBehaviour serviceInstance)
		{
			bool result = true;
			
			// Only the registered instance itself is removed, so a refused second instance of the
			// type leaves the first registered.
			Type instanceType = serviceInstance.GetType();
			
			// Lock the collection whilst we remove from it
			lock(m_lock)
			{
				// Check if we have an existing registered singleton of this type
				if(s_registeredSingletons.ContainsKey(instanceType) && s_registeredSingletons[instanceType] == serviceInstance)
				{
					s_registeredSingletons.Remove(instanceType);	
				}
				else
				{
					// Unregistration failed: There is no existing registration to remove
					result = false;
				}
				
			} // Release the lock
						
			// Return the unregistration result
			return result;
		}

		/// <summary>
		/// Unregisters all behaviours from the singleton manager.
		/// </summary>
		public static void Clear()
		{
			// Clearing does not destroy or reset the services themselves; they remain in the scene
			// with their IsReady state.
			lock(m_lock)
			{
				// Remove all singletons
				s_registeredSingletons.Clear();
			}
		}

		
		/// <summary>
		/// Returns the (globally accessible) instance of the singleton behaviour derived type specified in T or null if 
		/// there is no instance registered with that type.
		/// </summary>
		/// <returns>The instance.</returns>
		public static T Get<T>() where T : SingletonBehaviour
		{
			// Get the type of the singleton we want to retrieve
			Type instanceType = typeof(T);

			// Lock the collection whilst we access it
			SingletonBehaviour instance = null;
			// The instance stays null when no entry exists for T, which is what the method then
			// returns.
			lock(m_lock)
			{
				// Do we have an instance of the required type registered?
				if(s_registeredSingletons.ContainsKey(instanceType))
				{
					// Return the existing registered instance
					instance = s_registeredSingletons[instanceType];
				}
			}

			// The cast always succeeds for a found entry, because entries are stored under their
			// own type and the key here is typeof(T).
			return instance as T;
			
		}

		/// <summary>
		/// Returns true if the instance of the specified type is ready
		/// </summary>
		public static bool IsReady<T>()
		{
			// T is unconstrained, so asking about a type that is not a service simply returns
			// false.
			Type instanceType = typeof(T);

			lock(m_lock)
			{
				if(s_registeredSingletons.ContainsKey(instanceType))
				{
					// Returning inside the lock still releases it as the method exits.
					return s_registeredSingletons[instanceType].IsReady;
				}
			}

			return false;			
		}

		/// <summary>
		/// Returns true if all the registered services are ready
		/// </summary>
		public static bool AllServicesReady()
		{
			// With no services registered, this stays true.
			bool result = true;
			
			lock(m_lock)
			{
				foreach(KeyValuePair<Type, SingletonBehaviour> keyValuePair in s_registeredSingletons)
				{
					SingletonBehaviour singletonBehaviour = keyValuePair.Value;
					if(!singletonBehaviour.IsReady)
					{
						result = false;	
						break;
					}
				}
			}

			return result;			
		}
		
		/// <summary>
		/// Returns the total number of services that the SingletonManager knows about
		/// </summary>
		public static int GetTotalNumberOfServices()
		{
			int numberOfServices;
			
			lock(m_lock)
			{
				// The count is read under the lock, so it reflects a consistent snapshot of the
				// registry.
				numberOfServices = s_registeredSingletons.Count;
			}
			
			return numberOfServices;
		}
		
		/// <summary>
		/// Returns the number of services that are currently ready
		/// </summary>
		public static int GetTotalNumberOfServicesReady()
		{
			int numberOfServicesReady = 0;
			
			lock(m_lock)
			{
				foreach(KeyValuePair<Type, SingletonBehaviour> keyValuePair in s_registeredSingletons)
				{
					SingletonBehaviour singletonBehaviour = keyValuePair.Value;
					if(singletonBehaviour.IsReady)
					{
						numberOfServicesReady++;
					}
				}
			}
			
			// Compared with GetTotalNumberOfServices this gives a progress fraction; for example,
			// 3 ready of 4 registered.
			return numberOfServicesReady;			
		}
	}
}
