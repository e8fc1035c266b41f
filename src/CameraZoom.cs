/*
 * Turns a two-finger pinch into a new zoom target Z, clamped between the out and in limits.
 * MapCamera calls DoPlayerUpdate; other code reads TargetZ or sets it directly.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    private const float PINCH_THRESHOLD = 1;

    [SerializeField] private float _zOut = -6.0f;
    [SerializeField] private float _zIn = 5;
    [SerializeField] private float _zStart;
    [SerializeField] private float _mouseScrollSpeed = 1;
    private float _targetZ;
    private float _timeElapsed;

    public float TargetZ
    {
        get { return _targetZ; }
    }

    public float ZIn { get { return _zIn; } }

    public float ZOut { get { return _zOut; } }

    void Start()
    {
        _targetZ = _zStart;
    }

    public void SetZoomTarget(float zPos)
    {
        _targetZ = zPos;
    }

    public void DoPlayerUpdate()
    {
        if(Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;

            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move closer together, which lowers Z toward _zOut.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Changes of one pixel or less are ignored. Example: distance 200 to 180 gives 20, and
            // from Z 0 that becomes -20, clamped to -6. The clamp expects _zOut to be no greater
            // than _zIn.
            if (deltaMagnitudeDiff > PINCH_THRESHOLD || deltaMagnitudeDiff < -PINCH_THRESHOLD)
                SetZoomTarget(Mathf.Clamp(_targetZ - deltaMagnitudeDiff * _mouseScrollSpeed, _zOut, _zIn));
        }
    }
}
