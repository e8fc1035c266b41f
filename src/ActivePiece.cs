using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

/// <summary>
/// Script for control the behaviour of an individual active piece on the board. Takes care of all requests to move on the board, as well as perform special actions on surrounding pieces.
/// </summary>
public class ActivePiece : MonoBehaviour
{
	[SerializeField] float m_dropSpeedMultiplier = 4;
	[SerializeField] float m_standardMultiplier = 4;
	[SerializeField] float m_offScreenY = -1.1f;
	[SerializeField] tk2dSprite m_texture;
	[SerializeField] tk2dSprite m_additionalTexture;
	[SerializeField] tk2dSprite m_behModTexture;
	[SerializeField] tk2dSprite m_behModBehindTexture;
	[SerializeField] AnimationCurve m_dropCurve;
	[SerializeField] AnimationCurve m_standardMovementCurve;
	[SerializeField] float m_destroyDuration;
	[SerializeField] Transform m_debugSprite;
	[SerializeField] Renderer m_boostIndicatorRenderer;
	[SerializeField] Transform m_3dHierarchyRoot;
	[SerializeField] AnimationCurve m_accelerationMultiplier;
	GameObject m_created3DObject;
	AssetInformation m_createdObjectAssetInfo;
	bool m_isIsland;
	bool m_isDropping;
	float m_timeMovingVertically;
	float m_timeMovingHorizontally;
	int m_nextTarget;
	PieceType m_pieceType;
	PieceModification m_modification;
	BehaviourModification m_behaviour;
	BehaviourModification m_behaviourOriginal;
	List<GameBoardSpace> m_targetPositions = new List<GameBoardSpace>(16);
	bool m_isDestroying = false;
	int m_health;
	bool m_isDamageDestroyed;
	GameBoardSpace m_lastKnownSpace;
	float m_gridSpacing;
	static public long s_lastMovedNum = 0;
	long m_lastMoved;
	private bool m_isBoosted;
	private AssetSelectionTable.PrefabBinding m_createdBinding = null;
	private bool m_shuffleLocked;

	/// <summary>
	/// Set up for the specific piece type - this is called immediately after the piece is taken from the pool.
	/// </summary>
	public void SetUp(PieceType pt, float gridSpacing, bool isBoosted)
	{
		m_shuffleLocked = false;
		m_isBoosted = isBoosted;
		m_created3DObject = null;
		m_createdObjectAssetInfo = null;
		StopAllCoroutines();
		m_pieceType = pt;
		m_health = m_pieceType.GetHealth();
		m_gridSpacing = gridSpacing;
		m_boostIndicatorRenderer.enabled = false;
		m_isDropping = false;
		m_timeMovingHorizontally = 0;
		m_timeMovingVertically = 0;
		m_nextTarget = 0;
		m_isDestroying = false;
		m_isDamageDestroyed = false;
		m_lastKnownSpace = null;
		m_lastMoved = 0;
		m_targetPositions.Clear();
		m_modification = null;
		SetModification(null);
		SetBehaviourModification(null, null);
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play("Standard");
		m_texture.transform.localRotation = Quaternion.identity;
		Refresh();
		SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddPieceCreated(this);
	}

	/// <summary>
	/// Change the type of the piece - used by pieces such as bombs, which evolve with time.
	/// </summary>
	public void ChangeType(PieceType newPieceType)
	{
		m_pieceType = newPieceType;
		Go3D(true);
		Refresh();
	}

	/// <summary>
	/// Called when the piece is no longer active.
	/// </summary>
	void OnDisable()
	{
		GetComponent<Animation>().enabled = false;
	}

	/// <summary>
	/// Called when the piece becomes active.
	/// </summary>
	void OnEnable()
	{
		GetComponent<Animation>().enabled = true;
	}

	/// <summary>
	/// Called to make sure that all of the graphics parts of the piece are using up-to-date information.
	/// </summary>
	void Refresh()
	{
		m_texture.SetSprite(m_pieceType.GetTextureName(m_health));
		if (m_texture.CurrentSprite != null)
		{
			m_texture.GetComponent<Renderer>().enabled = true;
		}
		Go3D(m_created3DObject != null);
	}

