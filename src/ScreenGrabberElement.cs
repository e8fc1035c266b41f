/*
 * Shows the TextureScreenGrabber's render texture in a child RawImage and starts a grab on
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGrabberElement : MonoBehaviour
{
    #region private members

	private RawImage _rawImage = null;

    #endregion

    [SerializeField] private TextureScreenGrabber m_screenGrabber = null;

	public GameObject ScreenImage
	{
		get { return this._rawImage.gameObject; }
	}

	#region monobehaviours

	void Start() 
	{
		this._rawImage = GetComponentInChildren<RawImage>();
		this._rawImage.texture = m_screenGrabber.RenderTexture;
	    _rawImage.material.renderQueue = 4000;
	}

	void Update() 
	{
		// Reassigned every frame because the grabber replaces its texture when the screen size
		// changes. The UV rect shows the screen-sized part; with a 1080x1920 screen and texture,
		// both ratios are 1.
		this._rawImage.texture = m_screenGrabber.RenderTexture;
		if (this._rawImage.texture != null) {
			this._rawImage.uvRect = new Rect(
				0f,
				0f,
				Screen.width / (float)this._rawImage.texture.width,
				Screen.height / (float)this._rawImage.texture.height);
		}
    }

	#endregion

    public void Grab()
    {
        m_screenGrabber.StartGrabScreen();
    }
}
