/*
 * Drives the visuals of one board asset. It passes landing and sideways moves to the bottle-liquid
 * controller and a climb to the frog animation. It also sets an optional number label and chooses
 * which modification node is shown. Each call skips any part that is unassigned, and the liquid
 * calls also skip an inactive liquid object.
 */
using System;
using UnityEngine;

public class AssetInformation : MonoBehaviour
{
	/// <summary>
	/// Pairs a piece modification with the node shown for it and the liquid alpha used while it
	/// applies.
	/// </summary>
	[Serializable]
	private class RendererSwitch
	{
		[SerializeField]
		public PieceModificationReference m_modificationREF;

		[SerializeField]
		public GameObject m_node;

		[SerializeField]
		public float m_liquidAlphaValue;
	}

	[SerializeField]
	private BottleLiquidController m_liquidController;

	[SerializeField]
	private FrogAnim m_frogAnim;

	[SerializeField]
	private float m_liquidAlphaValueDefault;

	[SerializeField]
	private RendererSwitch[] m_modifications;

	[SerializeField]
	private GameObject m_boostIndicator;

	[SerializeField]
	private tk2dTextMesh m_numberLabel;

	[SerializeField]
	private GameObject m_highQuality;

	[SerializeField]
	private GameObject m_lowQuality;

	private void Awake()
	{
	}

	private void OnFrameRateChange()
	{
	}

	public bool IsPlaying()
	{
		return GetComponent<Animation>().isPlaying;
	}

	public void Land()
	{
		if (m_liquidController != null && m_liquidController.gameObject.activeInHierarchy)
		{
			m_liquidController.KickAny();
		}
	}

	public void Left()
	{
		if (m_liquidController != null && m_liquidController.gameObject.activeInHierarchy)
		{
			m_liquidController.Left();
		}
	}

	public void Right()
	{
		if (m_liquidController != null && m_liquidController.gameObject.activeInHierarchy)
		{
			m_liquidController.Right();
		}
	}

	public void Climb()
	{
		if (m_frogAnim != null)
		{
			m_frogAnim.Hop();
		}
	}

	public void SetText(string text)
	{
		if (m_numberLabel != null)
		{
			// Null or empty text hides the label object, but the text is still assigned.
			if (string.IsNullOrEmpty(text))
			{
				m_numberLabel.gameObject.SetActive(false);
			}
			else
			{
				m_numberLabel.gameObject.SetActive(true);
			}
			m_numberLabel.text = text;
			m_numberLabel.Commit();
		}
	}

	public void SetActivePiece(ActivePiece ap)
	{
	}

	/// <summary>
	/// Shows only the nodes whose modification equals pm and hides the rest. The liquid alpha comes
	/// from a matching entry, and if several match, the last one wins. With no match, the default
	/// alpha applies.
	/// </summary>
	public void SetModification(PieceModification pm)
	{
		bool anyMatched = false;
		foreach (RendererSwitch rendererSwitch in m_modifications)
		{
			bool matches = rendererSwitch.m_modificationREF.Get() == pm;
			if (rendererSwitch.m_node != null)
			{
				rendererSwitch.m_node.SetActive(matches);
			}
			if (m_liquidController != null && matches)
			{
				m_liquidController.SetLiquidAlphaVal(rendererSwitch.m_liquidAlphaValue);
			}
			anyMatched |= matches;
		}
		if (!anyMatched && m_liquidController != null)
		{
			m_liquidController.SetLiquidAlphaVal(m_liquidAlphaValueDefault);
		}
	}
}