	public void DoShakeAnimation()
	{
		if (m_createdObjectAssetInfo != null && !m_createdObjectAssetInfo.IsPlaying())
		{
			m_createdObjectAssetInfo.Land();
		}
	}

	public bool IsShuffleLocked()
	{
		return m_shuffleLocked;
	}

	public void SetShuffleLocked()
	{
		m_shuffleLocked = true;
	}

	/// <summary>
	/// Called when the game board wants the piece to move to a specified space on the board.  The add parameter specifies whether this is in addition to previous direction requests (not from user) or a completely new movement (from user).  'dropping' specifies whether we need to play the drop animation.
	/// </summary>
	public void SetTargetSpace(GameBoardSpace space, bool add, bool dropping)
	{
		m_shuffleLocked = false;
		m_lastMoved = s_lastMovedNum;
		s_lastMovedNum++;

		m_isDropping = dropping;

		if (!add)
		{
			m_targetPositions.Clear();
		}

		if (m_isDropping)
		{
			GetComponent<Animation>().Play("PieceDropping");
		}
		else
		{
			if (m_createdObjectAssetInfo != null)
			{
				if (space.transform.position.x < transform.position.x - m_gridSpacing * 0.2f)
				{
					m_createdObjectAssetInfo.Left();
				}
				else if (space.transform.position.x > transform.position.x + m_gridSpacing * 0.2f)
				{
					m_createdObjectAssetInfo.Right();
				}
			}
		}
		m_nextTarget = 0;
		m_targetPositions.Add(space);
		m_timeMovingVertically = 0;
		m_timeMovingHorizontally = 0;
	}

	public long GetLastMovedTime()
	{
		return m_lastMoved;
	}

	public class JourneyInfo
	{
		public GameBoardSpace m_columnTarget;
		public GameBoardSpace m_eventualTarget;
	}
	public class ColumnClaim
	{
		public Dictionary<ActivePiece, JourneyInfo> m_ap = new Dictionary<ActivePiece, JourneyInfo>(8);
	}

	public class GameBoardSpaceClaim
	{
		public ActivePiece m_claimingPiece;
		public int m_accessibilityIndex;
	}


	/// <summary>
	/// Called by the game board to ensure that we won't collide with any currently dropping pieces.
	/// </summary>
	public void ClaimMovement(Dictionary<GameBoardSpace, GameBoardSpaceClaim> claims, GameBoardSpace containedSpace)
	{
		if (m_isDropping && m_targetPositions.Count > m_nextTarget)
		{
			GameBoardSpace firstClaim = m_targetPositions[m_nextTarget];
			GameBoardSpace secondClaim = m_lastKnownSpace;
			GameBoardSpaceClaim firstData = null;
			int accessibility = m_targetPositions[m_targetPositions.Count - 1].GetAccessibility();
			if (firstClaim != null)
			{
				claims.TryGetValue(firstClaim, out firstData);
				if (firstData == null || firstData.m_accessibilityIndex < accessibility)
				{
					GameBoardSpaceClaim newClaim = new GameBoardSpaceClaim();
					newClaim.m_accessibilityIndex = accessibility;
					newClaim.m_claimingPiece = this;
					claims[firstClaim] = newClaim;
				}
			}
			if (secondClaim != null)
			{
				claims.TryGetValue(secondClaim, out firstData);
				if (firstData == null || firstData.m_accessibilityIndex < accessibility)
				{
					GameBoardSpaceClaim newClaim = new GameBoardSpaceClaim();
					newClaim.m_accessibilityIndex = accessibility;
					newClaim.m_claimingPiece = this;
					claims[secondClaim] = newClaim;
				}
			}
		}
	}

