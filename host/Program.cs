// The console program that plays Unity's part for the game: for now only its entry point.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
