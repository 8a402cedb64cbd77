// Stand-in for the ad SDK's Android plug-in, which can't be had here: it fetches no ads and keeps
// whether a banner exists and whether it shows.
public static class MoPubAndroid
{
	public static bool bannerCreated;
	public static bool bannerShown;

	public static void createBanner ()
	{
		bannerCreated = bannerShown = true;
	}

	public static void destroyBanner ()
	{
		bannerCreated = bannerShown = false;
	}

	public static void hideBanner (bool shouldHide)
	{
		bannerShown = bannerCreated && !shouldHide;
	}
}