	public void Go3D(bool on)
	{
		bool doThreeD = true;

		if (on && doThreeD)
		{
			AssetSelectionTable.PrefabBinding thePrefab = SingletonManager.Get<GameFlowManager>().GetAssetTable().GetPrefabFor(m_pieceType, m_behaviourOriginal);
			if (thePrefab != null && thePrefab.m_prefabREF != null && thePrefab != m_createdBinding)
			{ 
				if (m_created3DObject != null)
				{
					SingletonManager.Get<PoolManager>().ReturnToPool(m_created3DObject);
					m_created3DObject = null;
					m_createdObjectAssetInfo = null;
				}
				m_created3DObject = SingletonManager.Get<PoolManager>().GetFromPool(thePrefab.m_prefabREF);
				m_created3DObject.transform.parent = m_3dHierarchyRoot;
				m_created3DObject.transform.localScale = Vector3.one;
				m_created3DObject.transform.localPosition = Vector3.zero;
				m_created3DObject.transform.localRotation = Quaternion.identity;
				m_createdObjectAssetInfo = m_created3DObject.GetComponent<AssetInformation>();
				m_createdObjectAssetInfo.SetModification(m_modification);
				LayerHelpers.SetLayerInChildren(gameObject.layer, m_created3DObject.transform);
				m_texture.gameObject.SetActive(false);
				m_createdBinding = thePrefab;
			}
		}
		else
		{
			if (m_created3DObject != null)
			{
				SingletonManager.Get<PoolManager>().ReturnToPool(m_created3DObject);
				m_created3DObject = null;
				m_createdObjectAssetInfo = null;
			}
			m_texture.gameObject.SetActive(true);
			m_createdBinding = null;
		}
	}

	public void Climb()
	{
		if (m_createdObjectAssetInfo != null)
		{
			m_createdObjectAssetInfo.Climb();
		}
	}

