/*
 * Callback for UIScreenManager.OnScreenShown, given the screen now shown.
 */
namespace ZalviZo
{
	public delegate void ScreenEventDelegate(UIScreen screen);
}
