// The program's start and the menu (SceneLoading, SceneBus).
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void LoadingCachesAndParsesThenOpensTheMenu() {
		Boot();
		// The two scene lines must appear in this order, one right after the other.
		Assert.Contains("scene: SceneLoading\nscene: SceneBus\n", Output());
		Assert.True(SoundManager.i.isCached && GameDataParse.i.isLoaded && GameData.IsLoaded);
		Assert.NotNull(GameConfig.GetWordData(11));
		// Prices from the parsed config must agree with what GameData reports.
		Assert.Equal(GameData.GetUnlockPrice(GameData.KEY_BOMB), GameConfig.GetItemData(GameData.KEY_BOMB).unlockPrice);
	}

	[Fact]
	public void MenuPlaysMusicAnimatesTheBusAndTogglesAutoSpawn() {
		Boot();
		Assert.Contains("sound: ilw_menu_bgm", Output());
		GameObject bus = Find("bus");
		// A change of tilt within a second shows the bus tweens are running.
		float tilt = bus.transform.localRotation.eulerAngles.z;
		Wait(1f);
		Assert.NotEqual(tilt, bus.transform.localRotation.eulerAngles.z);
		Assert.Equal("OnFinished", bus.GetComponent<TweenPosition>().callWhenFinished);
		// Each tap on Teacher flips AutoSpawn. A half-faded sprite marks it on, and full alpha
		// marks it off.
		Tap("Teacher");
		Assert.True(GameData.AutoSpawn);
		Assert.Equal(0.5f, Find("Teacher").GetComponent<UISprite>().alpha);
		Tap("Teacher");
		Assert.False(GameData.AutoSpawn);
		Assert.Equal(1f, Find("Teacher").GetComponent<UISprite>().alpha);
	}

	[Fact]
	public void WatchingAnAdGivesFivePlaysOfDoubleCoinsAndIsSaved() {
		Boot();
		// The text in square brackets is the label's colour markup, which the test compares as
		// part of the string.
		Assert.Equal("[42210b]WATCH AN AD AND GET [-]2X COINS FOR 5 PLAYS!", Label("TextDesc"));
		Output();
		Tap("AdBtnContainer");
		Assert.Contains("ad: rewardedVideo", Output());
		Assert.Null(GameObject.Find("AdBtnContainer"));
		Assert.Equal("2X COINS\nfor 5 Plays!", Label("TxtAdMessage"));
		// A restart keeps the saved data, so the ad bonus message is still shown.
		Restart();
		Assert.Equal("2X COINS\nfor 5 Plays!", Label("TxtAdMessage"));
	}

	[Fact]
	public void AdOfferReadsFourTimesWithTheDoubleCoinPurchase() {
		GameData.Init();
		GameData.Coin2xPurchased();
		Boot();
		Assert.Equal("[42210b]WATCH AN AD AND GET [-]4X COINS FOR 5 PLAYS!", Label("TextDesc"));
	}

	[Fact]
	public void MenuButtonsOpenTheirScenes() {
		Boot();
		string[] buttons = { "btnShop", "btnSetting", "btnTutorial" }, scenes = { "SceneShop", "SceneSetting", "SceneTutorial0" };
		for (int i = 0; i < buttons.Length; i++) {
			// Each pass reloads the menu and runs a frame before tapping, so every button starts
			// from a fresh menu.
			Application.LoadLevel("SceneBus");
			Engine.Frame();
			Output();
			Tap(buttons[i]);
			Assert.Contains("scene: " + scenes[i], Output());
			Assert.Null(GameObject.Find("UI Root(Bus)"));
		}
	}
}