	// Move up and down colum
	bool CheckColumnMovement(Dictionary<GameBoardSpace, GameBoardSpaceClaim> claims)
	{
		if (m_targetPositions[m_nextTarget] == null)
		{
			return true;	//nowhere to go
		}
		GameBoardSpaceClaim firstData = null;
		claims.TryGetValue(m_targetPositions[m_nextTarget], out firstData);
		if (firstData == null )
		{
			return true;
		}
		if (firstData.m_claimingPiece == this)
		{
			return true;
		}
		if ((firstData.m_claimingPiece.transform.position - transform.position).magnitude < m_gridSpacing * 1.05f)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves the piece 'amt' number of units on the board, returning the number of units that are left over if we reach the destination.
	/// </summary>
	float DoMovement(float amt, GameBoardSpace containedSpace, out bool reachedDestination, Dictionary<GameBoardSpace, GameBoardSpaceClaim> claimDic)
	{
		float distLeftOver = 0;
		reachedDestination = false;
		Vector3 distRemaining = m_targetPositions[m_nextTarget].transform.position - transform.position;
		bool canActuallyMove = CheckColumnMovement(claimDic);
		if (m_isDropping && distRemaining.y > m_gridSpacing * 0.5f && Mathf.Abs(distRemaining.x) > m_gridSpacing * 0.1f && !containedSpace.UseDirectMovement())
		{
			distRemaining.y = m_offScreenY;
			distRemaining.x = 0;
		}
		if (distRemaining.y != 0)
		{
			m_timeMovingVertically += Time.deltaTime;
		}
		else
		{
			m_timeMovingVertically = m_timeMovingHorizontally;
		}
		if (distRemaining.x != 0)
		{
			m_timeMovingHorizontally += Time.deltaTime;
		}
		else
		{
			m_timeMovingHorizontally = m_timeMovingVertically;
		}
		float speedMulti = m_standardMovementCurve.Evaluate(m_timeMovingHorizontally + m_timeMovingVertically) * m_standardMultiplier;
		if (distRemaining.y != 0 && m_isDropping)
		{
			float speedToUse = m_dropCurve.Evaluate(m_timeMovingVertically) * m_dropSpeedMultiplier * m_accelerationMultiplier.Evaluate(transform.position.y);

			speedMulti = Mathf.Abs(speedToUse / Vector3.Dot(distRemaining.normalized, Vector3.up));
		}

		float correctedDropAmount = amt * speedMulti * (canActuallyMove ? 1 : 0.2f);

		distLeftOver = amt;
		if (correctedDropAmount >= distRemaining.magnitude)
		{
			distLeftOver = distRemaining.magnitude / speedMulti;
			correctedDropAmount = distRemaining.magnitude;
			reachedDestination = true;	
		}
		
		transform.position = transform.position + distRemaining.normalized * correctedDropAmount;

		if (transform.position.y < m_offScreenY && m_isDropping)
		{
			transform.position = new Vector3(m_targetPositions[m_nextTarget].transform.position.x, -m_offScreenY, transform.position.z);
		}
		return amt - distLeftOver;
	}

	public GameBoardSpace TryingToGetTo()
	{
		return m_targetPositions[m_nextTarget];
	}

	/// <summary>
	/// Perform a tick on the piece's update - playing animations if we reach the destination.
	/// </summary>
	public void MovementUpdate(GameBoardSpace containedSpace, Dictionary<GameBoardSpace, GameBoardSpaceClaim> claimDic)
	{
		//special: move onto targetpositions
		if (m_targetPositions.Count > 0)
		{
			float amt = Time.deltaTime;

			while (amt > 0)//try multiple times in case we've reached the destination
			{
				bool reachedDestination = false;
				amt = DoMovement(amt, containedSpace, out reachedDestination, claimDic);
				if (reachedDestination)
				{
					m_lastKnownSpace = m_targetPositions[m_nextTarget];
					m_nextTarget++;	//we've reached destination
					if (m_nextTarget == m_targetPositions.Count)
					{
						m_targetPositions.Clear();
						if (m_isDropping)
						{
							m_isDropping = false;
							GetComponent<Animation>().Play("PieceLand");

							if (m_createdObjectAssetInfo != null)
							{
								m_createdObjectAssetInfo.Land();
							}

							if (!string.IsNullOrEmpty(m_pieceType.GetLandAudioEvent()))
							{
								WingroveAudio.WingroveRoot.Instance.PostEvent(m_pieceType.GetLandAudioEvent());
							}
						}
						else
						{
							if (m_createdObjectAssetInfo != null)
							{
								if (m_lastKnownSpace != null)
								{
									if (m_lastKnownSpace.transform.position.x > transform.position.x + m_gridSpacing * 0.2f)
									{
										m_createdObjectAssetInfo.Left();
									}
									else if (m_lastKnownSpace.transform.position.x < transform.position.x - m_gridSpacing * 0.2f)
									{
										m_createdObjectAssetInfo.Right();
									}
									else
									{
										if (Random.Range(0, 2) == 0)
										{
											m_createdObjectAssetInfo.Left();
										}
										else
										{
											m_createdObjectAssetInfo.Right();
										}
									}
								}
								else
								{
									if (Random.Range(0, 2) == 0)
									{
										m_createdObjectAssetInfo.Left();
									}
									else
									{
										m_createdObjectAssetInfo.Right();
									}
								}
							}
						}
						break;
					}
				}
			}
		}
		else
		{
			m_timeMovingHorizontally = 0;
			m_timeMovingVertically = 0;
		}
	}

	/// <summary>
	/// Does the piece drop, taking behaviour types into account?
	/// </summary>
	public bool DoesDrop()
	{
		if (m_behaviourOriginal != null)
		{
			if (m_behaviourOriginal.PreventsFalling())
			{
				return false;
			}
		}

		return m_pieceType.DoesDrop();
	}

	/// <summary>
	/// Gets the piece type of the piece.
	/// </summary>
	public PieceType GetPieceType()
	{
		return m_pieceType;
	}

	/// <summary>
	/// Completely destroy the piece, freeing it to return to the pool.
	/// </summary>
	public void DestroyPiece()
	{
		if (gameObject != null && gameObject.activeInHierarchy)
		{
			SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddPieceCleared(this);
			StartCoroutine(DestroyPieceCo());
		}
	}

	/// <summary>
	/// Determines whether this instance is matchable.
	/// </summary>
	public bool IsMatchable()
	{
		return m_pieceType.Matchable();
	}

	/// <summary>
	/// Gets the behaviour modification of the piece.
	/// </summary>
	public BehaviourModification GetBehaviourModification()
	{
		return m_behaviour;
	}

	public BehaviourModification GetBehaviourModificationOriginal()
	{
		return m_behaviourOriginal;
	}

	/// <summary>
	/// Sets the behaviour modification of the piece.
	/// </summary>
	public void SetBehaviourModification(BehaviourModification beh, BoardTemplate.Range range)
	{
		m_behaviour = beh == null ? null : Instantiate(beh);
		m_behaviourOriginal = beh;
		Go3D(true);
		if (m_behaviour != null)
		{
			m_behaviour.SetRange(range);
		}

		m_behModTexture.GetComponent<Renderer>().enabled = false;
		m_behModBehindTexture.GetComponent<Renderer>().enabled = false;
		if (beh != null)
		{
			if (!string.IsNullOrEmpty(beh.GetTextureName()) && beh.UseTexture())
			{
				if (beh.IsSpriteBehind())
				{
					m_behModBehindTexture.SetSprite(beh.GetTextureName());
					m_behModBehindTexture.GetComponent<Renderer>().enabled = true;
				}
				else
				{
					m_behModTexture.SetSprite(beh.GetTextureName());
					m_behModTexture.GetComponent<Renderer>().enabled = true;
				}
			}

			if(m_createdObjectAssetInfo != null)
			{
				m_createdObjectAssetInfo.SetText(m_behaviour.GetMessage());
			}
		}
		else
		{
			if(m_createdObjectAssetInfo != null)
			{
				m_createdObjectAssetInfo.SetText(string.Empty);
			}
		}
	}

	/// <summary>
	/// Sets the modification of the piece (e.g. horizontal or vertical area clear)
	/// </summary>
	public void SetModification(PieceModification mod)
	{
		m_modification = mod;
		if (mod != null)
		{
			m_additionalTexture.SetSprite(mod.GetTextureName());
			m_additionalTexture.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			m_additionalTexture.GetComponent<Renderer>().enabled = false;
		}

		if(m_createdObjectAssetInfo != null)
		{
			m_createdObjectAssetInfo.SetModification(mod);
		}
		
	}

	/// <summary>
	/// Gets the modification to this piece (e.g. horizontal or vertical area clear)
	/// </summary>
	public PieceModification GetModification()
	{
		return m_modification;
	}

	/// <summary>
	///  Draw gizmos in scene to show the current planned movement of the piece
	/// </summary>
	void OnDrawGizmos()
	{
		if (m_lastKnownSpace != null)
		{
			Vector3 current = transform.position;
			foreach (GameBoardSpace gbs in m_targetPositions)
			{
				Gizmos.color = Color.blue;
				Gizmos.DrawLine(current, gbs.transform.position);
				current = gbs.transform.position;
			}

			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position, m_lastKnownSpace.transform.position);
		}
	}

