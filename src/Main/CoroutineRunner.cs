/*
 * Static helpers that start and stop coroutines on the CoroutineRunner singleton, looked up
 * through SingletonManager on every call.
 */
using System.Collections;
using Utilities.SingletonPattern;
using UnityEngine;

namespace Main
{
	public class CoroutineRunner : SingletonBehaviour
	{
		public static void Stop( IEnumerator routine )
		{
			SingletonManager.Get<CoroutineRunner>().StopCoroutine( routine );
		}

		public static Coroutine Run( IEnumerator routine )
		{
			return SingletonManager.Get<CoroutineRunner>().StartCoroutine( routine );
		}
	}
}
