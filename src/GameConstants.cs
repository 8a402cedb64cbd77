/// <summary>
/// Rating links for the app store: one general, one for iPad.
/// </summary>
public class GameConstants
{
	public const string ITUNES_URL = "http://store.example/app/rate";
	public const string ITUNES_URL_iPad = "http://store.example/app-ipad/rate";
}