	/// <summary>
	/// Called to damage the piece.  Takes behaviours into account to determine if the piece should be destroyed given this damage
	/// </summary>
	public void Damage(GameBoard board, GameBoardSpace space, GameBoardSpace caller, ActivePiece apCaller)
	{
		if (m_behaviour != null)
		{
			if (m_behaviour.OnAdjacentDestroy(board, space, caller))
			{
				return;	//don't damage this time
			}
		}

		if (m_pieceType.IsChameleon() && apCaller != this && apCaller != null && !apCaller.GetPieceType().IsNotCopiedByChamelon())
		{
			SingletonManager.Get<BoardEffects>().DoEffect(BoardEffects.EffectType.ChameleonChange, transform, apCaller.GetPieceType().m_effectColor);
			ChangeType(apCaller.GetPieceType());

			if (m_createdObjectAssetInfo != null)
			{
				m_createdObjectAssetInfo.Land();
			}
			return;//don't damage this time
		}

		if (!m_isDestroying && m_pieceType.GetHealth() != 0)
		{
			m_health--;
			if (m_health <= 0)
			{
				m_health = 0;
				m_isDamageDestroyed = true;
			}
			SingletonManager.Get<BoardEffects>().DoEffect(m_pieceType.GetDamageEffect(), space.transform, m_pieceType.m_effectColor);

			if (!string.IsNullOrEmpty(m_pieceType.GetDamageAudioEvent()))
			{
				WingroveAudio.WingroveRoot.Instance.PostEvent(m_pieceType.GetDamageAudioEvent());
			}
		}
		Refresh();
	}

