// The objects of each scene and the letter prefabs, as the engine's scene files would hold them: only the objects,
// components and inspector fields that the scripts look up (no art, no layout). Tweens start disabled.
using System;
using UnityEngine;

/// <summary>
/// Each builder method only creates the named objects and their components; the names and the
/// parent-child nesting matter because the scripts and the tests find objects by name or by a path
/// such as Container/IndiBomb/ItemIcon/IconLocked.
/// </summary>
public static class Scenes {
	public static void Register() {
		// Each call pairs a scene name with the method that builds its objects, so a load by that
		// name runs the matching builder.
		Engine.RegisterScene("SceneLoading", SceneLoading);
		Engine.RegisterScene("SceneBus", SceneBus);
		Engine.RegisterScene("SceneGame", SceneGame);
		Engine.RegisterScene("SceneResultNew", SceneResultNew);
		Engine.RegisterScene("SceneShop", SceneShop);
		Engine.RegisterScene("SceneSetting", SceneSetting);
		Engine.RegisterScene("SceneTutorial0", SceneTutorial0);
		Engine.RegisterScene("SceneSplash", SceneSplash);
		Engine.RegisterScene("SceneResult", SceneResult);
		Engine.RegisterScene("SceneAnimTest", SceneAnimTest);
		// The loop registers three prefabs, Letter2x2, Letter3x3 and Letter4x4, each built by
		// Letter with its own size.
		for (int row = 2; row <= 4; row++) {
			// C# shares one `row` variable across all iterations of a for loop, and after the loop
			// it holds 5. Copying it into `size` gives each lambda its own value; without the
			// copy, all three prefabs would build with row 5.
			int size = row;
			Engine.RegisterPrefab("Letter" + row + "x" + row, () => Letter(size));
		}
	}

	/// <summary>
	/// Without a parent, the new object sits at the top of the hierarchy.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// This returns the GameObject rather than the new component, so calls chain and one object can
	/// take several components of the same type (SoundManager gets four AudioSource). Any UITweener
	/// is disabled before `set` runs, so tweens stay idle until a script starts them, while `set`
	/// can still change them.
	/// </summary>
	static GameObject With<T>(this GameObject go, Action<T> set = null) where T : Component, new() {
		T component = go.AddComponent<T>();
		UITweener tween = component as UITweener;
		if (tween != null) tween.enabled = false;
		if (set != null) set(component);
		return go;
	}

	static void SceneLoading() {
		Obj("Loading").With<SceneLoadingScript>();
		// The sound object carries GameSoundManager, an AudioListener and four separate
		// AudioSource components.
		Obj("SoundManager").With<GameSoundManager>().With<AudioListener>()
			.With<AudioSource>().With<AudioSource>().With<AudioSource>().With<AudioSource>();
		Obj("AdChecker").With<AdCheckerScript>();
	}

	static void SceneBus() {
		GameObject root = Obj("UI Root(Bus)").With<SceneBusScript>();
		GameObject main = Obj("MainContainer", root);
		Obj("btnPlay", main).With<UISprite>().With<TweenScale>().With<BtnEffectScript>();
		Obj("btnShop", main).With<UISprite>().With<BtnEffectScript>();
		Obj("btnTutorial", main).With<UISprite>();
		Obj("btnSetting", main).With<UISprite>();
		Obj("btnAchievement", main).With<UISprite>();
		Obj("btnLeaderBoard", main).With<UISprite>();
		GameObject ad = Obj("AdBtnContainer", main);
		Obj("Icon", ad).With<UISprite>();
		Obj("TextDesc", ad).With<UILabel>();
		// One line builds both BusContainer and the bus inside it. The bus gets three tweens, all
		// disabled by With.
		Obj("bus", Obj("BusContainer", main)).With<UISprite>().With<TweenPosition>().With<TweenScale>().With<TweenRotation>().With<BusScript>();
		Obj("Teacher", main).With<UISprite>();
		Obj("LoadingContainer", root).With<UISprite>();
		Obj("TxtAdMessage", Obj("AdBubble", root)).With<UILabel>();
	}

