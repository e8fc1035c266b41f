using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is used to perform special effects
/// </summary>
public class EffectHelper : Utilities.SingletonPattern.SingletonBehaviour
{
    [SerializeField] Utilities.RuntimeLinking.RuntimeLink m_fxHierarchyGameLink;
    [SerializeField] Utilities.RuntimeLinking.RuntimeLink m_fxHierarchyUILink;
    [SerializeField] Utilities.RuntimeLinking.RuntimeLink m_fxHierarchyUIFrontLink;
    [SerializeField] Utilities.RuntimeLinking.RuntimeLink m_gameCameraLink;
    [SerializeField] Utilities.RuntimeLinking.RuntimeLink m_uiCameraLink;

	Transform m_fxHierarchyGame;
    Transform m_fxHierarchyUI;
    Transform m_fxHierarchyUIFront;
	Camera m_gameCamera;
    Camera m_uiCamera;

    [SerializeField] bool m_usePooling;

    List<GameObject> m_currentFX = new List<GameObject>();

    /// <summary>
    /// Initialisation Coroutine.
    /// </summary>
    public override IEnumerator CoroutineInitialise()
    {
        //Wait for the resolution of both the FX hierarchy and game/ui cameras
        while (!m_fxHierarchyGameLink.IsResolved) { yield return null; }
        while (!m_fxHierarchyUILink.IsResolved) { yield return null; }
        while (!m_fxHierarchyUIFrontLink.IsResolved) { yield return null; }
        while (!m_gameCameraLink.IsResolved) { yield return null; }
        while (!m_uiCameraLink.IsResolved) { yield return null; }

        m_fxHierarchyGame = m_fxHierarchyGameLink.ResolveAs<Transform>();
        m_fxHierarchyUI = m_fxHierarchyUILink.ResolveAs<Transform>();
        m_fxHierarchyUIFront = m_fxHierarchyUIFrontLink.ResolveAs<Transform>();
        m_gameCamera = m_gameCameraLink.ResolveAs<Camera>();
        m_uiCamera = m_uiCameraLink.ResolveAs<Camera>();

        if (m_fxHierarchyGame == null || m_fxHierarchyUI == null)
        {
            Debug.LogError("EffectHelper: FX Transform is null!");
        }
    }

    protected override void OnAwake()
    {
        //Nothing to do at the moment, awake unused
    }

    /// <summary>
    /// Takes a transform, currently only supported transform on the Game Layer
    /// </summary>
    /// <param name="tf">The transform to be converted</param>
    /// <param name="toGameLayer">If true, returns the position on the game layer. If false, converts a game layer position into the UI camera's space.</param>
    public Vector3 ResolveTransform(Transform tf, bool toGameLayer)
    {
        if (tf == null)
        {
            return Vector3.zero;
        }

        if (toGameLayer)
        {
            //If the actual transform we pass is also in the game layer object, we perform no conversion or changes
            if (tf.gameObject.layer == m_fxHierarchyGame.gameObject.layer)
            {
                return tf.transform.position;
            }
            else
            {
                Debug.LogError("Unsupported screen space conversion");
                return Vector3.zero;
            }
        }
        else
        {
            //We convert the actual transform into the FX hierarchy's magnification system
            if (tf.gameObject.layer == m_fxHierarchyGame.gameObject.layer)
            {
                Vector3 gameSpace = m_gameCamera.WorldToScreenPoint(tf.transform.position);
                Vector3 convertedBack = m_uiCamera.ScreenToWorldPoint(gameSpace);
                convertedBack.z = tf.transform.position.z;
                return convertedBack;
            }
            else
            {
                return tf.transform.position;
            }
        }
    }

    /// <summary>
    /// Takes a pooled or newly instantiated FX and places it on the game or ui layer, triggering its effect between origin and destination
    /// </summary>
    public GameObject SpawnFX(GameObject fxPrefab, Transform origin, Transform destination, BoardEffects.EffectColor color, float time = 1f, GameLayerType gameLayerType = GameLayerType.GameLayer, int associatedValue = 0)
    {
        GameObject fx;
        if (m_usePooling)
        {
            fx = Utilities.SingletonPattern.SingletonManager.Get<PoolManager>().GetFromPool(fxPrefab);
        }
        else
        {
            fx = Instantiate(fxPrefab);
        }

        switch (gameLayerType)
        {
            case GameLayerType.GameLayer:
                fx.transform.parent = m_fxHierarchyGame;
                break;

            case GameLayerType.UILayerFront:
                fx.transform.parent = m_fxHierarchyUIFront;
                break;

            case GameLayerType.UILayerNormal:
                fx.transform.parent = m_fxHierarchyUI;
                break;
        }
        fx.transform.localScale = Vector3.one;

        //Convert the original object's position into a position relative to the FX object's scale
        Vector3 finalOrigin = ResolveTransform(origin, gameLayerType == GameLayerType.GameLayer);
        fx.transform.position = finalOrigin;
        fx.transform.localRotation = Quaternion.identity;
        fx.transform.localPosition = new Vector3(fx.transform.localPosition.x, fx.transform.localPosition.y, 0);

        FXTrigger trigger = fx.GetComponent<FXTrigger>();
        if (trigger != null)
        {
            Vector3 finalOriginAgain = ResolveTransform(origin, gameLayerType == GameLayerType.GameLayer);
            Vector3 finalDestination = ResolveTransform(destination, gameLayerType == GameLayerType.GameLayer);
            finalDestination.z = fx.transform.parent.transform.position.z;
            finalOriginAgain.z = fx.transform.parent.transform.position.z;
            trigger.TriggerEffect(finalOriginAgain, finalDestination, time, color, associatedValue);
        }

        LayerHelpers.SetLayerInChildren(fx.transform.parent.gameObject.layer, fx.transform);

        if(!m_currentFX.Contains(fx))
        {
            m_currentFX.Add(fx);
        }

        return fx;
    }

    /// <summary>
    /// Destroys all the FX in the scene
    /// </summary>
    public void Clear()
    {
        //Either returns the FX to the pool or destroys the prefab.
        foreach (GameObject currentFX in m_currentFX)
        {
            if (currentFX != null)
            {
                if (currentFX.activeSelf == true)
                {
                    if (m_usePooling)
                    {
                        Utilities.SingletonPattern.SingletonManager.Get<PoolManager>().ReturnToPool(currentFX);
                    }
                    else
                    {
                        Destroy(currentFX);
                    }
                }
            }
        }

        m_currentFX.Clear();
    }

    private void Update()
    {
        m_currentFX.RemoveAll(t => { return t == null; });
    }

    public enum GameLayerType
    {
        GameLayer,
        UILayerNormal,
        UILayerFront
    }
}
