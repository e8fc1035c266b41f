/*
 * Raises the board's contents from the bottom after each move, inserting new pieces underneath.
 * OnPostMove starts PushUpPieces with the board's dig biases; while RequireMoreRocks holds, each
 * bottom fillable space has its column shifted up by NudgeUp and a new piece created in it, the
 * depth counter rises, and the board is allowed to settle. The board is non-interactive for the
 * whole run.
 */
using UnityEngine;
using System.Collections;

public class Digger : MonoBehaviour 
{
	[SerializeField]
	PieceTypeReference m_digPieceTypeREF;

	/// <summary>
	/// Rows pushed so far, reported by GetDepth and zeroed by Reset.
	/// </summary>
	int m_height;
	
	public void Reset()
	{
		m_height = 0;	
	}
	
	public int GetDepth()
	{
		return m_height;
	}
	
	bool RequireMoreRocks(GameBoard board)
	{
		int w = board.GetWidth();
		int h = board.GetHeight();
		
		int pieces = 0;
		// Set one above the bottom space found last in scan order, so the last such column decides
		// which row is checked.
		int baseY = 1;
		
		for(int x = 0 ; x < w ; ++x)
		{
			for(int y = 0 ; y < h ; ++y)
			{
				GameBoardSpace gbs = board.Get(x,y);
				
				if(gbs != null && gbs.IsFillableSpaceIfEmpty() && board.IsBottomSpace(gbs.GetX(), gbs.GetY()))
				{
					baseY = gbs.GetY() + 1;
					pieces++;
				}
			}
		}

		for(int x = 0 ; x < w ; ++x)
		{
			GameBoardSpace gbs = board.Get(x, baseY);
			if(gbs != null)
			{
				ActivePiece p = gbs.GetActivePiece();
				if(p != null && p.GetPieceType() == m_digPieceTypeREF)
				{
					// A dig piece already in that row stops the pushing even when bottom spaces
					// exist.
					pieces = -1;
				}
			}
		}
		
		// True only when at least one bottom space was found and the checked row holds no dig
		// piece.
		return pieces > 0;
	}
	
	public IEnumerator PushUpPieces(GameBoard board, BoardTemplate.DropBiasSetup[] raiseBiases)
	{
		board.SetInteractive(false);

		while(RequireMoreRocks(board))
		{
			int w = board.GetWidth();
			int h = board.GetHeight();
			
			for(int x = 0 ; x < w ; ++x)
			{
				for(int y = 0 ; y < h ; ++y)
				{
					GameBoardSpace gbs = board.Get(x,y);
					
					if(gbs != null && gbs.IsFillableSpaceIfEmpty() && board.IsBottomSpace(gbs.GetX(), gbs.GetY()))
					{
						NudgeUp(gbs, board);
	
						if(raiseBiases != null && raiseBiases.Length > 0)
						{
							// Weighted random pick; the new piece enters moving in direction (0,
							// -1).
							BoardTemplate.DropBiasSetup bias = (BoardTemplate.DropBiasSetup)BiasedRandom.GetRandomBiased(raiseBiases);
							
							board.GetPieceCreator().CreatePiece(gbs, ((PieceTypeReference)bias.GetObject()).Get(), new Vector2(0.0f, -1.0f), false, false);
						}
						else
						{
							board.GetPieceCreator().CreatePiece(gbs, m_digPieceTypeREF.Get(), new Vector2(0.0f, -1.0f), false, false);	
						}
					}
				}
			}
			
			++m_height;
			// Lets falls and matches finish before the condition is checked again.
			yield return StartCoroutine(board.WaitForFinished());
		}

		board.SetInteractive(true);
	}
	
	void NudgeUp(GameBoardSpace space, GameBoard board)
	{
		var chain = new System.Collections.Generic.List<GameBoardSpace>();
		
		// Builds the column from the bottom space upward by following GetFallFromSpace until it
		// returns null.
		for(GameBoardSpace gbs = space ; gbs != null ; gbs = board.GetFallFromSpace(gbs.GetX(), gbs.GetY(), true, true))
		{
			chain.Add(gbs);
		}

		// The top space is cleared first, then each lower piece swaps into the space above it; for
		// a chain bottom, middle, top that clears top, swaps middle with top, then bottom with
		// middle, leaving the bottom free for the new piece.
		for(int i = chain.Count - 1 ; i >= 0 ; --i)
		{
			if(i == chain.Count - 1)
			{
				board.ClearSpaceInstant(chain[i]);
			}
			else
			{
				board.Swap(chain[i].GetX(), chain[i].GetY(), chain[i+1].GetX(), chain[i+1].GetY(), true, false, true, true, true);
			}
		}
	}

	public void OnPostMove(GameBoard board)
	{
		StartCoroutine(PushUpPieces(board, board.GetDigBiases()));
	}
}
