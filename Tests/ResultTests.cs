// The result screen (SceneResultNew).
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ResultTests : GameTest {
	/// <summary>
	/// Score and CoinEarned are static fields on GameResultScript, so they are set before
	/// SceneResultNew loads. Two frames are then stepped to let the screen show its first values.
	/// </summary>
	static void Result(int score, int earned) {
		GameResultScript.Score = score;
		GameResultScript.CoinEarned = earned;
		Application.LoadLevel("SceneResultNew");
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>
	/// Reads the TxtNumber label under the named container as shown text. Numbers carry thousand
	/// separators, as in "3,000".
	/// </summary>
	static string Number(string container) { return Find(container).transform.Find("TxtNumber").GetComponent<UILabel>().text; }

	[Fact]
	public void ScoreAndCoinsCountUpThenTheButtonsAppear() {
		Boot();
		GameData.Coin = 50;
		GameData.SetHighScore(5000);
		Result(3000, 10);
		// On the first frame the total is the saved 50 coins minus the 10 earned (50 − 10 = 40).
		// The earned coins are added to it afterwards.
		Assert.Equal(new[] { "0", "10", "40" }, new[] { Number("ScoreContainer"), Number("CoinEarnedContainer"), Number("CoinTotalContainer") });
		Wait(1.75f);
		Assert.Contains("sound: result_popup_sfx", Output());
		// The score is caught partway through its count-up, so the commas are stripped before
		// parsing. Any value strictly between 0 and 3000 passes.
		int half = int.Parse(Number("ScoreContainer").Replace(",", ""));
		Assert.InRange(half, 1, 2999);
		Wait(0.8f);
		Assert.Equal("3,000", Number("ScoreContainer"));
		// The score has reached 3,000, but the buttons are still absent at this point.
		Assert.Null(GameObject.Find("btnPlayAgain"));
		Wait(2.5f);
		// By now the 10 earned coins have moved into the total, which is back at 50.
		Assert.Equal(new[] { "0", "50" }, new[] { Number("CoinEarnedContainer"), Number("CoinTotalContainer") });
		// Each button is only looked up here; no value is checked.
		foreach (string button in new[] { "btnPlayAgain", "btnQuit", "btnShop", "btnShare" }) Find(button);
	}

	[Fact]
	public void ANewRecordIsSavedAndShownElseTheOldOneStays() {
		// Init returns at once when the data is already loaded. It reads PlayerPrefs only on a
		// first load.
		GameData.Init();
		GameData.SetHighScore(1000);
		Result(3000, 0);
		// "highscore" is the PlayerPrefs key SetHighScore writes. The 3000 record is saved as soon
		// as the screen loads.
		Assert.Equal(3000, PlayerPrefs.GetInt("highscore", 0));
		Wait(2.55f);
		Assert.True(Find("NewRecordContainer").GetComponent<TweenScale>().enabled);
		// At 2.55 s the label still shows the old 1,000 record. Half a second later it switches to
		// the new 3,000.
		Assert.Equal("1,000", Number("HighscoreContainer"));
		Wait(0.5f);
		Assert.Equal("3,000", Number("HighscoreContainer"));
		// 2000 is below the stored 3000, so no record banner appears and the high score stays
		// unchanged.
		Result(2000, 0);
		Wait(6f);
		Assert.Null(GameObject.Find("NewRecordContainer"));
		Assert.Equal("3,000", Number("HighscoreContainer"));
		Assert.Equal(3000, GameData.GetHighScore());
	}

	[Fact]
	public void ButtonsReplayQuitShopOnceAndShareAgain() {
		Boot();
		Result(1234, 0);
		Wait(6f);
		// The output so far is read and dropped, so the checks below see only what the taps print.
		Output();
		Engine.Tap(Find("btnPlayAgain"));
		// Quit is tapped right after Play Again. Only the replay takes effect: SceneGame loads,
		// SceneBus does not, and PlayGame raises the play count to 1.
		Engine.Tap(Find("btnQuit"));
		Wait(1f);
		string output = Output();
		Assert.Contains("scene: SceneGame", output);
		Assert.DoesNotContain("scene: SceneBus", output);
		Assert.Null(GameObject.Find("UI Root(Result)"));
		Assert.Equal(1, GameData.GetPlayCount());
		Result(1234, 0);
		Wait(6f);
		Tap("btnShare");
		Tap("btnShare");
		// Splitting on the share line gives one more piece than it has occurrences. Two taps
		// therefore give 3 pieces, and 3 − 1 = 2.
		Assert.Equal(2, Output().Split("share: I scored 1234 for Wordz!").Length - 1);
		Engine.Tap(Find("btnShop"));
		// Quit right after Shop is ignored: the shop opens and the menu does not.
		Engine.Tap(Find("btnQuit"));
		Engine.Frame();
		output = Output();
		Assert.Contains("scene: SceneShop", output);
		Assert.DoesNotContain("scene: SceneBus", output);
	}

	[Fact]
	public void EveryFifthPlayAsksForARatingUntilRated() {
		GameData.Init();
		// Each PlayGame call adds one to the play count and saves it under "playcount".
		for (int i = 0; i < 5; i++) GameData.PlayGame();
		Result(10, 0);
		Wait(6f);
		Assert.Contains("dialog: Love Wordz?", Output());
		// "Remind me later" leaves the rated flag false, so the next result screen asks again.
		Assert.True(UI.Press("Remind me later"));
		Assert.False(GameData.BeenRatedApp());
		Result(10, 0);
		Wait(6f);
		Assert.True(UI.Press("Sure!"));
		Assert.Contains("store: ", Output());
		// The rated flag is set and saved under "rated".
		Assert.True(GameData.BeenRatedApp());
	}

	[Fact]
	public void ShopMarkerShowsWhenTheCoinsCoverTheCheapestBuy() {
		GameData.Init();
		// MinimumUpgradeCost is the cheapest locked item's unlock or unlocked item's next level.
		// One coin short of it, the shop marker stays hidden.
		GameData.Coin = GameData.MinimumUpgradeCost() - 1;
		Result(10, 0);
		Wait(6f);
		Assert.False(Find("btnShop").transform.Find("IndiShopAvailable").gameObject.activeSelf);
		// The Coin setter saves the new value. Coins now equal the cheapest price exactly, and
		// equality is enough for the marker to show.
		GameData.Coin++;
		Result(10, 0);
		Wait(6f);
		Assert.True(Find("btnShop").transform.Find("IndiShopAvailable").gameObject.activeSelf);
	}
}