	static void SceneGame() {
		GameObject root = Obj("UI Root (Game)").With<GameMain>();
		// The bar is nested three deep, BGContainer/barContainer/bar, and only the innermost
		// object has a sprite.
		Obj("bar", Obj("barContainer", Obj("BGContainer", root))).With<UISprite>();
		Obj("gamebg", root).With<UISprite>();
		Obj("txtScore", root).With<UILabel>();
		Obj("txtCoin", root).With<UILabel>();
		Obj("TxtWord", root).With<UILabel>();
		Obj("TxtNextWord", root).With<UILabel>();
		Obj("NextItemContainer", root).With<UISprite>().With<NextItemScript>();
		// LetterContainer gets no components, only its name and its place under the root.
		Obj("LetterContainer", root);
		Obj("Teacher", Obj("TeacherObj", root).With<AnimTeacher>()).With<UISprite>().With<UICustomSpriteAnimation>().With<TweenPosition>();
		Obj("AnimContainer", root).With<UISprite>().With<UICustomSpriteAnimation>();
		Obj("AnimCountDown", root).With<UISprite>().With<UICustomSpriteAnimation>();
		GameObject container = Obj("Container", root);
		string[] names = { "IndiBroom", "IndiBomb", "IndiMagnet", "IndiClock" };
		// `names` and `keys` are parallel arrays. Index i pairs a gauge object with its item key,
		// so the two orders must match.
		string[] keys = { GameData.KEY_BROOM, GameData.KEY_BOMB, GameData.KEY_MAGNET, GameData.KEY_CLOCK };
		for (int i = 0; i < names.Length; i++) {
			string key = keys[i];
			// The `set` callback runs right after AddComponent, so ITEM_KEY is already set when
			// With returns.
			GameObject indi = Obj(names[i], container).With<IndiGameItem>(c => c.ITEM_KEY = key);
			Obj("progress", indi).With<UISprite>();
			// The lock icon sits under ItemIcon, which gives the path
			// Container/<gauge>/ItemIcon/IconLocked.
			Obj("IconLocked", Obj("ItemIcon", indi).With<UISprite>().With<TweenRotation>().With<TweenScale>()).With<UISprite>();
			Obj("bgBlink", indi).With<UISprite>();
			Obj("bgActive", indi).With<UISprite>();
		}
		Obj("btnPause", container).With<UISprite>();
		GameObject pause = Obj("PauseContainer", root);
		Obj("btnResume", pause).With<UISprite>().With<BtnEffectScript>();
		Obj("btnQuit", pause).With<UISprite>().With<BtnEffectScript>();
		Obj("BtnItemTutorialOk", Obj("ItemTutorial", root)).With<UISprite>().With<BtnEffectScript>();
	}

	/// <summary>
	/// Letter builds one pad for a grid of `row` by `row`. For example, Letter(3) gives an object
	/// named Letter3x3 whose PadScript has row 3.
	/// </summary>
	static GameObject Letter(int row) {
		GameObject pad = Obj("Letter" + row + "x" + row).With<PadScript>(c => c.row = row).With<BoxCollider>().With<TweenPosition>();
		Obj("Effect", Obj("EffectContainer", pad)).With<UISprite>().With<UICustomSpriteAnimation>();
		Obj("txtLetter", pad).With<UILabel>();
		Obj("txtLetterShadow", pad).With<UILabel>();
		Obj("LetterSprite", pad).With<UISprite>().With<TweenScale>().With<TweenAlpha>();
		Obj("itemIcon", pad).With<UISprite>();
		return pad;
	}

	static void SceneResultNew() {
		GameObject root = Obj("UI Root(Result)").With<GameResultScript>();
		Obj("NewRecordContainer", root).With<UISprite>().With<TweenScale>().With<NewRecordScript>();
		GameObject buttons = Obj("ButtonContainer", root);
		Obj("btnPlayAgain", buttons).With<UISprite>().With<BtnEffectScript>();
		Obj("btnQuit", buttons).With<UISprite>().With<BtnEffectScript>();
		Obj("IndiShopAvailable", Obj("btnShop", root).With<UISprite>()).With<UISprite>();
		Obj("btnShare", root).With<UISprite>();
		// Each of the four containers gets a child with the same name, TxtNumber, so a lookup must
		// go through its container to tell them apart.
		foreach (string name in new string[] { "ScoreContainer", "HighscoreContainer", "CoinEarnedContainer", "CoinTotalContainer" }) {
			Obj("TxtNumber", Obj(name, root)).With<UILabel>();
		}
	}