	/// <summary>
	/// Determines whether this instance is damage destroyed.
	/// </summary>
	public bool IsDamageDestroyed()
	{
		return m_isDamageDestroyed;
	}

	/// <summary>
	/// Coroutine that controls the destruction of the piece.
	/// </summary>
	IEnumerator DestroyPieceCo()
	{
		m_isDestroying = true;
		var prefabBinding = SingletonManager.Get<GameFlowManager>().GetAssetTable().GetPrefabFor(m_pieceType, m_behaviourOriginal);
		if (prefabBinding != null)
		{
			SingletonManager.Get<BoardEffects>().DoEffect(prefabBinding.m_destroyEffectType, transform, m_pieceType.m_effectColor);
		}
		GetComponent<Animation>().Play("PieceDestroy");

		if (!m_isIsland && !string.IsNullOrEmpty(m_pieceType.GetDestroyAudioEvent()))
		{
			WingroveAudio.WingroveRoot.Instance.PostEvent(m_pieceType.GetDestroyAudioEvent());
		}

		yield return new WaitForSeconds(m_destroyDuration);
		GetComponent<Animation>().Stop();
		if (m_created3DObject != null)
		{
			SingletonManager.Get<PoolManager>().ReturnToPool(m_created3DObject);
			m_created3DObject = null;
			m_createdObjectAssetInfo = null;
		}
		SingletonManager.Get<PoolManager>().ReturnToPool(gameObject);
	}

	public void TearDown()
	{
		if (m_created3DObject != null)
		{
			SingletonManager.Get<PoolManager>().ReturnToPool(m_created3DObject);
			m_created3DObject = null;
			m_createdObjectAssetInfo = null;
		}
		SingletonManager.Get<PoolManager>().ReturnToPool(gameObject);
	}

	public void Bump(bool bump)
	{
		if (bump)
		{
			GetComponent<Animation>().Play("PieceBump");
		}
		else if (GetComponent<Animation>().IsPlaying("PieceBump"))
		{
			GetComponent<Animation>().Play("Standard");
		}
	}

	/// <summary>
	/// Is the piece still moving?
	/// </summary>
	public bool IsMoving()
	{
		return m_targetPositions.Count > 0 || m_isDestroying;
	}

	public bool PostMove(GameBoard board, GameBoardSpace gbs)
	{
		bool isActivated = false;
		if (m_behaviour != null)
		{
			isActivated = m_behaviour.OnPostTurn(board, gbs);
			if (m_createdObjectAssetInfo != null)
			{
				m_createdObjectAssetInfo.SetText(m_behaviour.GetMessage());
			}
		}
		return isActivated;
	}

	public void PostMoveActivate(GameBoard board, GameBoardSpace gbs)
	{
		if (m_behaviour != null)
		{
			m_behaviour.OnPostTurnActivate(board, gbs);
			if (m_createdObjectAssetInfo != null)
			{
				m_createdObjectAssetInfo.SetText(m_behaviour.GetMessage());
			}
		}
	}

	public int GetHealth()
	{
		return m_health;
	}

	public bool MatchesCurrently(ActivePiece other)
	{
		if (GetBehaviourModificationOriginal() != null
			&& GetBehaviourModificationOriginal().PreventMatch())
		{
			return false;
		}
		if (other.GetBehaviourModificationOriginal() != null
			&& other.GetBehaviourModificationOriginal().PreventMatch())
		{
			return false;
		}

		return other.GetPieceType().Matches(m_pieceType);
	}

	public bool IsSwappable()
	{
		if (m_behaviour != null)
		{
			if (m_behaviour.PreventUserMovement())
			{
				return false;
			}
		}

		return m_pieceType.IsUserMoveable();
	}

	public void SetIsIsland()
	{
		m_isIsland = true;
	}
}
