/*
 * Captures one camera frame into a screen-sized RenderTexture. StartGrabScreen sets a flag,
 * OnPreRender points the camera at the texture and clears it to transparent black, and
 * OnPostRender detaches it, copies it to the screen and marks the grab done. Both callbacks only
 * run on a script attached to a Camera, which _camera also expects.
 */
using UnityEngine;

public class TextureScreenGrabber : MonoBehaviour
{
    #region private members

    [HideInInspector] public bool GrabFrame
    {
        get;
        set;
    }

    [HideInInspector] public RenderTexture RenderTexture;

    private Camera _camera = null;

    private bool _doneGrabbing = false;

    #endregion

    #region monobehaviours

    void Start ()
    {
        this.ResizeTextureIfNeeded();
        _camera = GetComponent<Camera>();
    }

    #endregion

    #region public methods

    public void StartGrabScreen()
    {
        _doneGrabbing = false;
        GrabFrame = true;
    }

    public bool IsDoneGrabbingFrame()
    {
        return _doneGrabbing;
    }

    #endregion

    #region private methods

    private void ResizeTextureIfNeeded()
    {

        if (this.RenderTexture == null)
        {
            // Uses a 24-bit depth buffer and is recreated whenever the screen size changes, so the
            // capture always matches the screen.
            this.RenderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default);
        }
        else if (Screen.width != this.RenderTexture.width || Screen.height != this.RenderTexture.height)
        {
            this.RenderTexture.Release();
            this.RenderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default);
        }
    }

    #endregion


    void OnPreRender()
    {
        if (this.GrabFrame)
        {
            this.GrabFrame = false;
            this.ResizeTextureIfNeeded();
            _camera.targetTexture = this.RenderTexture;
            _camera.clearFlags = CameraClearFlags.SolidColor;
            _camera.backgroundColor = new Color(0, 0, 0, 0);
        }
    }

    void OnPostRender()
    {
        if (_camera.targetTexture == null)
            return;

        _camera.targetTexture = null;
        // A null destination makes Blit draw to the screen, so the captured frame still appears in
        // this frame.
        Graphics.Blit(this.RenderTexture, null);
        _doneGrabbing = true;

        // Left at Nothing after a grab; only the next grab sets it back to SolidColor.
        _camera.clearFlags = CameraClearFlags.Nothing;
    }
}
