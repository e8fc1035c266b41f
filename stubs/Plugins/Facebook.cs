// Stand-in for the Facebook SDK (Facebook.Unity): FB.Init and FB.ActivateApp; there is no network, the SDK just
// reports itself initialised.
namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static partial class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp() { }
	}
}
