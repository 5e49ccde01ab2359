// The rules under the saved data and the data files: SmallXmlParser and GameData.
using System.Collections.Generic;
using System.IO;
using Mono.Xml;
using UnityEngine;
using Xunit;

public class DataTests : GameTest {
	/// <summary>
	/// The recorder turns each parser callback into one string, so a whole parse can be compared as
	/// a single list. The start of parsing records nothing, and whitespace records only the word
	/// "space".
	/// </summary>
	class Recorder : SmallXmlParser.IContentHandler {
		public readonly List<string> Events = new List<string>();
		public void OnStartParsing(SmallXmlParser parser) { }
		public void OnEndParsing(SmallXmlParser parser) { Events.Add("end"); }
		public void OnStartElement(string name, SmallXmlParser.IAttrList attrs) {
			string e = "<" + name;
			// Each attribute is written as name=value with the value already decoded by the
			// parser.
			for (int i = 0; i < attrs.Names.Length; i++) e += " " + attrs.Names[i] + "=" + attrs.Values[i];
			Events.Add(e + ">");
		}
		public void OnEndElement(string name) { Events.Add("</" + name + ">"); }
		public void OnProcessingInstruction(string name, string text) { Events.Add("?" + name); }
		public void OnChars(string text) { Events.Add("text " + text); }
		public void OnIgnorableWhitespace(string text) { Events.Add("space"); }
	}

	static List<string> Parse(string xml) {
		Recorder recorder = new Recorder();
		new SmallXmlParser().Parse(new StringReader(xml), recorder);
		return recorder.Events;
	}

	[Fact]
	public void ParserReportsADocumentAsWritten() {
		// The declaration gives "?xml". The newlines on either side of the comment give two
		// "space" events, and the comment itself gives no event. &amp; becomes &, and &#52;
		// becomes '4', so price reads 42. &lt; becomes <, &#x41; becomes A, and the newline inside
		// the text is kept.
		List<string> events = Parse("<?xml version=\"1.0\"?>\n<!-- prices -->\n<item name=\"a &amp; b\" price='&#52;2'>Tom &lt;3 &#x41;\nline two</item>");
		Assert.Equal(new List<string> { "?xml", "space", "space", "<item name=a & b price=42>", "text Tom <3 A\nline two", "</item>", "end" }, events);
	}

	[Fact]
	public void ParserRejectsAMismatchedEndTagWithItsPlace() {
		SmallXmlParserException e = Assert.Throws<SmallXmlParserException>(() => Parse("<a>\n  <b>x</c>\n</a>"));
		Assert.Equal(2, e.Line);
		Assert.Equal(7, e.Column);
	}

	[Fact]
	public void UnlockAndUpgradeSpendCoinsAndRefuseWhenShortOrMaxed() {
		// After a reset, broom starts owned at level 0, while bomb is locked, shown as -1 for both
		// level and count.
		GameData.Init();
		Assert.Equal(0, GameData.GetCurrentLevel(GameData.KEY_BROOM));
		Assert.Equal(-1, GameData.GetCurrentLevel(GameData.KEY_BOMB));
		Assert.Equal(-1, GameData.GetCurrentNum(GameData.KEY_BOMB));
		int unlock = GameData.GetUnlockPrice(GameData.KEY_BOMB);
		// One coin short is refused. The exact price succeeds, leaves 0 coins and sets level 0. A
		// second unlock of the same item is refused.
		GameData.Coin = unlock - 1;
		Assert.False(GameData.UnlockItem(GameData.KEY_BOMB));
		GameData.Coin = unlock;
		Assert.True(GameData.UnlockItem(GameData.KEY_BOMB));
		Assert.Equal(0, GameData.Coin);
		Assert.Equal(0, GameData.GetCurrentLevel(GameData.KEY_BOMB));
		Assert.False(GameData.UnlockItem(GameData.KEY_BOMB));
		Assert.Equal(GameConfig.GetItemData(GameData.KEY_BOMB).GetValue(0), GameData.GetCurrentNum(GameData.KEY_BOMB));

		// At 0 coins the first upgrade is refused.
		Assert.False(GameData.UpgradeItem(GameData.KEY_BOMB));
		GameData.Coin = 100000;
		// Each upgrade takes exactly the price of the level being reached, from level 1 to level
		// 8.
		for (int level = 1; level <= 8; level++) {
			int price = GameData.GetUpgradePrice(GameData.KEY_BOMB, level);
			int coins = GameData.Coin;
			Assert.True(GameData.UpgradeItem(GameData.KEY_BOMB));
			Assert.Equal(coins - price, GameData.Coin);
		}
		// There is no price past level 8, so a ninth upgrade is refused and the level stays 8.
		Assert.Equal(-1, GameData.GetUpgradePrice(GameData.KEY_BOMB, 9));
		Assert.False(GameData.UpgradeItem(GameData.KEY_BOMB));
		Assert.Equal(8, GameData.GetCurrentLevel(GameData.KEY_BOMB));
	}

	[Fact]
	public void CoinMultiplierCombinesTheAdBonusAndThePurchase() {
		GameData.Init();
		Assert.Equal(1, GameData.GetCoinMultiplier());
		GameData.AdWatch();
		Assert.Equal(2, GameData.GetCoinMultiplier());
		for (int play = 1; play <= 5; play++) {
			GameData.PlayGame();
			Assert.Equal(5 - play, GameData.AdCount());
			Assert.Equal(2, GameData.GetCoinMultiplier());
		}
		GameData.PlayGame();
		Assert.Equal(1, GameData.GetCoinMultiplier());
		GameData.Coin2xPurchased();
		Assert.Equal(2, GameData.GetCoinMultiplier());
		GameData.AdWatch();
		Assert.Equal(4, GameData.GetCoinMultiplier());
		GameData.Coin2xRefunded();
		Assert.Equal(2, GameData.GetCoinMultiplier());
	}

	[Fact]
	public void SavedValuesSurviveResetFirstAndInit() {
		GameData.Init();
		GameData.Coin = 77;
		GameData.SetHighScore(1234);
		GameData.SetFirstTutorialShown();
		GameData.ItemTutorialShown();
		GameData.RateApp();
		Assert.False(GameData.ToggleSound());
		GameData.Coin2xPurchased();
		GameData.AdWatch();
		GameData.PlayGame();
		GameData.ResetFirst();
		// After ResetFirst and PlayerPrefs.Forget, Init has to read every value back from the
		// store. One play after the ad leaves AdCount at 4 and the play count at 1.
		PlayerPrefs.Forget();
		GameData.Init();
		Assert.Equal(77, GameData.Coin);
		Assert.Equal(1234, GameData.GetHighScore());
		Assert.False(GameData.IsNew());
		Assert.True(GameData.IsItemTutorialShown() && GameData.BeenRatedApp() && GameData.Is2xPurchased);
		Assert.False(GameData.IsSoundEnabled());
		Assert.Equal(4, GameData.AdCount());
		Assert.Equal(1, GameData.GetPlayCount());
		// DeleteAll empties the store, so Init falls back to the defaults: 0 coins, a new player
		// and sound on.
		PlayerPrefs.DeleteAll();
		GameData.ResetFirst();
		GameData.Init();
		Assert.Equal(0, GameData.Coin);
		Assert.True(GameData.IsNew() && GameData.IsSoundEnabled());
	}
}
