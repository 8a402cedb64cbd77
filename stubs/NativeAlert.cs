// Stand-in for the device's native alert, which can't be had here: it prints its title and message.
public static class NativeAlert
{
	public static void Show (string title, string message)
	{
		UnityEngine.Debug.Log("[" + title + "] " + message);
	}
}
