// The shop (SceneShop).
using System.IO;
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ShopTests : GameTest {
	static Transform Slot(string slot, string path) { return Find(slot).transform.Find(path); }

	static void Shop() {
		Engine.LoadScene("SceneShop");
		Engine.Frame();
	}

	static void Buy(string slot) {
		Engine.Tap(Slot(slot, "BtnBuy").gameObject);
		Engine.Frame();
	}

	/// <summary>
	/// The fill of the level's ItemLevelOn sprite, which is 1 when that level is owned.
	/// </summary>
	static float Pip(string slot, int level) { return Slot(slot, "LevelContainer/Level" + level + "/ItemLevelOn").GetComponent<UISprite>().fillAmount; }

	[Fact]
	public void OpeningShowsCoinsAndEachSlotsState() {
		Boot();
		GameData.Coin = 10;
		// With 10 coins the broom, which starts at level 0, buys its next level. Coins are then
		// reset to 50.
		GameData.UpgradeItem(GameData.KEY_BROOM);
		GameData.Coin = 50;
		// The music is stopped first, so the check below shows the shop starts it.
		SoundManager.i.StopBgm();
		Output();
		Application.LoadLevel("SceneShop");
		Engine.Frame();
		Engine.Frame();
		Assert.Contains("sound: ilw_menu_bgm", Output());
		Assert.Equal("50", Label("TxtCoin"));
		Assert.Equal(GameData.GetShopDesc(GameData.KEY_BOMB), Slot("SlotBomb", "ItemDescription").GetComponent<UILabel>().text);
		Assert.Equal("shopicon_bomb@2x", Slot("SlotBomb", "itemIcon").GetComponent<UISprite>().spriteName);
		Assert.True(Slot("SlotBomb", "itemIcon/itemLocked").gameObject.activeSelf);
		Assert.False(Slot("SlotBroom", "itemIcon/itemLocked").gameObject.activeSelf);
		// Each price is what the slot's next purchase costs: broom's next level 15, locked bomb's
		// unlock 20.
		Assert.Equal(new[] { "15", "20", "40", "60" }, new[] { "SlotBroom", "SlotBomb", "SlotMagnet", "SlotClock" }.Select(s => Slot(s, "BtnBuy/TxtPrice").GetComponent<UILabel>().text));
		Assert.Equal(new[] { 1f, 0f }, new[] { Pip("SlotBroom", 1), Pip("SlotBroom", 2) });
		Assert.Equal("btnshop_levelup@2x", Slot("SlotBroom", "BtnBuy").GetComponent<UISprite>().spriteName);
		Assert.Equal("btnshop_unlock@2x", Slot("SlotBomb", "BtnBuy").GetComponent<UISprite>().spriteName);
		BtnEffectScript effect = Slot("SlotClock", "BtnBuy").GetComponent<BtnEffectScript>();
		// Clock at 60 is above the 50 coins and shows ColorDown, while magnet at 40 shows ColorUp.
		Assert.Equal(effect.ColorDown, effect.GetComponent<UISprite>().color);
		Assert.Equal(effect.ColorUp, Slot("SlotMagnet", "BtnBuy").GetComponent<UISprite>().color);
	}

	[Fact]
	public void BuyingUnlocksAndUpgradesUpToTheTop() {
		StringWriter log = new StringWriter();
		TextWriter error = System.Console.Error;
		// Shop events print to Console.Error, which is captured until restored below.
		System.Console.SetError(log);
		GameData.Init();
		GameData.Coin = 1000;
		// With enough coins, seven upgrades take the broom from level 0 to 7.
		for (int i = 0; i < 7; i++) GameData.UpgradeItem(GameData.KEY_BROOM);
		GameData.Coin = 1234;
		Shop();
		Buy("SlotBomb");
		// The coin label counts down, so right after the tap it is no longer 1,234.
		Assert.NotEqual("1,234", Label("TxtCoin"));
		Wait(2.1f);
		// Unlocking the bomb cost 20: 1234 − 20 = 1214.
		Assert.Equal("1,214", Label("TxtCoin"));
		Assert.False(Slot("SlotBomb", "itemIcon/itemLocked").gameObject.activeSelf);
		Assert.Equal("btnshop_levelup@2x", Slot("SlotBomb", "BtnBuy").GetComponent<UISprite>().spriteName);
		Assert.Equal("15", Slot("SlotBomb", "BtnBuy/TxtPrice").GetComponent<UILabel>().text);
		Buy("SlotBomb");
		Wait(0.6f);
		Assert.Equal(new[] { 1f, 0f }, new[] { Pip("SlotBomb", 1), Pip("SlotBomb", 2) });
		Assert.Equal("20", Slot("SlotBomb", "BtnBuy/TxtPrice").GetComponent<UILabel>().text);
		// "level_bomb" is the key SetLevel writes for the bomb.
		Assert.Equal(1, PlayerPrefs.GetInt("level_bomb", -1));
		Buy("SlotBroom");
		// Level 8 is the broom's top, so its button shows max and has no price.
		Assert.Equal("btnshop_max@2x", Slot("SlotBroom", "BtnBuy").GetComponent<UISprite>().spriteName);
		Assert.Equal("", Slot("SlotBroom", "BtnBuy/TxtPrice").GetComponent<UILabel>().text);
		Buy("SlotBroom");
		Wait(0.6f);
		// 1214 − 15 (bomb level 1) − 100 (broom level 8) = 1099. The tap at the top level charges
		// nothing.
		Assert.Equal(1099, GameData.Coin);
		Assert.Equal(1f, Pip("SlotBroom", 8));
		Application.LoadLevel("SceneGame");
		Wait(0.1f);
		System.Console.SetError(error);
		string events = log.ToString();
		foreach (string e in new[] { "bomb_unlock", "bomb_0", "bomb_1", "broom_8", "IndiGameItem : bomb = 1" }) Assert.Contains(e, events);
		// No event is sent for a broom level past the top.
		Assert.DoesNotContain("broom_9", events);
	}

	[Fact]
	public void NotEnoughCoinsWarnsOnEveryTapAndSpendsNothing() {
		GameData.Init();
		GameData.Coin = 5;
		Shop();
		Buy("SlotBomb");
		GameObject warning = Find("IndiNotEnough");
		Wait(1.1f);
		// The warning tween has finished after 1.1 s; the second tap starts it again.
		Assert.False(warning.GetComponent<TweenAlpha>().enabled);
		Buy("SlotBomb");
		Assert.True(warning.GetComponent<TweenAlpha>().enabled && warning.GetComponent<TweenPosition>().enabled);
		Assert.Equal(5, GameData.Coin);
		// The failed taps leave the coins at 5 and the bomb locked at -1.
		Assert.Equal(-1, GameData.GetCurrentLevel(GameData.KEY_BOMB));
	}

	[Fact]
	public void DoubleCoinsFailUnpaidAndAreGrantedWhenPurchased() {
		bool covered = false;
		// Records whether ScreenCover exists when the transaction event fires. The cover is up
		// during the request and gone after it.
		Billing.TransactionResponse seen = (t, e) => covered = GameObject.Find("ScreenCover") != null;
		Billing.DidReceiveTransactionInfoEvent += seen;
		Shop();
		Tap("BtnBuyDoubleCoin");
		Assert.True(covered);
		Assert.Null(GameObject.Find("ScreenCover"));
		Assert.Equal("Please try again later.", Label("Label"));
		Wait(2f);
		Assert.Equal("", Label("Label"));
		covered = false;
		Tap("btnRestorePurchase");
		Assert.True(covered);
		Assert.False(GameData.Is2xPurchased);
		// With TestAnswersPurchased set, the same tap grants the purchase.
		Billing.TestAnswersPurchased = true;
		Tap("BtnBuyDoubleCoin");
		// The handler is removed because the static event outlives this test.
		Billing.DidReceiveTransactionInfoEvent -= seen;
		Assert.Equal(1, PlayerPrefs.GetInt("coin2x", 0));
		Assert.Null(GameObject.Find("iconDoubleCoinLocked"));
		Assert.Null(GameObject.Find("BtnBuyDoubleCoin"));
		Find("DoubleCoinActiveMessage");
		// GetCoinMultiplier gives 2 with the purchase when no bonus plays are counted.
		Assert.Equal(2, GameData.GetCoinMultiplier());
	}

	[Fact]
	public void CloseReturnsToTheMenu() {
		Shop();
		Output();
		Tap("btnClose");
		Assert.Contains("scene: SceneBus", Output());
	}
}
