// Items in a round: gauges, the four items, coin tiles, the item tutorial, and the collecting rules.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : RoundTest {
	/// <summary>
	/// These are in the gauge order. One test uses them to unlock and fully upgrade every item.
	/// </summary>
	static readonly string[] Keys = { GameData.KEY_BROOM, GameData.KEY_BOMB, GameData.KEY_MAGNET, GameData.KEY_CLOCK };

	static IndiGameItem Gauge(string name) { return Find(name).GetComponent<IndiGameItem>(); }

	/// <summary>The letters of the tiles still on (item tiles aside), sorted.</summary>
	static char[] LettersLeftOn() {
		// Sorting lets a test compare the letters left with an earlier snapshot regardless of
		// where the tiles sit in the grid.
		return Pads().Where(p => p.PadActive && char.IsLetter(p.letter[0])).Select(p => p.letter[0]).OrderBy(c => c).ToArray();
	}

	/// <summary>
	/// This reads activeSelf, the object's own flag, on a path under the game root, so a child can
	/// report true even if one of its parents is off.
	/// </summary>
	static bool Active(string path) { return Find("UI Root (Game)").transform.Find(path).gameObject.activeSelf; }

	[Fact]
	public void LettersFillTheirGaugesAndLockedItemsStayEmpty() {
		Engine.LoadScene("SceneGame");
		Wait(2f);
		// Broom starts unlocked at level 0, so its lock is hidden, while bomb starts locked.
		Assert.False(Active("Container/IndiBroom/ItemIcon/IconLocked"));
		Assert.True(Active("Container/IndiBomb/ItemIcon/IconLocked"));
		SpellUntil(() => GameConfig.GetCurrentValue(GameData.KEY_BROOM) > 1);
		Wait(0.2f);
		// Gauge fill is the current value over 12, checked to three decimals. For example, a value
		// of 3 gives 0.25. This 12 is also where CollectingCapsGrantsResetsAndSkipsLockedItems
		// sees the broom cap.
		Assert.Equal(GameConfig.GetCurrentValue(GameData.KEY_BROOM) / 12f, Fill("progress"), 3);
		Assert.Equal(0, GameConfig.GetCurrentValue(GameData.KEY_BOMB));
		Assert.Equal(0f, Find("IndiBomb").transform.Find("progress").GetComponent<UISprite>().fillAmount);
	}

	[Fact]
	public void AFullBroomBlinksOpensTheTutorialOnceAndSweeps() {
		PlayFromMenu();
		SpellUntil(() => GameObject.Find("ItemTutorial") != null);
		Assert.Contains("sound: bar_fill_up", Output());
		Assert.True(Active("Container/IndiBroom/bgBlink") && Active("Container/IndiBroom/bgActive"));
		// While the item tutorial is open, the bar does not move for a whole second.
		float fill = Fill("bar");
		Wait(1f);
		Assert.Equal(fill, Fill("bar"));
		Tap("BtnItemTutorialOk");
		Assert.Null(GameObject.Find("ItemTutorial"));
		// Re-reading the saved data shows that closing the tutorial stored its flag.
		GameData.ResetFirst();
		GameData.Init();
		Assert.True(GameData.IsItemTutorialShown());
		string left = Left();
		Tap("IndiBroom");
		Assert.Contains("sound: eraser_sfx", Output());
		Assert.StartsWith("sweep/", Anim().spriteName);
		Assert.Equal(left.OrderBy(c => c), LettersLeftOn());
		Wait(0.2f);
		Assert.Equal(0f, Fill("progress"));
		Assert.False(Active("Container/IndiBroom/bgBlink"));
	}

	[Fact]
	public void BombMagnetAndClockDoTheirWork() {
		GameData.Init();
		// 5000 coins let each item unlock. The empty loop repeats UpgradeItem until it is refused,
		// which happens at the top level or when coins run out.
		GameData.Coin = 5000;
		GameData.ItemTutorialShown();
		foreach (string key in Keys) {
			GameData.UnlockItem(key);
			while (GameData.UpgradeItem(key)) { }
		}
		PlayFromMenu();
		SpellUntil(() => new[] { "IndiBomb", "IndiMagnet", "IndiClock" }.All(g => Gauge(g).Count == 1));
		Spell();
		Wait(0.35f);
		Output();
		Spell(1);
		string word = Label("TxtNextWord");
		// The bomb scores every tile left at the current combo's cell score. For example, 6 tiles
		// at 10 points each adds 60.
		int score = GameConfig.Score, rest = Left().Length;
		Tap("IndiBomb");
		Assert.Equal(score + rest * GameConfig.GetCellScore(GameConfig.Combo), GameConfig.Score);
		Assert.StartsWith("bang/", Anim().spriteName);
		Wait(0.5f);
		Assert.Equal(word, Left());
		Tap("IndiMagnet");
		Assert.StartsWith("magnet/", Anim().spriteName);
		Spell(1);
		Assert.Equal(word, Left());
		Wait(0.7f);
		// This reads the grid top row first, by descending y, and left to right within a row.
		// Rounding y keeps tiles of the same row together despite small float differences, and
		// after the magnet the word's letters must come first.
		string read = new string(Pads().OrderBy(p => -Math.Round(p.transform.localPosition.y)).ThenBy(p => p.transform.localPosition.x).Select(p => p.letter[0]).ToArray());
		Assert.StartsWith(word, read);
		Assert.All(Pads().Where(p => word.Contains(p.letter)), p => Assert.True(p.transform.Find("LetterSprite").gameObject.activeSelf));
		float fill = Fill("bar");
		Tap("IndiClock");
		// The bar is a fraction of 60 seconds, so the clock must add 10 seconds, give or take 0.1.
		Assert.InRange(Fill("bar") - fill, 9.9f / 60, 10.1f / 60);
		string output = Output();
		Assert.True(output.IndexOf("sound: bomb_sfx_1") < output.IndexOf("sound: broom_sfx_2") && output.IndexOf("sound: broom_sfx_2") < output.IndexOf("sound: clock_bonus_collect"), output);
		Assert.Equal(0, Gauge("IndiBomb").Count + Gauge("IndiMagnet").Count + Gauge("IndiClock").Count);
	}

	[Fact]
	public void AutoItemsAreQueuedShownAndComeAsTiles() {
		PlayFromMenu(auto: true);
		SpellUntil(() => GameConfig.BonusItem.Contains(GameConfig.ITEM_LETTER_BROOM));
		Assert.Contains("sound: bar_fill_up", Output());
		Assert.True(Find("IndiBroom").transform.Find("ItemIcon").GetComponent<TweenScale>().enabled);
		bool first = GameConfig.BonusItem[0] == GameConfig.ITEM_LETTER_BROOM;
		// The next-item box shows the broom icon only when the broom is first in the queue;
		// otherwise the test expects the coin icon.
		Assert.Equal(first ? "iconbroom" : "iconcoin", Find("NextItemContainer").GetComponent<UISprite>().spriteName);
		Wait(0.35f);
		SpellUntil(() => Pads().Any(p => p.letter == GameConfig.ITEM_LETTER_BROOM));
		string left = Left();
		TapPad(Pad(GameConfig.ITEM_LETTER_BROOM));
		Assert.Contains("sound: eraser_sfx", Output());
		Assert.Equal(left.OrderBy(c => c), LettersLeftOn());
	}

	[Fact]
	public void EveryFifthWordBringsACoinTile() {
		GameData.Init();
		GameData.Coin2xPurchased();
		PlayFromMenu();
		SpellUntil(() => Pads().Any(p => p.letter == GameConfig.ITEM_LETTER_COIN));
		Output();
		TapPad(Pad(GameConfig.ITEM_LETTER_COIN));
		Assert.Contains("sound: coin_collect_sfx", Output());
		// With the double coin purchase, one coin tile gives 2 coins, and the label shows the base
		// 1 times the multiplier 2.
		Assert.Equal(2, GameData.Coin);
		Assert.Equal("1 x 2", Label("txtCoin"));
	}

	[Fact]
	public void CollectingCapsGrantsResetsAndSkipsLockedItems() {
		GameData.Init();
		GameConfig.Init();
		// Thirteen A's cap the broom at 12. H leaves the locked bomb at 0, and with AutoSpawn off
		// nothing is queued.
		for (int i = 0; i < 13; i++) GameConfig.AddLetter("A");
		GameConfig.AddLetter("H");
		Assert.Equal(12, GameConfig.GetCurrentValue(GameData.KEY_BROOM));
		Assert.Equal(0, GameConfig.GetCurrentValue(GameData.KEY_BOMB));
		Assert.Empty(GameConfig.BonusItem);
		GameConfig.ResetItem(GameData.KEY_BROOM);
		Assert.Equal(0, GameConfig.GetCurrentValue(GameData.KEY_BROOM));
		// With AutoSpawn on, the first 12 B's fill the gauge, which grants the broom, queues its
		// tile letter and resets the gauge. The thirteenth B then counts as 1.
		GameData.AutoSpawn = true;
		string granted = null;
		GameConfig.ItemReceiveAction = key => granted = key;
		for (int i = 0; i < 13; i++) GameConfig.AddLetter("B");
		GameConfig.ItemReceiveAction = null;
		Assert.Equal(new[] { GameConfig.ITEM_LETTER_BROOM }, GameConfig.BonusItem);
		Assert.Equal(GameData.KEY_BROOM, granted);
		Assert.Equal(1, GameConfig.GetCurrentValue(GameData.KEY_BROOM));
	}
}
