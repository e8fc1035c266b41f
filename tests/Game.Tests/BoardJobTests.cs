using System;
using System.Linq;
using GameScenes;
using UnityEngine;
using Xunit;

// The board's jobs through the built scenes, as the host plays them: each mode's own rule and panel, specials and
// their combinations, the cauldron's reactions, blockers and the counting bomb, the shuffle and the hint.
public class BoardJobTests : GameJobTest
{
	static readonly string[] Colours = { "RedPiece", "GreenPiece", "BluePiece", "YellowPiece", "OrangePiece", "PurplePiece" };

	static string At(int x, int y)
	{
		GameBoardSpace s = Flow.Board.Get(x, y);
		return s == null || s.GetActivePiece() == null ? null : s.GetPieceType().name;
	}

	static void Put(int x, int y, string piece) { Flow.Board.Get(x, y).GetActivePiece().ChangeType(Resources.Load<PieceType>("Pieces/" + piece)); }

	// Lays out n of a piece in a row from (x, y) that the move of its last cell's upper neighbour down completes (the
	// pieces around made other), and makes that move.
	static void MatchRow(string piece, int n = 3, int x = 0, int y = 0)
	{
		int m = x + n - 1;
		string other = Colours.First(c => c != piece && c != At(m - 1, y + 1) && c != At(m + 1, y + 1) && c != At(m, y + 2));
		for (int i = x - 1; i <= m + 1; i++)
			foreach (int j in new[] { y - 1, y, y + 1 })
				if (At(i, j) == piece)
					Put(i, j, other);
		for (int i = x; i < m; i++)
			Put(i, y, piece);
		Put(m, y + 1, piece);
		Swap(new[] { m, y + 1, m, y });
	}

	[Fact]
	public void FourInARowMakesAStripeThatClearsItsLineAndTwoSpecialsSwappedFireTheirCombination()
	{
		PlayLevel();
		GameBoard b = Flow.Board;
		MatchRow("PurplePiece", 4);
		GameBoardSpace stripe = b.GetSpaces().Cast<GameBoardSpace>().First(s => s.GetPieceModification() != null && s.GetPieceType().name == "PurplePiece");
		Assert.StartsWith("Stripe", stripe.GetPieceModification().name);
		int sx = stripe.GetX(), sy = stripe.GetY(), dx = sx <= 4 ? 1 : -1, dy = sy < 7 ? 1 : -1;
		Put(sx + dx, sy + dy, "PurplePiece");
		Put(sx + 2 * dx, sy, "PurplePiece");
		int cleared = Session.GetTotalPiecesClearedDuringLevel();
		Swap(new[] { sx + dx, sy + dy, sx + dx, sy });
		Assert.True(Session.GetTotalPiecesClearedDuringLevel() - cleared >= 8);
		Assert.DoesNotContain(BoardInput.Lines(), l => l.Contains("PurplePiece+Stripe"));

		// A stripe swapped with a bomb makes no line; their combination clears three rows and three columns.
		b.Get(3, 3).GetActivePiece().SetModification(Resources.Load<PieceModification>("Modifications/StripeHorizontalMod"));
		b.Get(4, 3).GetActivePiece().SetModification(Resources.Load<PieceModification>("Modifications/BombMod"));
		int moves = Session.GetMoveCount();
		cleared = Session.GetTotalPiecesClearedDuringLevel();
		Swap(new[] { 3, 3, 4, 3 });
		Assert.Equal(moves + 1, Session.GetMoveCount());
		Assert.True(Session.GetTotalPiecesClearedDuringLevel() - cleared >= 30);
	}
}
