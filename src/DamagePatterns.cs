/*
 * Runs board-clearing patterns as coroutines: line and plus sweeps outward from an origin,
 * diamond-shaped area rings, and colour-wide passes that clear, stripe or glow matching pieces.
 * DoDestroyStyle counts itself in m_runningDestroys for IsRunning, posts the audio event, then
 * branches on the style. The colour-wide styles dim the board and hand off to DoRainbow, which
 * builds one ClearSpaceWithDelay enumerator per target and steps them all itself each frame so
 * bolts fire 0.05 seconds apart. TearDown stops all of this and resets the counter and the
 * dimming.
 */
using System;
using System.Collections;
using WingroveAudio;
using UnityEngine;
using System.Collections.Generic;

public class DamagePatterns : MonoBehaviour 
{
	public enum DestroyStyle
	{
		PlusShape,
		HorizontalLine,
		VerticalLine,
		Area,
		AllOfColour,
		All,
		AllOfColourArea,
		MakeColourStripes
	}

	enum RainbowFunc
	{
		AllOfColour,
		All,
		AllToStripe,
		AllToBomb
	}

	[SerializeField]
	PieceModificationReference m_verticalPieceModREF;
	[SerializeField]
	PieceModificationReference m_horizontalPieceModREF;
	[SerializeField]
	PieceModificationReference m_glowingPieceModREF;

	[SerializeField]
	BoardDim m_boardDim;
	
	/// <summary>
	/// Decremented only when DoDestroyStyle reaches its end, so a coroutine stopped early leaves it
	/// raised until TearDown resets it.
	/// </summary>
	int m_runningDestroys;

