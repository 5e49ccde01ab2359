// Settings and the tutorial (SceneSetting, SceneTutorial0), and a new player's first game through the tutorial.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingTutorialTests : GameTest {
	/// <summary>
	/// The sound button's current sprite name.
	/// </summary>
	static string SoundSprite() { return Find("btnSound").GetComponent<UISprite>().spriteName; }

	void OpenSetting() {
		Tap("btnSetting");
		Wait(0.1f);
	}

	[Fact]
	public void SoundButtonTurnsSoundOffAndOnAndIsSaved() {
		Boot();
		OpenSetting();
		// With sound on, the button shows btnset_soundoff. One tap switches it to btnset_soundon
		// and stops the music.
		Assert.Equal("btnset_soundoff", SoundSprite());
		Tap("btnSound");
		Assert.Equal("btnset_soundon", SoundSprite());
		Assert.False(SoundManager.i.bgmSource.isPlaying);
		Output();
		Tap("btnContact");
		// ToggleSound saved the off setting, so after the restart nothing prints a sound line.
		Restart();
		Assert.DoesNotContain("sound:", Output());
		OpenSetting();
		Assert.Equal("btnset_soundon", SoundSprite());
		Tap("btnSound");
		Assert.Equal("btnset_soundoff", SoundSprite());
		Assert.Contains("sound: ilw_menu_bgm", Output());
		// The second toggle turns sound back on and the menu music starts again.
		Assert.True(GameData.IsSoundEnabled());
	}

	[Fact]
	public void LinksOpenAndSendTheirEventsAndCloseGoesToTheMenu() {
		Boot();
		OpenSetting();
		Output();
		TextWriter error = Console.Error;
		StringWriter events = new StringWriter();
		// Analytics events go to Console.Error. It is swapped for a StringWriter during the two
		// taps and restored afterwards.
		Console.SetError(events);
		Tap("btnContact");
		Tap("btnFacebook");
		Console.SetError(error);
		string output = Output();
		Assert.Contains("open: mailto:", output);
		Assert.Matches("open: fb://.*\nopen: https://", output);
		Assert.Contains("analytics: LinkContactUs", events.ToString());
		Assert.Contains("analytics: LinkFacebook", events.ToString());
		Tap("btnClose");
		Assert.Contains("scene: SceneBus", Output());
	}

	[Fact]
	public void TutorialFingerSpellsDogAndNextReturnsToTheMenu() {
		Boot();
		Tap("btnTutorial");
		List<string> texts = new List<string>();
		// Steps 660 frames and records the label each time it changes to a new, non-empty text.
		// The first four entries are the finger spelling DOG.
		for (int i = 0; i < 660; i++) {
			Engine.Frame();
			string text = Label("TxtTutorialLabel");
			if (text != string.Empty && (texts.Count == 0 || texts[texts.Count - 1] != text)) texts.Add(text);
		}
		Assert.Equal(new[] { "[BFBFBF]D[-]OG", "[BFBFBF]DO[-]G", "[BFBFBF]DOG[-]", "DOG" }, texts.GetRange(0, 4));
		Output();
		Tap("btnNext");
		Wait(0.1f);
		// Next marks the first tutorial as shown, so the player is no longer new.
		Assert.False(GameData.IsNew());
		Assert.Contains("scene: SceneBus", Output());
	}

	[Fact]
	public void NewPlayersFirstPlayGoesThroughTheTutorialIntoTheGame() {
		Boot();
		Tap("btnPlay");
		Wait(0.5f);
		Assert.Contains("scene: SceneTutorial0", Output());
		Assert.True(TutorialBtnScript.FirstGameInstruction);
		Tap("btnNext");
		Wait(0.1f);
		Find("LoadingContainer");
		Assert.Contains("scene: SceneGame", Output());
		Wait(1f);
		Assert.Null(GameObject.Find("UI Root (Tutorial0)"));
		Assert.Contains("sound: ready", Output());
		Application.LoadLevel("SceneBus");
		Engine.Frame();
		Tap("btnPlay");
		Wait(0.5f);
		string output = Output();
		Assert.Contains("scene: SceneGame", output);
		// The second Play goes straight to SceneGame without the tutorial.
		Assert.DoesNotContain("SceneTutorial0", output);
	}
}
