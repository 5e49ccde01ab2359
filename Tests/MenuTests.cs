// The program's start and the menu (SceneLoading, SceneBus).
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void LoadingCachesAndParsesThenOpensTheMenu() {
		Boot();
		Assert.Contains("scene: SceneLoading\nscene: SceneBus\n", Output());
		Assert.True(SoundManager.i.isCached && GameDataParse.i.isLoaded && GameData.IsLoaded);
		Assert.NotNull(GameConfig.GetWordData(11));
		Assert.Equal(GameData.GetUnlockPrice(GameData.KEY_BOMB), GameConfig.GetItemData(GameData.KEY_BOMB).unlockPrice);
	}

	[Fact]
	public void MenuPlaysMusicAnimatesTheBusAndTogglesAutoSpawn() {
		Boot();
		Assert.Contains("sound: ilw_menu_bgm", Output());
		GameObject bus = Find("bus");
		float tilt = bus.transform.localRotation.eulerAngles.z;
		Wait(1f);
		Assert.NotEqual(tilt, bus.transform.localRotation.eulerAngles.z);
		Assert.Equal("OnFinished", bus.GetComponent<TweenPosition>().callWhenFinished);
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
		Assert.Equal("[42210b]WATCH AN AD AND GET [-]2X COINS FOR 5 PLAYS!", Label("TextDesc"));
		Output();
		Tap("AdBtnContainer");
		Assert.Contains("ad: rewardedVideo", Output());
		Assert.Null(GameObject.Find("AdBtnContainer"));
		Assert.Equal("2X COINS\nfor 5 Plays!", Label("TxtAdMessage"));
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

	[Theory]
	[InlineData("btnShop", "SceneShop")]
	[InlineData("btnSetting", "SceneSetting")]
	[InlineData("btnTutorial", "SceneTutorial0")]
	public void MenuButtonsOpenTheirScenes(string button, string scene) {
		Boot();
		Output();
		Tap(button);
		Assert.Contains("scene: " + scene, Output());
		Assert.Null(GameObject.Find("UI Root(Bus)"));
	}

	[Fact]
	public void PlayTakesANewPlayerToTheTutorialFirst() {
		Boot();
		Output();
		Tap("btnPlay");
		Wait(0.5f);
		Assert.Contains("scene: SceneTutorial0", Output());
		Assert.False(GameData.IsNew());
	}

	[Fact]
	public void PlayLaunchesTheGameForAReturningPlayer() {
		GameData.Init();
		GameData.SetFirstTutorialShown();
		Boot();
		Output();
		Tap("btnPlay");
		Wait(0.5f);
		Assert.Contains("scene: SceneGame", Output());
		Assert.Null(GameObject.Find("UI Root(Bus)"));
		Assert.False(GameMain.LaunchIndependant);
	}
}
