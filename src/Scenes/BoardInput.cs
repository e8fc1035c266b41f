// The host's and tests' hands on the board: a drag from one cell to the next through the tk2d touch stand-in (the
// path GameBoardSpace + DragCalculator -> GameBoard.TrySwap), a tap on a cell, and the board as text.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;

namespace GameScenes
{
	public static class BoardInput
	{
		static GameBoard Board
		{
			get
			{
				GameFlowManager flow = SingletonManager.Get<GameFlowManager>();
				return flow == null ? null : flow.Board;
			}
		}

		public static bool Swap(int x1, int y1, int x2, int y2)
		{
			GameBoardSpace a = Cell(x1, y1), b = Cell(x2, y2);
			if (a == null || b == null)
				return false;
			// A finger pointer prompting a move lies in front of its cell and takes the touch there.
			FingerPointer finger = Kit.Link("Link_BoardFingerPointer").ResolveAs<FingerPointer>();
			bool prompt = finger != null && finger.gameObject.activeInHierarchy && finger.GetComponent<Collider>().enabled
				&& (Vector2)finger.transform.position == (Vector2)a.transform.position;
			Tk2dInput.Press((prompt ? (Component)finger : a).GetComponent<tk2dUIItem>(), Tk2dInput.ScreenPoint(a.gameObject));
			Tk2dInput.MoveTo(Tk2dInput.ScreenPoint(b.gameObject));
			Tk2dInput.Release();
			return true;
		}

		public static bool Tap(int x, int y)
		{
			GameBoardSpace a = Cell(x, y);
			if (a == null)
				return false;
			Tk2dInput.Tap(a.GetComponent<tk2dUIItem>());
			return true;
		}

		public static List<string> Lines()
		{
			List<string> lines = new List<string>();
			GameBoard board = Board;
			if (board == null || board.GetSpaces() == null)
				return lines;
			for (int y = board.GetHeight() - 1; y >= 0; y--)
			{
				StringBuilder line = new StringBuilder();
				for (int x = 0; x < board.GetWidth(); x++)
				{
					GameBoardSpace s = board.Get(x, y);
					ActivePiece p = s == null ? null : s.GetActivePiece();
					string cell = s == null || !s.IsFillableSpaceIfEmpty() ? "#" : p == null ? "." : p.GetPieceType().name;
					if (p != null && p.GetModification() != null)
						cell += "+" + p.GetModification().name;
					if (p != null && p.GetBehaviourModificationOriginal() != null)
						cell += "+" + p.GetBehaviourModificationOriginal().name;
					line.Append(x == 0 ? "" : " ").Append(cell.PadRight(12));
				}
				lines.Add(line.ToString().TrimEnd());
			}
			return lines;
		}

		static GameBoardSpace Cell(int x, int y)
		{
			GameBoard board = Board;
			return board == null || board.GetSpaces() == null ? null : board.Get(x, y);
		}
	}
}
