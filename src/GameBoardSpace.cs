/*
 * One cell of the board. SetUp fixes its coordinates, space type and texture, and SetActivePiece
 * then keeps track of the piece on it, so the cell can answer the board's fill and drop queries
 * from its space type and that piece. A press on the cell's UI item starts the drag calculator.
 * Each drag update turns the touch offset into one of four directions and, once past the minimum
 * distance, asks the board to check, preview and attempt that swap, then ends the drag. Custom
 * drop sources and a fall seed let the board choose where refills come from, and PostMove and
 * PostMoveActivate pass post-move steps to the current piece.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class for a space on a GameBoard. 
/// NOTE: Do NOT move around GameObjects spawned here at runtime
/// as GameBoardSpace is stateful, each space has positional
/// information and shift moves will interfere
/// </summary>
public class GameBoardSpace : MonoBehaviour {
  /// <summary>
  /// A board coordinate pair naming one extra source this cell can be refilled from.
  /// </summary>
  private class DropFromSpace
  {
    public int m_x;
    public int m_y;
  }

  private ActivePiece m_currentPiece; // Reference to the piece located on this board space

  /// <summary>
  /// SetActivePiece is the only writer, so this stays true exactly when the last piece set was
  /// non-null.
  /// </summary>
  private bool m_hasPiece = false;    // For null piece checks, don't want to check the gameobject each time

  private GameBoard m_board;

  // Serialized board state

  [SerializeField]
  SpaceType m_spaceType;

  [SerializeField]
  tk2dSprite m_texture;

  [SerializeField]
  Material m_materialOverride;

  // Board position ints
  int m_x;
  int m_y;

  // Drag properties
  [SerializeField]
  float m_minDragDist;

  Vector2 m_dragMovement;

  /// <summary>
  /// Direction of the swap previewed on the board, -1, 0 or 1 per axis; zero on both axes means no
  /// swap is shown.
  /// </summary>
  int m_showingSwapX;
  int m_showingSwapY;

  // Onscreen representtion
  [SerializeField]
  tk2dUIItem m_uiItem;

  [SerializeField]
  DragCalculator m_dragCalculator;

  // Movement
  private bool m_isMoving = false;

  // These are for making default drop-fall directions more arbitrary and varied, ideally
  // this would be seeded from gameboard so it could be replayed
  private int m_fallSeed;
  /// <summary>
  /// IncrementFallSeed advances m_fallSeed only while this is set, so the board can choose which
  /// cells move on to their next drop source.
  /// </summary>
  private bool m_markedForNextSeed = false;

  // AI Accessibility
  private int m_accessibility;

  // some boards fill from other places than the standard above (like mine shafts)
  List<DropFromSpace> m_customDropFroms = new List<DropFromSpace>();

  /// <summary>
  /// OnDestroy removes both subscriptions; they must stay paired or the UI item and drag calculator
  /// keep calling a destroyed cell.
  /// </summary>
  void Start()
  {
    m_uiItem.OnDown += OnPress;
    m_dragCalculator.OnDrag += OnDrag;   
  }

  public void SetUp(SpaceType st, GameBoard board, int x, int y)
  {
    m_x = x;
    m_y = y;
    m_board = board;

    m_spaceType = st;

    // The texture name can depend on the cell's coordinates; a null or empty name hides the
    // renderer instead of showing a stale sprite.
    if (!string.IsNullOrEmpty(st.GetTextureName(x, y)))
    {
      m_texture.SetSprite(st.GetTextureName(x, y));
      if (m_materialOverride != null)
      {
        m_texture.GetComponent<Renderer>().sharedMaterial = m_materialOverride;
      }

      m_texture.GetComponent<Renderer>().enabled = true;
    }
    else
    {
      m_texture.GetComponent<Renderer>().enabled = false;
    }
  }

  public bool UseDirectMovement()
  {
    return m_board.UseDirectMovement();
  }

  public void ClearSpecificDropFrom()
  {
    // Replaces the list, so afterwards HasSpecificDropFrom is false and the cell fills from its
    // default source.
    m_customDropFroms = new List<DropFromSpace>();
  }

  public void SetSpecificDropFrom(int x, int y)
  {
    DropFromSpace dfs = new DropFromSpace();
    dfs.m_x = x;
    dfs.m_y = y;

    m_customDropFroms.Add(dfs);
  }

  public bool CanBeFilledCurrently()
  {
    return (!m_hasPiece && m_spaceType.IsFillable());
  }

  public bool IsFilled()
  {
    return m_hasPiece;
  }

  public bool IsFillableSpaceIfEmpty()
  {
    return (m_spaceType.IsFillable());
  }

  /// <summary>
  /// A fillable space still reports false when its piece, or that piece's original behaviour
  /// modification, blocks fall-through, so nothing falls past it; an empty fillable space and any
  /// non-fillable space return the space type's answer.
  /// </summary>
  public bool IsFillableSpace()
  {
    if(m_spaceType.IsFillable() && IsFilled())
    {
      if(m_currentPiece.GetPieceType().BlocksFallThrough())
      {
        return false;
      }
      if(m_currentPiece.GetBehaviourModificationOriginal()
        && m_currentPiece.GetBehaviourModificationOriginal().BlocksFallThrough())
      {
        return false;
      }      
    }

    return (m_spaceType.IsFillable());
  }

  public int GetFallSeed()
  {
    return m_fallSeed;
  }

  public void MarkForNextSeed(bool mark)
  {
    m_markedForNextSeed = mark;
  }

  /// <summary>
  /// Advances only while marked. With three custom drop sources, seeds 0, 1, 2, 3 pick sources 0,
  /// 1, 2, 0 in GetDropFromX and GetDropFromY.
  /// </summary>
  public void IncrementFallSeed()
  {
    if (m_markedForNextSeed)
    {
      m_fallSeed++;
    }
  }

  public void SetActivePiece(ActivePiece ap)
  {
    m_currentPiece = ap;
    m_hasPiece = (ap != null);
  }

  public ActivePiece GetActivePiece()
  {
    return m_currentPiece;
  }

  /// <summary>
  /// Returns null for an empty cell, so callers must check before using the result;
  /// GetPieceModification works the same way.
  /// </summary>
  public PieceType GetPieceType()
  {
    return (m_hasPiece ? m_currentPiece.GetPieceType() : null);
  }

  public PieceModification GetPieceModification()
  {
    return (m_hasPiece ? m_currentPiece.GetModification() : null);
  }

  /// <summary>
  /// An empty cell counts as dropping, so it never holds up pieces falling through it; otherwise
  /// the piece decides.
  /// </summary>
  public bool DoesDrop()
  {
    if(!m_hasPiece)
    {
      return true;
    }

    return m_currentPiece.DoesDrop();
  }

  public SpaceType GetSpaceType()
  {
    return m_spaceType;
  }

  /// <summary>
  /// Resets the drag state so every press starts with no previewed swap and makes at most one swap
  /// attempt.
  /// </summary>
  public void OnPress()
  {
    // Turn on the dragger
    m_dragCalculator.enabled = true;
    m_dragCalculator.StartDrag();

    m_dragMovement = Vector2.zero;
    m_showingSwapX = 0;
    m_showingSwapY = 0;

    m_isMoving = true;
  }

  void OnDrag(Vector2 touchLocation)
  {
    // Ignored unless a press started a drag that has not ended yet, so updates after a swap
    // attempt do nothing.
    if(m_isMoving)
    {
      // Get the touch position in world space
      Vector2 spacePosition = transform.position;

      m_dragMovement = touchLocation - spacePosition;

      // Turn the touch direction into an actual direction
      int swapXAmount = 0;
      int swapYAmount = 0;
      // Below the minimum distance both amounts stay zero. Otherwise the longer axis wins, with
      // ties going to Y: for a minimum of 0.5, an offset of (0.3, -0.6) has a length of about 0.67
      // and gives swapYAmount = -1, a swap with the cell at y - 1.
      if (m_dragMovement.magnitude > m_minDragDist)
      {
        if(Mathf.Abs(m_dragMovement.x) > Mathf.Abs(m_dragMovement.y))
        {
          // X Axis
          if(m_dragMovement.x > 0)
          {
            swapXAmount = 1;
          }
          else if (m_dragMovement.x < 0)
          {
            swapXAmount = -1;
          }
        }
        else
        {
          // Y Axis
          if (m_dragMovement.y > 0)
          {
            swapYAmount = 1;
          }
          else if (m_dragMovement.y < 0)
          {
            swapYAmount = -1;
          }
        }        
      }

      // Runs once the direction leaves zero; while the drag stays inside the minimum distance, it
      // keeps waiting.
      if(m_showingSwapX != swapXAmount || m_showingSwapY != swapYAmount)
      {
        if (m_showingSwapX != 0 || m_showingSwapY != 0)
        {
          m_board.ReturnSwap(m_x, m_y, m_x + m_showingSwapX, m_y + m_showingSwapY);
          m_showingSwapX = 0;
          m_showingSwapY = 0;
        }

        // Now see what the result of the new swap is
        bool isValidSwap = m_board.IsValidUserSwap(m_x, m_y, m_x + swapXAmount, m_y + swapYAmount);
        if (isValidSwap && 
            m_board.IsInteractive())
        {
          m_board.ShowSwap(m_x, m_y, m_x + swapXAmount, m_y + swapYAmount);
          m_showingSwapX = swapXAmount;
          m_showingSwapY = swapYAmount;

          m_board.TrySwap(m_x, m_y, m_x + m_showingSwapX, m_y + m_showingSwapY);
          m_showingSwapX = 0;
          m_showingSwapY = 0;
        }
      
        m_isMoving = false;
        m_dragCalculator.EndDrag();
      }        
    }
  }

  public int GetX()
  {
    return m_x;
  }

  public int GetY()
  {
    return m_y;
  }

  public void SetAccessibility(int value)
  {
    m_accessibility = value;
  }

  public int GetAccessibility()
  {
    return m_accessibility;
  }

  public bool HasSpecificDropFrom()
  {
    return (m_customDropFroms.Count > 0);
  }

  /// <summary>
  /// Precondition: HasSpecificDropFrom must be true, or the modulo divides by zero. The fall seed
  /// picks one source in round-robin order, and GetDropFromY uses the same index so x and y stay
  /// paired.
  /// </summary>
  public int GetDropFromX()
  {
    return m_customDropFroms[m_fallSeed % m_customDropFroms.Count].m_x;
  }

  public int GetDropFromY()
  {
    return m_customDropFroms[m_fallSeed % m_customDropFroms.Count].m_y;
  }
  
  /// <summary>
  /// Returns whether the piece changed the board; an empty cell always reports false.
  /// </summary>
  public bool PostMove(GameBoard board)
  {
    bool changed = false;
    
    if (m_hasPiece)
    {
      // keep doing stuff while this piece will let us alter the board
      changed = m_currentPiece.PostMove(board, this);
    }

    return changed;
  }

  public void PostMoveActivate(GameBoard board)
  {
    // place where the move modification of the piece really waits for the result of a match3
    if (m_hasPiece)
    {
      m_currentPiece.PostMoveActivate(board, this);
    }
  }

  void OnDestroy()
  {
    m_uiItem.OnDown -= OnPress;
    m_dragCalculator.OnDrag -= OnDrag;
  }
}
