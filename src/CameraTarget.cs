/*
 * Pans the camera target by mouse drag and lets other code place it directly. It waits for
 * MapCamera to have a camera, then starts the target at the current room's default camera
 * position.
 */
using UnityEngine;
using System.Collections;
using Levels;
using Utilities.SingletonPattern;

public class CameraTarget : MonoBehaviour
{
    private Camera _mapCam;
    private Transform _camTran;
    private Transform _t;
    private Vector3 _startPos;
    private Vector2 _lastPos;
    private Vector2 _pos;

    void Start()
    {
        StartCoroutine(WaitForMapCamera());
    }

    private IEnumerator WaitForMapCamera()
    {
        // Polls once per frame until MapCamera exposes a camera. DoPlayerUpdate and Push use _t,
        // which is only assigned once this loop ends.
        while (Fenlera.Singleton<MapCamera>.Instance.Camera == null)
            yield return null;

        _t = gameObject.GetComponent<Transform>();
        _camTran = Fenlera.Singleton<MapCamera>.Instance.Camera.transform;
        _t.position = SingletonManager.Get<LevelManager>().CurrentRoom.DefaultCameraPos;;

        _startPos = _t.position;
    }

    public void DoPlayerUpdate()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // Set first pos
            _lastPos = Input.mousePosition;
        }

        if(Input.GetMouseButton(0))
        {
            // Pixel movement since the last frame. The target moves the opposite way, scaled by
            // frame time and zoom-dependent speed: a 10 px drag, dt 0.02 and speed 1.1 moves it
            // -0.22.
            _pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - _lastPos ;

            _t.position -= new Vector3(_pos.x, _pos.y, 0) * Time.deltaTime * Fenlera.Singleton<MapCamera>.Instance.FollowTarget.TargetSpeed;

            _lastPos = Input.mousePosition;
        }
    }

    public void Push(Vector2 xy)
    {
        _t.position = new Vector3(xy.x, xy.y, _t.position.z);
    }
}
