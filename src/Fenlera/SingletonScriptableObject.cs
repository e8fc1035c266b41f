/*
 * Finds the first loaded instance of T on first access and caches it. Unity's null check makes it
 * search again if none was found or the cached object was destroyed.
 */
using UnityEngine;
using System.Linq;

namespace Fenlera
{
    public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
    {
        private static T _instance = null;

        public static T Instance
        {
            get
            {
                if (!_instance)
                    _instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();

                return _instance;
            }
        }
    }
}
