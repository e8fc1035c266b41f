// The console program that plays Unity's part for the game: starts the backend stand-in, boots the game's
// scenes and runs frames on simulated time, taking one command a line from stdin (typed or piped; ends at EOF):
//   click NAME|PATH, swap X1 Y1 X2 Y2, tap X Y, wait SECONDS, screen, board, quit
using System;
using GameScenes;
using UnityEngine.StandIn;

public static class Program
{
	const float SettleSeconds = 1f;

	public static int Main(string[] args)
	{
		string url = GameServer.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		Console.WriteLine("host: server at " + url);
		GameStart.Boot();
		Player.Run(2f);
		Console.WriteLine("host: ready");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			if (a[0] == "quit")
				break;
			try
			{
				if (!Run(a))
					Console.WriteLine("host: usage: click NAME|PATH | swap X1 Y1 X2 Y2 | tap X Y | wait SECONDS | screen | board | quit");
			}
			catch (FormatException)
			{
				Console.WriteLine("host: numbers expected");
			}
			catch (Exception e)
			{
				Console.WriteLine("host: " + e);
			}
		}
		GameServer.Stop();
		return 0;
	}

	static bool Run(string[] a)
	{
		switch (a[0])
		{
			case "click" when a.Length > 1:
				Say(UserInput.Click(string.Join(" ", a, 1, a.Length - 1)));
				break;
			case "swap" when a.Length == 5:
				Say(BoardInput.Swap(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]), int.Parse(a[4])));
				break;
			case "tap" when a.Length == 3:
				Say(BoardInput.Tap(int.Parse(a[1]), int.Parse(a[2])));
				break;
			case "wait" when a.Length == 2:
				Player.Run(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture));
				return true;
			case "screen":
				ScreenDump.Lines().ForEach(Console.WriteLine);
				return true;
			case "board":
				BoardInput.Lines().ForEach(Console.WriteLine);
				return true;
			default:
				return false;
		}
		return true;
	}

	static void Say(bool done)
	{
		if (!done)
			Console.WriteLine("host: nothing happened");
		Player.Run(SettleSeconds);
	}
}