	public IEnumerator DoDestroyStyle(GameBoard board, DestroyStyle style, int thickness, string audioEventString, GameBoardSpace origin, 
	                                  int scorePerDestroyed, float delay, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, GameObject effectSystemInstance)
	{
		BoardTemplate boardTemplate = board.CurrentBoard;

		++m_runningDestroys;

		// A null origin becomes (-1, -1).
		int originX = origin == null ? -1 : origin.GetX();
		int originY = origin == null ? -1 : origin.GetY();

		if(audioEventString != null)
		{
			WingroveRoot.Instance.PostEvent(audioEventString);
		}

		switch(style)
		{
			case DestroyStyle.PlusShape:
			case DestroyStyle.HorizontalLine:
			case DestroyStyle.VerticalLine:

			// Round rad reaches distance rad along each active axis across a band 2*thickness+1
			// wide; with thickness 1 a horizontal round 2 collects six cells at x±2, y-1..y+1.
			for(int rad = 0 ; rad < Mathf.Max(boardTemplate.m_height, boardTemplate.m_width); ++rad)
			{
				// The set removes duplicates, such as the origin added twice at rad 0 and the
				// off-board nulls.
				HashSet<GameBoardSpace> thisRound = new HashSet<GameBoardSpace>();
				
				for(int t = -thickness ; t <= thickness ; ++t)
				{
					if(style == DestroyStyle.PlusShape || style == DestroyStyle.HorizontalLine)
					{
						thisRound.Add(board.Get(originX + rad, originY + t));
						thisRound.Add(board.Get(originX - rad, originY + t));
					}
					if(style == DestroyStyle.PlusShape || style == DestroyStyle.VerticalLine)
					{
						thisRound.Add(board.Get(originX + t, originY + rad));
						thisRound.Add(board.Get(originX + t, originY - rad));
					}
				}
				
				bool anyFound = false;
				foreach(GameBoardSpace gbs in thisRound)
				{
					if(gbs != null)
					{
						if(gbs.GetActivePiece() != null)
						{
							// Scoring needs a piece, but the space is cleared whether or not one
							// is present.
							board.Score(gbs, scorePerDestroyed);
						}
						yield return StartCoroutine(board.ClearSpaceRegular(gbs, comboIgnoreA, comboIgnoreB, false));
						anyFound = true;
					}
				}
				
				// Waiting only after rounds that hit the board keeps the sweep from idling once it
				// passes every edge.
				if(anyFound)
					yield return new WaitForSeconds(delay);
			}
			break;

			case DestroyStyle.Area:
			{
				// Ring rad holds cells with |x|+|y| equal to rad inside the square; thickness 1
				// gives the origin, then the four orthogonal cells, then the four diagonals. Every
				// ring waits, even an empty one.
				for(int rad = 0 ; rad <= thickness * 2 ; ++rad)
				{
					HashSet<GameBoardSpace> thisRound = new HashSet<GameBoardSpace>();

					for(int x = -thickness ; x <= thickness ; ++x)
					{
						for(int y = -thickness ; y <= thickness ; ++y)
						{
							if(Mathf.Abs(x) + Mathf.Abs(y) == rad)
							{
								thisRound.Add(board.Get(originX+x,originY+y));
							}
						}
					}

					foreach(GameBoardSpace gbs in thisRound)
					{
						if(gbs != null)
						{
							if(gbs.GetActivePiece() != null)
							{
								board.Score(gbs, scorePerDestroyed);
							}
							yield return StartCoroutine(board.ClearSpaceRegular(gbs, comboIgnoreA, comboIgnoreB, false));
						}
					}

					yield return new WaitForSeconds(delay);
				}
			}
			break;

			case DestroyStyle.AllOfColour:
			{
				m_boardDim.Dim();

				PieceType match = null;

				// Without a matchable piece at the origin, the most common type on the board is
				// targeted.
				if(origin == null || origin.GetActivePiece() == null || !origin.GetActivePiece().IsMatchable())
				{
					match = board.GetMostCommonType();
				}
				else
				{
					match = origin.GetActivePiece().GetPieceType();
				}
				
				if(match != null)
				{
					// The orthogonal neighbours of every matching cell are gathered without
					// duplicates and each damaged once before the colour pass.
					HashSet<GameBoardSpace> adjacents = new HashSet<GameBoardSpace>();
					
					for(int x = 0 ; x < boardTemplate.m_width ; ++x)
					{
						for(int y = 0 ; y < boardTemplate.m_height ; ++y)
						{
							GameBoardSpace gbs = board.Get(x,y);
							
							if(gbs != null)
							{
								PieceType pt = gbs.GetPieceType();
								
								if(pt != null)
								{
									if(pt.Matches(match))
									{
										adjacents.Add(board.Get(x-1,y));
										adjacents.Add(board.Get(x+1,y));
										adjacents.Add(board.Get(x,y-1));
										adjacents.Add(board.Get(x,y+1));
									}
								}
							}
						}
					}

					foreach(GameBoardSpace adjacent in adjacents)
					{
						if(adjacent != null)
						{
							board.Damage(adjacent.GetX(), adjacent.GetY(), comboIgnoreA, comboIgnoreB, origin, origin == null ? null : origin.GetActivePiece());
						}
					}

					FXStream streamSystem = effectSystemInstance == null ? null : effectSystemInstance.GetComponent<FXStream>();
					yield return StartCoroutine(DoRainbow(match, streamSystem, boardTemplate, board, scorePerDestroyed, comboIgnoreA, comboIgnoreB, 
					                                      RainbowFunc.AllOfColour, origin));
				}
				else
				{
					FXStream streamSystem = effectSystemInstance == null ? null : effectSystemInstance.GetComponent<FXStream>();
					// Nothing matched, so the stream effect is stopped here instead of by
					// DoRainbow.
					if(streamSystem != null)
					{
						streamSystem.StopEffect();
					}
				}
				
				yield return new WaitForSeconds(delay);
				
				m_boardDim.UnDim();
			}
			break;

			case DestroyStyle.AllOfColourArea:
			{
				m_boardDim.Dim();
				
				// This style and MakeColourStripes read the origin's piece directly, so they need
				// an origin holding an active piece.
				PieceType match = origin.GetActivePiece().GetPieceType();
				
				{
					FXStream streamSystem = effectSystemInstance == null ? null : effectSystemInstance.GetComponent<FXStream>();
					yield return StartCoroutine(DoRainbow(match, streamSystem, boardTemplate, board, scorePerDestroyed, comboIgnoreA, comboIgnoreB,
					                                      RainbowFunc.AllToBomb, origin));
				}
				
				yield return new WaitForSeconds(delay);
				
				m_boardDim.UnDim();
			}
			break;

			case DestroyStyle.MakeColourStripes:
			{
				m_boardDim.Dim();
				
				PieceType match = origin.GetActivePiece().GetPieceType();
				
				{
					FXStream streamSystem = effectSystemInstance == null ? null : effectSystemInstance.GetComponent<FXStream>();
					yield return StartCoroutine(DoRainbow(match, streamSystem, boardTemplate, board, scorePerDestroyed, comboIgnoreA, comboIgnoreB,
					                                      RainbowFunc.AllToStripe, origin));
				}
				
				yield return new WaitForSeconds(delay);
				
				m_boardDim.UnDim();
			}
			break;

			case DestroyStyle.All:
			{
				m_boardDim.Dim();

				FXStream streamSystem = effectSystemInstance == null ? null : effectSystemInstance.GetComponent<FXStream>();
				// A null match with RainbowFunc.All selects every piece on the board.
				yield return StartCoroutine(DoRainbow(null, streamSystem, boardTemplate, board, scorePerDestroyed, comboIgnoreA, comboIgnoreB, 
				                                      RainbowFunc.All, origin));

				yield return new WaitForSeconds(delay);
				
				m_boardDim.UnDim();
			}
			break;
		}

		--m_runningDestroys;
	}