	static void SceneShop() {
		GameObject root = Obj("ShopContainer").With<ShopScript>();
		Obj("btnClose", root).With<UISprite>();
		Obj("TxtCoin", Obj("Coin", root)).With<UILabel>().With<CoinTextScript>();
		GameObject doubleCoin = Obj("Container", Obj("DoubleContainer", root));
		Obj("Label", Obj("BtnBuyDoubleCoin", doubleCoin).With<UISprite>()).With<UILabel>();
		Obj("iconDoubleCoinLocked", doubleCoin).With<UISprite>();
		Obj("DoubleCoinActiveMessage", doubleCoin).With<UISprite>();
		Obj("btnRestorePurchase", doubleCoin).With<UISprite>();
		Obj("BtnReset", root).With<UISprite>();
		Obj("ScreenCover", root).With<UISprite>();
		string[] names = { "SlotBroom", "SlotBomb", "SlotMagnet", "SlotClock" };
		// The slots pair with keys by index in the order broom, bomb, magnet, clock.
		string[] keys = { GameData.KEY_BROOM, GameData.KEY_BOMB, GameData.KEY_MAGNET, GameData.KEY_CLOCK };
		for (int i = 0; i < names.Length; i++) {
			string key = keys[i];
			GameObject slot = Obj(names[i], root).With<ShopItemSlot>(c => c.ItemType = key);
			Obj("itemLocked", Obj("itemIcon", slot).With<UISprite>())
				.With<UISprite>().With<TweenRotation>().With<TweenAlpha>().With<TweenScale>().With<ShopItemLockScript>();
			Obj("TxtPrice", Obj("BtnBuy", slot).With<UISprite>().With<BtnEffectScript>()).With<UILabel>();
			Obj("IndiNotEnough", slot).With<UISprite>().With<TweenAlpha>().With<TweenPosition>();
			Obj("ItemDescription", slot).With<UILabel>();
			GameObject levels = Obj("LevelContainer", slot).With<UIWidget>(c => c.width = 280);
			// Each slot gets eight level indicators, Level1 to Level8, each with an ItemLevelOn
			// sprite under it.
			for (int level = 1; level <= 8; level++) {
				Obj("ItemLevelOn", Obj("Level" + level, levels).With<TweenScale>().With<TweenRotation>().With<ItemLevelIndiScript>()).With<UISprite>();
			}
		}
	}

	static void SceneSetting() {
		GameObject root = Obj("Setting").With<SettingScript>();
		foreach (string name in new string[] { "btnSound", "btnCode", "btnCredits", "btnContact", "btnFacebook", "btnClose" }) {
			Obj(name, root).With<UISprite>();
		}
	}

	static void SceneTutorial0() {
		GameObject root = Obj("UI Root (Tutorial0)");
		Obj("LoadingContainer", root).With<UISprite>();
		Obj("TxtTutorialLabel", root).With<UILabel>();
		Obj("Finger", root).With<UISprite>().With<TweenScale>().With<TweenRotation>().With<TweenPosition>().With<TutorialFingerScript>();
		// The tutorial's next button is given SceneBus as the scene to go to.
		Obj("btnNext", root).With<UISprite>().With<BtnEffectScript>().With<TutorialBtnScript>(c => c.NextScene = "SceneBus");
	}

	static void SceneSplash() {
		GameObject root = Obj("Splash").With<ILSSplash>();
		Obj("TxtCoins", root).With<UILabel>();
		Obj("title", root);
		GameObject menu = Obj("Menu", root).With<MainScript>();
		Obj("btnBg", Obj("btnPlay", menu).With<UISprite>().With<TweenScale>().With<TweenAlpha>().With<BtnStartScript>())
			.With<UISprite>().With<TweenScale>();
		Obj("btnShop", menu).With<UISprite>();
		Obj("btnSetting", menu).With<UISprite>();
		Obj("btnTutorial", menu).With<UISprite>();
		string[] names = { "ItemBomb", "ItemMagnet", "ItemClock", "ItemBroom" };
		// The title screen rows use the order bomb, magnet, clock, broom, which differs from the
		// gauges and the shop. The keys array follows the same order, so the pairs still line up.
		string[] keys = { GameData.KEY_BOMB, GameData.KEY_MAGNET, GameData.KEY_CLOCK, GameData.KEY_BROOM };
		for (int i = 0; i < names.Length; i++) {
			string key = keys[i];
			GameObject item = Obj(names[i], root).With<ItemShop>(c => c.ITEM_KEY = key);
			GameObject upgrade = Obj("btnUpgrade", item).With<UISprite>();
			Obj("txtBuyMode", upgrade).With<UILabel>();
			Obj("txtPrice", upgrade).With<UILabel>();
			Obj("txtUnlockPrice", Obj("btnUnlock", item).With<UISprite>()).With<UILabel>();
			Obj("Label", item).With<UILabel>();
			// Each row gets eight pip sprites, indi1 to indi8.
			for (int pip = 1; pip <= 8; pip++) Obj("indi" + pip, item).With<UISprite>();
		}
	}

	static void SceneResult() {
		GameObject root = Obj("Result").With<ResultPanel>();
		Obj("txtResultScore", root).With<UILabel>();
		Obj("txtCoinEarn", root).With<UILabel>();
		Obj("btnClose", root).With<UISprite>();
	}

	static void SceneAnimTest() {
		// btnNext sits under AnimTest, while AnimContainer is a separate top-level object.
		Obj("btnNext", Obj("AnimTest").With<AnimTest>()).With<UISprite>();
		Obj("AnimContainer").With<UISprite>().With<UICustomSpriteAnimation>();
	}
}
