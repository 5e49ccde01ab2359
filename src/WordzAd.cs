using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's rewarded ads, over Unity Ads: the reward callback runs only for an ad watched to
/// the end.
/// </summary>
public static class WordzAd {
	public static bool isInitialized {
		get { return Advertisement.isInitialized; }
	}

	public static bool IsReady(string zoneId) {
		return Advertisement.IsReady(zoneId);
	}

	public static void ShowAd(string zoneId, System.Action onFinished) {
		ShowOptions options = new ShowOptions();
		options.resultCallback = delegate(ShowResult result) {
			// A skipped or failed ad gives no reward.
			if (result == ShowResult.Finished) {
				onFinished();
			}
		};
		Advertisement.Show(zoneId, options);
	}
}
