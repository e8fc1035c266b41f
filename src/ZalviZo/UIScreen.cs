/*
 * Base component for a menu screen that can block or restore input on all of its colliders,
 * including those on inactive children, through the input layer singleton.
 */
using UnityEngine;
using Utilities.SingletonPattern;
using Utilities.RuntimeLinking;

/// <summary>
/// Base for creating all UI screens, the manager will then switch between screens
/// </summary>
namespace ZalviZo
{
    public class UIScreen : MonoBehaviour
    {
        [SerializeField] private bool m_debug = false;

        private bool m_wasLocked;

        public void LockInput(bool locked)
        {
            // Don't bother changing if we're just going to deactivate anyway
            if (locked != m_wasLocked && gameObject.activeInHierarchy)
            {
                Collider[] colliders = GetComponentsInChildren<Collider>(true);

                foreach (var col in colliders)
                {
                    if (locked)
                    {
                        SingletonManager.Get<InputLayerInterface>().DisableCollider(col, m_debug);
                    }
                    else
                    {
                        SingletonManager.Get<InputLayerInterface>().EnableCollider(col, m_debug);
                    }
                }
                // The state is recorded only when applied. A call made while the screen is
                // inactive is not remembered, so the same request made later is applied in full.
                m_wasLocked = locked;
            }
        }
    }
}
