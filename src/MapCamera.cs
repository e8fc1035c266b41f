/*
 * Singleton that owns the camera target, zoom and follow components. It passes player drag and
 * pinch input to them only when input is allowed and no canned sequence plays. Focus coroutines
 * animate the target along a curve while input is blocked and the follower is kept tight, and a
 * counter lets only one focus move at a time. Click blocking is reference-counted and swaps the
 * physics raycaster's event mask. Level start and end events turn the camera off and on.
 */
using UnityEngine;
using System.Collections;
using Levels;
using Main;
using Utilities.SingletonPattern;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Camera))]
public class MapCamera : Fenlera.Singleton<MapCamera>, IGameEventReceiver<LevelEvent>
{
    [SerializeField]
    private CameraTarget _camTarget;
    [SerializeField]
    private CameraZoom _zoom;
    [SerializeField]
    private CameraFollowTarget _followTarget;

    private PhysicsRaycaster m_raycaster;
    public LayerMask m_tutorialMask;
    private LayerMask m_defaultMask;

    private Vector3 m_initialPosition = Vector3.zero;
    private Quaternion m_initialRotation = Quaternion.identity;

    private Camera _camera;

    private bool _playerInputAllowed = true;
    [SerializeField] private AnimationCurve m_transitionCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public bool IsPlayingCannedSequence;

    private int m_disableInputRefCount;
    private int m_focusCount;

    public CameraTarget Target { get { return _camTarget; } }
    public Camera Camera { get { return _camera; } }
    public CameraZoom Zoom { get { return _zoom; } }
    public CameraFollowTarget FollowTarget { get { return _followTarget; } }

    public bool PlayerInputAllowed { get { return _playerInputAllowed; } }

    /// <summary>
    /// Input is allowed only when the count is exactly zero. Any other count, including a negative
    /// one, applies the tutorial mask. Two DisableClicks calls need two EnableClicks calls before
    /// clicks return.
    /// </summary>
    public int InputRefCount
    {
        get { return m_disableInputRefCount; }
        private set
        {
            m_disableInputRefCount = value;

            bool enabled = m_disableInputRefCount == 0;

            if (enabled)
            {
                m_raycaster.eventMask = m_defaultMask;
                _playerInputAllowed = true;
            }
            else
            {
                m_raycaster.eventMask = m_tutorialMask;
                _playerInputAllowed = false;
            }
        }
    }

    void Awake()
    {
        _camera = GetComponent<Camera>();

        GameEventManager.RegisterForEvents(this);

        m_raycaster = GetComponent<PhysicsRaycaster>();

        m_initialPosition = _camTarget.transform.position;
        m_initialRotation = _camTarget.transform.rotation;

        // Stored before any mask swap, so a count of zero restores the inspector's mask.
        m_defaultMask = m_raycaster.eventMask;


        Vector3 pos = SingletonManager.Get<LevelManager>().CurrentRoom.DefaultCameraPos;
        Vector3 rot = SingletonManager.Get<LevelManager>().CurrentRoom.DefaultCameraRot;
        _camTarget.transform.position = pos;
        Quaternion q = Quaternion.identity;
        q.eulerAngles = rot;
        _camTarget.transform.rotation = q;
    }

    void Update()
    {
        // no InputAllowed when showing tutorial
        if (_playerInputAllowed && !IsPlayingCannedSequence)
        {
            _camTarget.DoPlayerUpdate();
            _zoom.DoPlayerUpdate();
        }
    }

    IEnumerator FocusCoroutine(Vector3 pos, Quaternion rot)
    {
        // Returns at once when already at the target position, even if the rotation differs.
        if (Vector3.Distance(pos, _camTarget.transform.position) <= Mathf.Epsilon)
            yield break;

        float t = 0.0f;

        //wait for it to be okay to focus...
        while (m_focusCount > 0)
            yield return null;
        
        //if the curve is not set up, quit
        if (m_transitionCurve.length == 0)
            yield break;

        m_focusCount++;

        DisableClicks();
        _followTarget.KeepTightToTarget = true;

        // One frame passes after tight mode is set, before the start values are read.
        yield return null;

        Vector3 startPos = _camTarget.transform.position;
        Quaternion startRot = _camTarget.transform.rotation;
        float startZ = _zoom.TargetZ;

        // Runs until t passes the curve's last key time. With a linear 0 to 1 curve and dt 0.25, t
        // steps 0.25, 0.5, 0.75, 1.0, so the last frame lands on the exact end values.
        while (t < m_transitionCurve.keys[m_transitionCurve.length - 1].time)
        {
            t += Time.deltaTime;
            _camTarget.transform.position = Vector3.Lerp(startPos, pos, m_transitionCurve.Evaluate(t));
            _camTarget.transform.rotation = Quaternion.Lerp(startRot, rot, m_transitionCurve.Evaluate(t));
            // Zoom follows the target's z position as it interpolates, so the follower's Z matches
            // the moved target.
            _zoom.SetZoomTarget(Mathf.Lerp(startZ, _camTarget.transform.position.z, m_transitionCurve.Evaluate(t)));
            yield return null;
        }
        // Undoes the earlier steps so the next queued focus and player input can go ahead.
        m_focusCount--;
        EnableClicks();
        _followTarget.KeepTightToTarget = false;
    }

    public IEnumerator FocusOnPoint(Vector3 pos, Quaternion? rotation = null)
    {
        // A null rotation becomes identity.
        yield return CoroutineRunner.Run(FocusCoroutine(pos, rotation.HasValue ? rotation.Value : Quaternion.identity));
    }

    public IEnumerator ReturnToRoomPoint()
    {
        Vector3 roomPos = SingletonManager.Get<LevelManager>().CurrentRoom.DefaultCameraPos;
        Vector3 roomRot = SingletonManager.Get<LevelManager>().CurrentRoom.DefaultCameraRot;
        Quaternion rot = Quaternion.identity;
        rot.eulerAngles = roomRot;
        yield return CoroutineRunner.Run(FocusOnPoint(roomPos, rot));
    }

    public void EnableCamera()
    {
        // The camera turns on immediately; the move back to the room point plays over later
        // frames.
        CoroutineRunner.Run(ReturnToRoomPoint());
        _camera.enabled = true;
    }

    public void DisableCamera()
    {
        _camera.enabled = false;
    }

    public void DisableClicks()
    {
        ++InputRefCount;
    }

    public void EnableClicks()
    {
        --InputRefCount;
    }

    public void OnEventReceived(LevelEvent eventData)
    {
        if (eventData.IsEventType(LevelEvent.eLevelEvent.LevelStarted))
        {
            _camera.enabled = false;
        }
        else if (eventData.IsEventType(LevelEvent.eLevelEvent.LevelEnded))
        {
            _camera.enabled = true;
        }
    }
}
