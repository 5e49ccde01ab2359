using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's saved data: coins, item levels, the 2x coin purchase, ad bonus plays, high score
/// and settings. Init loads them from PlayerPrefs once; every change is saved at once.
/// </summary>
public static class GameData {
	public const string KEY_BROOM = "broom";
	public const string KEY_BOMB = "bomb";
	public const string KEY_MAGNET = "magnet";
	public const string KEY_CLOCK = "clock";
	public const string KEY_COIN = "coin";

	static string[] ITEM_KEYS = { KEY_BROOM, KEY_BOMB, KEY_MAGNET, KEY_CLOCK };

	public static bool AutoSpawn = false;

	public static bool IsLoaded { get; private set; }
	public static bool Is2xPurchased { get; private set; }

	static int coin;
	static Dictionary<string, int> levels = new Dictionary<string, int>();
	static int adCount;
	/// <summary>
	/// Whether the round now being played used up a bonus play, so it keeps the bonus to its end.
	/// </summary>
	static bool roundUsedAd;
	static int playCount;
	static int highScore;
	static bool rated;
	static bool firstTutorialShown;
	static bool itemTutorialShown;
	static bool soundEnabled = true;

	public static void Init() {
		if (IsLoaded) {
			return;
		}
		GameDataParse.i.Start();
		coin = PlayerPrefs.GetInt(KEY_COIN, 0);
		foreach (string key in ITEM_KEYS) {
			// An item that costs nothing to unlock starts unlocked at level 0.
			levels[key] = PlayerPrefs.GetInt("level_" + key, GetUnlockPrice(key) == 0 ? 0 : -1);
		}
		Is2xPurchased = GetBool("coin2x", false);
		adCount = PlayerPrefs.GetInt("adcount", 0);
		roundUsedAd = false;
		playCount = PlayerPrefs.GetInt("playcount", 0);
		highScore = PlayerPrefs.GetInt("highscore", 0);
		rated = GetBool("rated", false);
		firstTutorialShown = GetBool("firsttutorial", false);
		itemTutorialShown = GetBool("itemtutorial", false);
		soundEnabled = GetBool("sound", true);
		IsLoaded = true;
	}

	/// <summary>
	/// Forgets the loaded values (after PlayerPrefs.DeleteAll) so the next Init reads them again.
	/// </summary>
	public static void ResetFirst() {
		IsLoaded = false;
	}

	public static int Coin {
		get { return coin; }
		set {
			coin = value;
			PlayerPrefs.SetInt(KEY_COIN, coin);
		}
	}

	public static void Coin2xPurchased() {
		Is2xPurchased = true;
		SetBool("coin2x", true);
	}

	public static void Coin2xRefunded() {
		Is2xPurchased = false;
		SetBool("coin2x", false);
	}

	public static bool IsIAPPurchased() {
		return Is2xPurchased;
	}

	public static int AdCount() {
		return adCount;
	}

	public static void AdWatch() {
		SetAdCount(5);
	}

	/// <summary>
	/// Counts a play; a round started while bonus plays are left uses one of them.
	/// </summary>
	public static void PlayGame() {
		playCount++;
		PlayerPrefs.SetInt("playcount", playCount);
		roundUsedAd = adCount > 0;
		if (roundUsedAd) {
			SetAdCount(adCount - 1);
		}
	}

	static void SetAdCount(int count) {
		adCount = count;
		PlayerPrefs.SetInt("adcount", adCount);
	}

	public static int GetPlayCount() {
		return playCount;
	}

	/// <summary>
	/// 2 with the purchase, else 1; doubled while bonus plays are left or the current round used
	/// one, so the purchase and an ad together give 4.
	/// </summary>
	public static int GetCoinMultiplier() {
		int multiplier = Is2xPurchased ? 2 : 1;
		if (adCount > 0 || roundUsedAd) {
			multiplier *= 2;
		}
		return multiplier;
	}

	public static int GetHighScore() {
		return highScore;
	}

	public static void SetHighScore(int score) {
		highScore = score;
		PlayerPrefs.SetInt("highscore", highScore);
	}

	public static bool BeenRatedApp() {
		return rated;
	}

	public static void RateApp() {
		rated = true;
		SetBool("rated", true);
	}

	public static bool IsNew() {
		return !firstTutorialShown;
	}

	public static void SetFirstTutorialShown() {
		firstTutorialShown = true;
		SetBool("firsttutorial", true);
	}

	public static bool IsItemTutorialShown() {
		return itemTutorialShown;
	}

	public static void ItemTutorialShown() {
		itemTutorialShown = true;
		SetBool("itemtutorial", true);
	}

	public static bool IsSoundEnabled() {
		return soundEnabled;
	}

	public static bool ToggleSound() {
		soundEnabled = !soundEnabled;
		SetBool("sound", soundEnabled);
		return soundEnabled;
	}

	/// <summary>
	/// -1 while the item is locked, then 0 up to the last level in shopconfig.
	/// </summary>
	public static int GetCurrentLevel(string key) {
		return levels[key];
	}

	static void SetLevel(string key, int level) {
		levels[key] = level;
		PlayerPrefs.SetInt("level_" + key, level);
	}

	/// <summary>
	/// How many letters charge the item at its current level; -1 when locked (there is no level -1
	/// row).
	/// </summary>
	public static int GetCurrentNum(string key) {
		return GameConfig.GetItemData(key).GetValue(GetCurrentLevel(key));
	}

	public static bool UnlockItem(string key) {
		int price = GetUnlockPrice(key);
		if (GetCurrentLevel(key) != -1 || coin < price) {
			return false;
		}
		Coin -= price;
		SetLevel(key, 0);
		GameCenterHandler.i.UnlockItem(key);
		return true;
	}

	public static bool UpgradeItem(string key) {
		int price = GetUpgradePrice(key, GetCurrentLevel(key) + 1);
		if (price == -1 || coin < price) {
			return false;
		}
		Coin -= price;
		SetLevel(key, GetCurrentLevel(key) + 1);
		return true;
	}

	public static int GetUnlockPrice(string key) {
		return GameConfig.GetItemData(key).unlockPrice;
	}

	/// <summary>
	/// The price of reaching the given level, or -1 when the item has no such level.
	/// </summary>
	public static int GetUpgradePrice(string key, int level) {
		return GameConfig.GetItemData(key).GetUpgradePrice(level);
	}

	public static string GetDescription(string key) {
		return GameConfig.GetItemData(key).description;
	}

	public static string GetShopDesc(string key) {
		return GameConfig.GetItemData(key).shopDescription;
	}

	/// <summary>
	/// The cheapest thing still for sale: a locked item's unlock or an unlocked item's next level;
	/// int.MaxValue when everything is bought.
	/// </summary>
	public static int MinimumUpgradeCost() {
		int minimum = int.MaxValue;
		foreach (string key in ITEM_KEYS) {
			int level = GetCurrentLevel(key);
			int price = level == -1 ? GetUnlockPrice(key) : GetUpgradePrice(key, level + 1);
			if (price != -1 && price < minimum) {
				minimum = price;
			}
		}
		return minimum;
	}

	public static Color HexToColor(string hex) {
		return BtnEffectScript.HexToColor(hex);
	}

	static bool GetBool(string key, bool defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
