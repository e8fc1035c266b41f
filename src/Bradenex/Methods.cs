/*
 * Base class whose static properties give subclasses the QueueExecutor and persistence store owned
 * by the single BradenexGameObject, fetched through Instance on every access.
 */
using UnityEngine;
using Facebook.Unity;
using TorroVel;

namespace Bradenex{
	public class Methods{

		protected static TorroVel.QueueExecutor QueueExecutor {
			get {
				return BradenexGameObject.Instance.QueueExecutor;
			}
		}

		protected static TorroVel.IPersistence Persistence {
			get {
				return BradenexGameObject.Instance.Persistence;
			}
		}
	}
}
