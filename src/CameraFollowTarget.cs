/*
 * Moves and turns the camera toward the MapCamera target's position and rotation, and toward the
 * zoom's target Z. It eases toward them each frame, or snaps to them while KeepTightToTarget is
 * set. It skips all work during canned sequences. While player input is allowed, it first pushes
 * the target back inside the X/Y bounds.
 */
using UnityEngine;

public class CameraFollowTarget : MonoBehaviour
{
    [SerializeField] private float _targetMoveSpeedZoomedIn = 0.2f;
    [SerializeField] private float _targetMoveSpeedZoomedOut = 2.0f;
    [SerializeField] private float _camMoveSpeed = 2.0f;
    [SerializeField] private float _camRotateSpeed = 10.0f;
    [SerializeField] private CameraZoom _zoom;

    [SerializeField]
    private float _minX = -8.0f;
    [SerializeField]
    private float _maxX = 8.0f;
    [SerializeField]
    private float _minY = 2.0f;
    [SerializeField]
    private float _maxY = 15.0f;

    private Transform _target;
    private Vector2 _targetXY;
    private float _targetZ;
    private Vector2 _currentXY;
    private float _currentZ;
    private Quaternion _targetRotation;
    private Quaternion _currentRotation;

    /// <summary>
    /// While true, Update puts the camera exactly on the target and ignores the smoothed values.
    /// </summary>
    private bool m_keepTightToTarget = false;

    public bool KeepTightToTarget
    {
        get
        {
            return m_keepTightToTarget;
        }
        set
        {
            m_keepTightToTarget = value;
            // Turning tight mode off resets the smoothed values to the target's current state, so
            // easing resumes without a jump back to where the camera was before tight mode.
            if (!m_keepTightToTarget)
            {
                _currentXY = new Vector2(_target.position.x, _target.position.y);
                _currentZ = _zoom.TargetZ;
                _currentRotation = _targetRotation;
                _targetXY = _currentXY;
                _targetRotation = _target.rotation;
                _targetZ = _zoom.TargetZ;
            }
        }
    }

    /// <summary>
    /// Drag speed rises as the camera zooms out, for example: with ZIn 5, ZOut -6 and camera z
    /// -0.5, InverseLerp gives 0.5 and the speed is 1.1.
    /// </summary>
    public float TargetSpeed
    {
        get { return 
            Mathf.Lerp(_targetMoveSpeedZoomedIn, _targetMoveSpeedZoomedOut, 
            Mathf.InverseLerp(Fenlera.Singleton<MapCamera>.Instance.Zoom.ZIn, Fenlera.Singleton<MapCamera>.Instance.Zoom.ZOut, transform.position.z)); 
        }
    }

    void Start()
    {
        // Start must run after MapCamera has its Target assigned, because every later read of
        // _target depends on it.
        _target = Fenlera.Singleton<MapCamera>.Instance.Target.GetComponent<Transform>();
        _currentXY = new Vector2(_target.position.x, _target.position.y);
        _targetXY = _currentXY;
        _currentZ = _zoom.TargetZ;
        _targetZ = _currentZ;
        _targetRotation = _target.rotation;
        _currentRotation = _targetRotation;
    }

    void Update()
    {
        if (Fenlera.Singleton<MapCamera>.Instance.IsPlayingCannedSequence)
            return;

        if(Fenlera.Singleton<MapCamera>.Instance.PlayerInputAllowed)
        {
            // Runs before the target position is read below, so the camera already heads for the
            // in-bounds spot this frame.
            PushTargetAwayFromOutOfBounds();
        }

        _targetXY = new Vector2(_target.position.x, _target.position.y);
        _targetZ = _zoom.TargetZ;
        _targetRotation = _target.rotation;

        // Each frame closes a fraction dt * _camMoveSpeed of the remaining gap, for example 0.016
        // * 2 = 3.2 percent, which gives an ease-out.
        if (_currentXY != _targetXY)
            _currentXY += (_targetXY - _currentXY) * Time.deltaTime * _camMoveSpeed;

        if (_currentZ != _targetZ)
            _currentZ += (_targetZ - _currentZ) * Time.deltaTime * _camMoveSpeed;

        // Rotation turns by at most _camRotateSpeed degrees per second, for example 10 degrees in
        // one second at the default.
        _currentRotation = Quaternion.RotateTowards(_currentRotation, _targetRotation, Time.deltaTime * _camRotateSpeed);

        transform.rotation = KeepTightToTarget ? _targetRotation : _currentRotation;

        transform.position = KeepTightToTarget ? new Vector3(_targetXY.x, _targetXY.y, _targetZ) : new Vector3(_currentXY.x, _currentXY.y, _currentZ);
    }

    private void PushTargetAwayFromOutOfBounds()
    {
        // Any axis beyond its range has the target moved onto that bound, and the other axis keeps
        // its value.
        _targetXY = new Vector2(_target.position.x, _target.position.y);
        if (_targetXY.x < _minX)Fenlera.Singleton<MapCamera>.Instance.Target.Push(new Vector2(_minX, _targetXY.y));
        if(_targetXY.x > _maxX)Fenlera.Singleton<MapCamera>.Instance.Target.Push(new Vector2(_maxX, _targetXY.y));
        if(_targetXY.y < _minY)Fenlera.Singleton<MapCamera>.Instance.Target.Push(new Vector2(_targetXY.x,_minY));
        if (_targetXY.y > _maxY)Fenlera.Singleton<MapCamera>.Instance.Target.Push(new Vector2(_targetXY.x, _maxY));
    }
}