	/// <summary>
	/// Waits delayI for its stagger, fires a bolt, waits delayF for the bolt to travel, then acts
	/// on the space. Both waits count down by Time.deltaTime per step, which tracks real time
	/// because DoRainbow steps it once per frame.
	/// </summary>
	IEnumerator ClearSpaceWithDelay(float delayI, float delayF, GameBoardSpace gbs, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, GameBoard board,
	                                FXStream streamFX, RainbowFunc function, int scorePerDestroyed)
	{
		while(delayI > 0.0f)
		{
			delayI -= Time.deltaTime;
			yield return null;
		}

		if(streamFX != null)
		{
			// Empty spaces get an uncoloured bolt.
			streamFX.DoBoltTowards(gbs.transform, (gbs.GetPieceType() != null) ? gbs.GetPieceType().m_effectColor : BoardEffects.EffectColor.None);	
		}

		while(delayF > 0.0f)
		{
			delayF -= Time.deltaTime;
			yield return null;
		}

		if(function == RainbowFunc.All || function == RainbowFunc.AllOfColour)
		{
			board.Score(gbs, scorePerDestroyed);
			yield return StartCoroutine(board.ClearSpaceRegular(gbs, comboIgnoreA, comboIgnoreB, false));
		}
		else if(function == RainbowFunc.AllToStripe)
		{
			ActivePiece piece = gbs.GetActivePiece();
			if(piece != null)
			{
				// Range(0,10) yields 0 to 9, so vertical and horizontal stripes are equally
				// likely.
				piece.SetModification(UnityEngine.Random.Range(0,10) >= 5 ? m_verticalPieceModREF.Get() : m_horizontalPieceModREF.Get());
			}
		}
		else if(function == RainbowFunc.AllToBomb)
		{
			ActivePiece piece = gbs.GetActivePiece();
			if(piece != null)
			{
				piece.SetModification(m_glowingPieceModREF.Get());
			}
		}
	}

	public void TearDown()
	{
		StopAllCoroutines();
		m_runningDestroys = 0;
		m_boardDim.TearDown();
	}

	IEnumerator DoRainbow(PieceType match, FXStream stream, BoardTemplate boardTemplate, GameBoard board, int scorePerDestroyed, 
	                      GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, RainbowFunc function, GameBoardSpace origin)
	{
		// These enumerators are not handed to StartCoroutine; the loop below advances them.
		List<IEnumerator> runningCoroutines = new List<IEnumerator>(64);

		float inBetweenDelay = stream == null ? 0.0f : stream.GetBoltTime();
		float incDelay = 0.0f;

		for(int x = 0 ; x < boardTemplate.m_width ; ++x)
		{
			for(int y = 0 ; y < boardTemplate.m_height ; ++y)
			{
				GameBoardSpace gbs = board.Get(x,y);
				
				if(gbs != null)
				{
					PieceType pt = gbs.GetPieceType();
					
					if(pt != null)
					{
						if(function == RainbowFunc.All || pt.Matches(match))
						{
							runningCoroutines.Add(ClearSpaceWithDelay(incDelay, inBetweenDelay, gbs, comboIgnoreA, comboIgnoreB, board, stream, function, scorePerDestroyed));
							// Each later target starts 0.05 seconds after the one before, so the
							// tenth waits 0.45 seconds before its bolt.
							incDelay += 0.05f;
						}
					}
				}
			}
		}

		// Every enumerator is advanced once per frame until none reports more work. Values they
		// yield are not waited on, so a clear they start with StartCoroutine continues on its own.
		bool foundAny = true;
		while(foundAny)
		{
			foundAny = false;
			foreach(IEnumerator run in runningCoroutines)
			{
				if(run != null)
					foundAny |= run.MoveNext();
			}
			yield return null;
		}
		
		if(stream != null)
		{
			stream.StopEffect();
		}

		if(function == RainbowFunc.AllOfColour)
		{
			// Clears the combo partner: comboIgnoreA unless it is the origin, otherwise
			// comboIgnoreB.
			if(comboIgnoreA != null && origin != comboIgnoreA)
			{
				yield return StartCoroutine(board.ClearSpaceRegular(comboIgnoreA, comboIgnoreA, comboIgnoreB, false));
			}
			else if(comboIgnoreB != null)
			{
				yield return StartCoroutine(board.ClearSpaceRegular(comboIgnoreB, comboIgnoreA, comboIgnoreB, false));
			}
		}
		
	}

	public bool IsRunning()
	{
		return m_runningDestroys > 0;
	}
}
