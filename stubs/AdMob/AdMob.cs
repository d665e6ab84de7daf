// Stand-in for the AdMob plugin (Prime31 style): never has an ad; banners and interstitials asked for are counted, never shown.
public enum AdMobBanner { SmartBanner }
public enum AdMobLocation { BOTTOM, CENTER }

public static class AdMob
{
	public static bool Initialised { get; private set; }
	/// <summary>True between createBanner and destroyBanner (the banner the game wants; none is ever shown).</summary>
	public static bool BannerWanted { get; private set; }
	public static AdMobLocation BannerLocation { get; private set; }
	public static int BannerRequests { get; private set; }
	public static int InterstitialRequests { get; private set; }
	public static int InterstitialDisplayRequests { get; private set; }

	static AdMob()
	{
		UnityEngine.Player.ResetHooks += () =>
		{
			Initialised = BannerWanted = false; BannerLocation = AdMobLocation.BOTTOM;
			BannerRequests = InterstitialRequests = InterstitialDisplayRequests = 0;
		};
	}

	public static void init(string androidPublisherId, string iosPublisherId) => Initialised = true;
	public static void setTestDevices(string[] testDevices) { }

	public static void createBanner(string androidAdUnitId, string iosAdUnitId, AdMobBanner type, AdMobLocation location)
	{
		BannerRequests++; BannerWanted = true; BannerLocation = location;
	}
	public static void destroyBanner() => BannerWanted = false;

	public static bool isInterstitalReady() => false;
	public static void requestInterstital(string androidAdUnitId, string iosAdUnitId) => InterstitialRequests++;
	/// <summary>No interstitial is ever loaded: counted, nothing shown.</summary>
	public static void displayInterstital() => InterstitialDisplayRequests++;
}
