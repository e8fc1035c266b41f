// Stand-in for 2D Toolkit (tk2d) display parts: tk2dBaseSprite, tk2dSprite, tk2dClippedSprite, tk2dSlicedSprite,
// tk2dSpriteAnimator, tk2dTextMesh, tk2dFontData, tk2dCamera, tk2dCameraAnchor, tk2dUIProgressBar. They hold their
// sprite name, colour, scale, text and sizes as data; no mesh is built.
using UnityEngine;

public partial class tk2dSpriteDefinition
{
	public string name;
}

public partial class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight
	}

	[SerializeField] string m_spriteName;
	[SerializeField] Color m_color = new Color(1f, 1f, 1f, 1f);
	[SerializeField] Vector3 m_scale = new Vector3(1f, 1f, 1f);

	public Color color { get { return m_color; } set { m_color = value; } }
	public Vector3 scale { get { return m_scale; } set { m_scale = value; } }

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return string.IsNullOrEmpty(m_spriteName) ? null : new tk2dSpriteDefinition { name = m_spriteName }; }
	}

	/// <summary>
	/// Any name is taken and true is returned, even a name the sprite collection does not hold, for
	/// which tk2d returns false.
	/// </summary>
	public bool SetSprite(string spriteName)
	{
		m_spriteName = spriteName;
		return true;
	}

	public void Build() { }
	public void ForceBuild() { }
}

public partial class tk2dSprite : tk2dBaseSprite { }

public partial class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect m_clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect { get { return m_clipRect; } set { m_clipRect = value; } }
}

public partial class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 m_dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions { get { return m_dimensions; } set { m_dimensions = value; } }
}

[System.Serializable]
public partial class tk2dSpriteAnimationFrame
{
	public string spriteName;
}

[System.Serializable]
public partial class tk2dSpriteAnimationClip
{
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public partial class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimationClip m_defaultClip = new tk2dSpriteAnimationClip();

	public tk2dSpriteAnimationClip DefaultClip { get { return m_defaultClip; } }
	public bool Playing { get; private set; }
	public int CurrentFrame { get; private set; }

	/// <summary>
	/// Play only sets Playing and shows frame 0; no frame advances over time, unlike tk2d, which
	/// steps through the clip at its frame rate.
	/// </summary>
	public void Play()
	{
		Playing = true;
		SetFrame(0);
	}

	public void SetFrame(int frame)
	{
		CurrentFrame = frame;
		if (frame >= 0 && frame < m_defaultClip.frames.Length && m_defaultClip.frames[frame] != null)
		{
			tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
			if (sprite != null)
			{
				sprite.SetSprite(m_defaultClip.frames[frame].spriteName);
			}
		}
	}
}

public partial class tk2dFontData : MonoBehaviour { }

public partial class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string m_text = "";
	[SerializeField] Color m_color = new Color(1f, 1f, 1f, 1f);
	[SerializeField] Color m_color2 = new Color(1f, 1f, 1f, 1f);
	[SerializeField] bool m_inlineStyling;

	public string text { get { return m_text; } set { m_text = value; } }
	public Color color { get { return m_color; } set { m_color = value; } }
	public Color color2 { get { return m_color2; } set { m_color2 = value; } }
	public bool inlineStyling { get { return m_inlineStyling; } set { m_inlineStyling = value; } }

	public void Commit() { }
}

public partial class tk2dCamera : MonoBehaviour
{
	[SerializeField] float m_zoomFactor = 1f;

	public float ZoomFactor { get { return m_zoomFactor; } set { m_zoomFactor = value; } }
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }
}

public partial class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] Camera m_anchorCamera;
	[SerializeField] tk2dBaseSprite.Anchor m_anchorPoint = tk2dBaseSprite.Anchor.UpperLeft;

	public Camera AnchorCamera { get { return m_anchorCamera; } set { m_anchorCamera = value; } }
	public tk2dBaseSprite.Anchor AnchorPoint { get { return m_anchorPoint; } set { m_anchorPoint = value; } }

	void Start()
	{
		ForceUpdateTransform();
	}

	// Puts the object on the anchor camera's screen point (corner, edge middle or centre), keeping its depth.
	public void ForceUpdateTransform()
	{
		if (m_anchorCamera == null)
		{
			return;
		}
		int point = (int)m_anchorPoint;
		float x = Screen.width * (point % 3) * 0.5f;
		float y = Screen.height * (point / 3) * 0.5f;
		Vector3 pos = transform.position;
		Vector3 world = m_anchorCamera.ScreenToWorldPoint(new Vector3(x, y, pos.z - m_anchorCamera.transform.position.z));
		transform.position = new Vector3(world.x, world.y, pos.z);
	}
}

public partial class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
