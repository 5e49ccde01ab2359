// Stand-in for the Unity Ads service (legacy Advertisement API), written only for this project's calls; the ad
// service is not rebuilt: an initialized ad is always ready, and showing one prints "ad: ZONE" and reports it finished.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported { get { return true; } }

		public static bool isInitialized { get; internal set; }

		public static void Initialize(string gameId) { isInitialized = true; }

		public static bool IsReady(string zoneId) { return isInitialized; }

		public static void Show(string zoneId, ShowOptions options) {
			Console.WriteLine("ad: " + zoneId);
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
