// Stand-in for Unity Ads (1.x): initialises but never has an ad ready; Show answers ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static bool allowPrecache { get; set; }
		/// <summary>How many times the game asked to show an ad, for tests.</summary>
		public static int ShowRequests { get; private set; }

		static Advertisement() { Player.ResetHooks += () => { isInitialized = false; allowPrecache = false; ShowRequests = 0; }; }

		/// <summary>
		/// Initialised at once, appId ignored; Unity Ads initialises asynchronously.
		/// </summary>
		public static void Initialize(string appId, bool testMode = false) => isInitialized = true;
		public static bool isReady(string zoneId = null) => false;

		/// <summary>No ad is ever ready: nothing is shown and the callback gets Failed.</summary>
		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			ShowRequests++;
			options?.resultCallback?.Invoke(ShowResult.Failed);
		}
	}
}
