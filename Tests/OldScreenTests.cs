// The older screens: the title screen with its item rows (SceneSplash), the old result panel and the animation test.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class OldScreenTests : GameTest {
	void OpenSplash() {
		// Two frames run after the load request before the test reads the title screen.
		Application.LoadLevel("SceneSplash");
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>
	/// Row looks only at direct children of the item, while RowLabel accepts a slash path such as
	/// btnUpgrade/txtPrice.
	/// </summary>
	static GameObject Row(string item, string child) { return Find(item).transform.FindChild(child).gameObject; }

	static string RowLabel(string item, string path) { return Find(item).transform.Find(path).GetComponent<UILabel>().text; }

	static void TapRow(string item, string child) {
		Assert.True(Engine.Tap(Row(item, child)));
		Engine.Frame();
	}

	[Fact]
	public void TitleScreenShowsCoinsAndPlayStartsTheRound() {
		Boot();
		GameData.Coin = 7;
		// The music is stopped first, so a later menu-music line can only come from opening the
		// title screen.
		SoundManager.i.StopBgm();
		Output();
		OpenSplash();
		Assert.Equal("x7", Label("TxtCoins"));
		Assert.Contains("sound: ilw_menu_bgm", Output());
		GameMain.LaunchIndependant = false;
		Tap("btnPlay");
		Assert.True(Find("btnPlay").GetComponent<TweenScale>().enabled && Find("btnPlay").GetComponent<TweenAlpha>().enabled);
		Assert.Contains("sound: universal_click_sfx", Output());
		Wait(1.5f);
		string output = Output();
		Assert.Contains("scene: SceneGame", output);
		Assert.Contains("sound: ready", output);
		foreach (string[] pair in new[] { new[] { "btnShop", "SceneShop" }, new[] { "btnSetting", "SceneSetting" } }) {
			OpenSplash();
			Tap(pair[0]);
			Assert.Contains("scene: " + pair[1], Output());
		}
	}

	[Fact]
	public void ItemRowsUnlockAndUpgradeWithCoins() {
		Boot();
		string bomb = GameData.KEY_BOMB;
		// The coins cover exactly one unlock and the level 1 upgrade, so both taps together end at
		// x0 with one coin sound each.
		GameData.Coin = GameData.GetUnlockPrice(bomb) + GameData.GetUpgradePrice(bomb, 1);
		OpenSplash();
		Assert.Equal(GameData.GetDescription(bomb), RowLabel("ItemBomb", "Label"));
		Assert.Equal("x" + GameData.GetUnlockPrice(bomb), RowLabel("ItemBomb", "btnUnlock/txtUnlockPrice"));
		Output();
		TapRow("ItemBomb", "btnUnlock");
		Assert.False(Row("ItemBomb", "btnUnlock").activeSelf);
		Assert.Equal("x" + GameData.Coin, Label("TxtCoins"));
		Assert.Equal("Upgrade x" + GameData.GetUpgradePrice(bomb, 1), RowLabel("ItemBomb", "btnUpgrade/txtBuyMode") + " " + RowLabel("ItemBomb", "btnUpgrade/txtPrice"));
		TapRow("ItemBomb", "btnUpgrade");
		Assert.Equal(1, GameData.GetCurrentLevel(bomb));
		Assert.Equal("x0", Label("TxtCoins"));
		Assert.Equal("sound: coin_collect_sfx\nsound: coin_collect_sfx\n", Output());
		// These are the colours of a lit pip and an unlit pip. After one upgrade only indi1 is
		// lit.
		Color on = new Color32(0xFF, 0xE4, 0x0B, 255), off = new Color32(0x8B, 0x8A, 0x84, 255);
		Assert.Equal(on, Row("ItemBomb", "indi1").GetComponent<UISprite>().color);
		Assert.Equal(off, Row("ItemBomb", "indi2").GetComponent<UISprite>().color);
		// With 3 coins both taps are refused, so the coins, the levels and the output all stay
		// unchanged.
		GameData.Coin = 3;
		TapRow("ItemBomb", "btnUpgrade");
		TapRow("ItemMagnet", "btnUnlock");
		Assert.Equal("x3", Label("TxtCoins"));
		Assert.Equal(1, GameData.GetCurrentLevel(bomb));
		Assert.Equal(-1, GameData.GetCurrentLevel(GameData.KEY_MAGNET));
		Assert.Equal(string.Empty, Output());
	}

	[Fact]
	public void OldResultCountsTheScoreThenTheCoinsThenOffersClose() {
		Engine.LoadScene("SceneResult");
		List<string> seen = new List<string>();
		List<int> frames = new List<int>();
		// The loop records each new text on screen together with the frame where it first
		// appeared.
		for (int frame = 1; frame <= 240; frame++) {
			Engine.Frame();
			string text = Label("txtResultScore") + " " + Label("txtCoinEarn");
			if (seen.Count == 0 || seen[seen.Count - 1] != text) {
				seen.Add(text);
				frames.Add(frame);
			}
		}
		// The score climbs to 15000 in eight steps of 1875, then the coins count from 1 to 6.
		Assert.Equal(new[] { " ", "1875 ", "3750 ", "5625 ", "7500 ", "9375 ", "11250 ", "13125 ", "15000 ",
			"15000 x1", "15000 x2", "15000 x3", "15000 x4", "15000 x5", "15000 x6" }, seen);
		// Score steps come 7 frames apart and coin steps 16 frames apart, with a pause of 60 to 80
		// frames between the last score step and the first coin.
		Assert.Equal(7, frames[2] - frames[1]);
		Assert.Equal(16, frames[10] - frames[9]);
		Assert.InRange(frames[9] - frames[8], 60, 80);
		Tap("btnClose");
		Assert.Contains("scene: SceneSplash", Output());
		int score = ResultPanel.Score;
		// With a score of 5, the screen still ends on 6 coins and offers close. The finally block
		// puts the static back for other tests.
		ResultPanel.Score = 5;
		try {
			Engine.LoadScene("SceneResult");
			Wait(4f);
			Assert.Equal("5 x6", Label("txtResultScore") + " " + Label("txtCoinEarn"));
			Find("btnClose");
		} finally { ResultPanel.Score = score; }
	}

	[Fact]
	public void AnimationTestStepsThroughItsListAndWraps() {
		Engine.LoadScene("SceneAnimTest");
		Engine.Frame();
		List<string> shown = new List<string>();
		// Bang shows at the first tap and again at the twentieth, which fits a cycle of nineteen
		// entries.
		for (int i = 0; i < 20; i++) {
			Tap("btnNext");
			shown.Add(Find("AnimContainer").GetComponent<UISprite>().spriteName);
		}
		Assert.Equal(new[] { "bang/0000", "clickeffect/0000", "countdown1/0000" }, shown.GetRange(0, 3));
		Assert.Equal(new[] { "timesup/0000", "bang/0000" }, shown.GetRange(18, 2));
	}
}
