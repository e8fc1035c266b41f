/*
 * Shows one harvest target in the level UI: the piece sprite and a details panel while some
 * remain, or a tick once none remain. SetUpFor sets up the view and stores the counter.
 * ReadyToFetch reports true only after SetUpFor has run, and GetSmartCounters then returns that
 * single counter.
 */
using UnityEngine;

public class HarvestTypeDetails : SmartCounterFetch
{
	[SerializeField]
	private tk2dTextMesh m_detailsLabel;

	[SerializeField]
	private tk2dTextMesh m_nameLabel;

	[SerializeField]
	private tk2dSprite m_typeSprite;

	[SerializeField]
	private GameObject m_tickSprite;

	[SerializeField]
	private GameObject m_detailsBackground;

	[SerializeField]
	private int m_regularTextCharacterLimit;

	private bool m_initialised;

	private SmartCounter[] m_smartCounter;

	private Vector3 m_scale = Vector3.zero;

	public bool ShowTickSprite
	{
		get;
		set;
	}

	private void Awake()
	{
		ShowTickSprite = true;
		m_tickSprite.SetActive(false);
		m_detailsLabel.gameObject.SetActive(true);
		m_detailsBackground.SetActive(true);
	}

	public override bool ReadyToFetch()
	{
		return m_initialised;
	}

	public override SmartCounter[] GetSmartCounters()
	{
		return m_smartCounter;
	}

	public void SetUpFor(Harvestable pt, int amountLeft, SmartCounter ctr)
	{
		if (amountLeft > 0)
		{
			m_tickSprite.SetActive(false);
			m_detailsLabel.gameObject.SetActive(true);
			m_detailsBackground.SetActive(true);
		}
		else
		{
			// ShowTickSprite lets a caller hide the tick even when the target is complete.
			m_tickSprite.SetActive(ShowTickSprite);
			m_detailsLabel.gameObject.SetActive(false);
			m_detailsBackground.SetActive(false);
		}
		m_smartCounter = new SmartCounter[1] { ctr };
		m_initialised = true;
		if (pt != null)
		{
			// Saves the scale and restores it around SetSprite, so the new sprite keeps the
			// current size.
			m_scale = m_typeSprite.scale;
			m_nameLabel.text = string.Empty;
			m_typeSprite.SetSprite(pt.GetTextureName());
			m_typeSprite.scale = m_scale;
			m_typeSprite.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			m_nameLabel.text = "?";
			m_typeSprite.GetComponent<Renderer>().enabled = false;
		}
	}
}
