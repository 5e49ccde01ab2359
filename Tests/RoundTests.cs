// A round of play (SceneGame and the letter tiles) and the rules it rests on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Helpers for a round: start it, read the word, tap its tiles.</summary>
public abstract class RoundTest : GameTest {
	/// <summary>The round reached from the program's start (so sounds print), running its first grid.</summary>
	protected void PlayFromMenu(bool auto = false) {
		// Marking the first tutorial as shown makes Play go straight to SceneGame instead of
		// SceneTutorial0.
		GameData.Init();
		GameData.SetFirstTutorialShown();
		Boot();
		if (auto) Tap("Teacher");
		Tap("btnPlay");
		Wait(2f);
	}

	protected static List<PadScript> Pads() {
		Transform letters = Find("LetterContainer").transform;
		// Takes each LetterContainer child's PadScript in child order, keeping only active
		// objects. The count is then the current grid's size.
		return Enumerable.Range(0, letters.childCount).Select(i => letters.GetChild(i).GetComponent<PadScript>()).Where(p => p.gameObject.activeSelf).ToList();
	}

	/// <summary>The letters of the word still to spell, as TxtWord shows them after "[-]".</summary>
	protected static string Left() {
		string text = Label("TxtWord");
		// TxtWord holds a colour tag, the spelled letters, "[-]" and the rest. For example,
		// "[BFBFBF]C[-]AT" gives "AT". With no "[-]" the result is empty, which SpellUntil reads
		// as the grid being finished.
		return text.Contains("[-]") ? text.Substring(text.IndexOf("[-]") + 3) : string.Empty;
	}

	/// <summary>
	/// Only active pads match. A letter used once is not picked again, so a repeated letter goes to
	/// another tile. First throws when no pad matches.
	/// </summary>
	protected static PadScript Pad(string letter) { return Pads().First(p => p.letter == letter && p.PadActive); }

	protected static float Fill(string name) { return Find(name).GetComponent<UISprite>().fillAmount; }

	/// <summary>GameMain's AnimContainer, which ShowReady/ShowGo rename through its sprite's name.</summary>
	protected static UISprite Anim() { return Find("go.swf/0000").GetComponent<UISprite>(); }

	protected static void TapPad(PadScript pad) {
		// The tap itself must succeed; one frame is then stepped to apply it.
		Assert.True(Engine.Tap(pad.gameObject));
		Engine.Frame();
	}

	/// <summary>Taps the next letters of the word (all by default).</summary>
	protected static void Spell(int count = 99) {
		// Left() is read once before the loop. The default count of 99 takes the whole word.
		foreach (char c in Left().Take(count)) TapPad(Pad(c.ToString()));
	}

	/// <summary>Spells letter by letter, waiting for each next grid, until done() holds.</summary>
	protected static void SpellUntil(Func<bool> done) {
		// Runs at most 400 steps. While the word is empty it waits 0.35 s for the next grid;
		// otherwise it taps one letter. done() is checked again after the loop, so reaching the
		// cap fails the test.
		for (int i = 0; i < 400 && !done(); i++) {
			if (Left() == string.Empty) Wait(0.35f); else Spell(1);
		}
		Assert.True(done());
	}
}

public class RoundTests : RoundTest {
	[Fact]
	public void StartFromMenuLoadsTheGameAdditivelyThenLaunchesIt() {
		GameData.Init();
		GameData.SetFirstTutorialShown();
		Boot();
		Output();
		Tap("btnPlay");
		Assert.NotNull(Find("LoadingContainer"));
		Assert.NotNull(Find("UI Root (Game)"));
		Wait(2f);
		Assert.Null(GameObject.Find("UI Root(Bus)"));
		string output = Output();
		// "sound: go\n" includes the newline so it matches only the go line. The three sounds must
		// appear in the order ready, go, background music.
		int ready = output.IndexOf("sound: ready"), go = output.IndexOf("sound: go\n"), bgm = output.IndexOf("sound: ilw_game_bgm");
		// The full output is passed as the message, so it shows up if the order check fails.
		Assert.True(ready >= 0 && ready < go && go < bgm, output);
		Assert.Equal(4, Pads().Count);
	}

	[Fact]
	public void StartDirectlyLaunchesTheRoundByItself() {
		Engine.LoadScene("SceneGame");
		Wait(2f);
		// Before any tap the spelled part between the tag and "[-]" is empty. The first word has 3
		// letters.
		Assert.StartsWith("[BFBFBF][-]", Label("TxtWord"));
		Assert.Equal(3, Left().Length);
		Assert.Equal(4, Pads().Count);
	}

	[Fact]
	public void TapsAndDragsSpellWordsAndBuildTheNextGrid() {
		PlayFromMenu();
		string word = Left(), next = Label("TxtNextWord");
		Output();
		PadScript first = Pad(word.Substring(0, 1));
		TapPad(first);
		// Tapping the first letter moves it inside the grey tag. The pad is then used: it is
		// inactive and its icon is dimmed to 0.25.
		Assert.Equal("[BFBFBF]" + word[0] + "[-]" + word.Substring(1), Label("TxtWord"));
		Assert.False(first.PadActive);
		Assert.Equal(0.25f, first.transform.Find("itemIcon").GetComponent<UISprite>().alpha);
		// One spelled letter scores GetCellScore(1).
		Assert.Equal(GameConfig.GetCellScore(1).ToString(), Label("txtScore"));
		// A used pad no longer accepts a tap.
		Assert.False(Engine.Tap(first.gameObject));
		PadScript second = Pad(word.Substring(1, 1));
		// Drags from the second letter's pad to a different active pad with the third letter. This
		// one gesture spells the rest of the word.
		Engine.Drag(second.gameObject, Pads().First(p => p != second && p.PadActive && p.letter == word.Substring(2, 1)).gameObject);
		Assert.Contains("sound: click_1\nsound: click_2\nsound: click_3\nsound: word_clear_sfx", Output());
		Wait(0.35f);
		// After 0.35 s the word shown in TxtNextWord has become the current word.
		Assert.Equal(next, Left());
		SpellUntil(() => Left().Length == 5);
		// A five-letter word brings a grid of 9 pads.
		Assert.Equal(9, Pads().Count);
	}

	[Fact]
	public void WrongLettersShakeAndStreaksStartAndEndFever() {
		GameData.Init();
		GameData.ItemTutorialShown();
		PlayFromMenu();
		Output();
		// Picks a pad whose letter does not appear in the word at all.
		PadScript wrong = Pads().First(p => !Left().Contains(p.letter));
		TapPad(wrong);
		// The shake leaves the pad rotated, and the miss resets the combo to 0.
		Assert.NotEqual(0f, wrong.transform.localRotation.eulerAngles.z);
		Assert.Contains("sound: teacher_mad_1", Output());
		Assert.Equal(0, GameConfig.Combo);
		// Fever starts once the combo passes 15: its two sounds play and the background dims to
		// 0.5.
		SpellUntil(() => GameConfig.Combo > 15);
		Assert.Contains("sound: fever_sfx\nsound: fever_bgm_new", Output());
		Assert.Equal(0.5f, Find("gamebg").GetComponent<UISprite>().alpha);
		Transform teacher = Find("TeacherObj").transform.FindChild("Teacher");
		float x = 0f, step = 0f;
		// Tracks the teacher's largest x move between taps until x goes above 0. The 0.01 to 1
		// range shows the teacher moves a little at a time rather than jumping.
		SpellUntil(() => { step = Math.Max(step, Math.Abs(teacher.localPosition.x - x)); x = teacher.localPosition.x; return x > 0f; });
		Assert.InRange(step, 0.01f, 1f);
		// After 2.1 s fever has ended: normal music, full background and combo back to 0.
		Wait(2.1f);
		Assert.Contains("sound: ilw_game_bgm", Output());
		Assert.Equal(1f, Find("gamebg").GetComponent<UISprite>().alpha);
		Assert.Equal(0, GameConfig.Combo);
	}

	[Fact]
	public void TheClockCountsDownToTheResults() {
		PlayFromMenu();
		Spell();
		int score = GameConfig.Score;
		float fill = Fill("bar");
		Wait(10f);
		// Ten seconds drain about 10/60 of the bar, so a full bar is 60 seconds.
		Assert.InRange(fill - Fill("bar"), 9.9f / 60, 10.1f / 60);
		// Fill × 60 is the seconds left. Waiting that minus 5.5 s lands inside the five-second
		// countdown.
		Wait(Fill("bar") * 60 - 5.5f);
		Assert.StartsWith("countdown5/", Find("AnimCountDown").GetComponent<UISprite>().spriteName);
		Wait(6f);
		Assert.StartsWith("timesup/", Anim().spriteName);
		Wait(2f);
		string output = Output();
		string[] steps = { "keep_it_up_sfx", "countdown5", "countdown4", "countdown3", "countdown2", "countdown1", "times_up", "scene: SceneResultNew" };
		int at = 0;
		// Each step is searched from where the previous one was found, so all steps must appear in
		// this order. The step name is the failure message.
		foreach (string step in steps) Assert.True((at = output.IndexOf(step, at)) >= 0, step);
		Assert.Equal(score, GameResultScript.Score);
		Assert.Equal(0, GameResultScript.CoinEarned);
	}

	[Fact]
	public void PauseStopsTheClockAndResumeOrQuit() {
		PlayFromMenu();
		Tap("btnPause");
		// While paused, the play Container is gone and the music stops.
		Assert.Null(GameObject.Find("Container"));
		Assert.NotNull(Find("PauseContainer"));
		Assert.False(SoundManager.i.bgmSource.isPlaying);
		float fill = Fill("bar");
		Wait(3f);
		// Three paused seconds leave the bar exactly where it was.
		Assert.Equal(fill, Fill("bar"));
		Tap("btnResume");
		Assert.Null(GameObject.Find("PauseContainer"));
		Assert.True(SoundManager.i.bgmSource.isPlaying);
		Wait(1f);
		Assert.True(Fill("bar") < fill);
		Tap("btnPause");
		Output();
		Tap("btnQuit");
		Assert.Contains("scene: SceneBus", Output());
	}

	[Fact]
	public void ColumnsOptionsCoinsAndCellScores() {
		// GetCols maps 1 and 3 to 2 columns, 4 and 8 to 3, and 9 and 11 to 4.
		Assert.Equal(new[] { 2, 2, 3, 3, 4, 4 }, new[] { 3, 1, 4, 8, 9, 11 }.Select(GameConfig.GetCols));
		string options = GameConfig.GetOptionWord("cat", 5);
		Assert.Equal(5, options.Distinct().Count());
		// The options are five distinct letters, none of them from CAT. Asking for zero options
		// gives an empty string.
		Assert.DoesNotContain(options, c => "CAT".Contains(c));
		Assert.Equal(string.Empty, GameConfig.GetOptionWord("cat", 0));
		// Cell scores are 100 for 0 letters and 127 for 5; 14 and 20 both give 390.
		Assert.Equal(new[] { 100, 127, 390, 390 }, new[] { 0, 5, 14, 20 }.Select(c => GameConfig.GetCellScore(c)));
		GameData.Init();
		GameConfig.Init();
		GameConfig.GenerateWords();
		for (int round = 1; round <= 10; round++) {
			GameConfig.GetWordOnRound();
			// BonusItem is cleared before each check, so the count covers that round alone. Rounds
			// 5 and 10 each get one coin letter.
			GameConfig.BonusItem.Clear();
			GameConfig.CheckNextCoin();
			Assert.Equal(round % 5 == 0 ? 1 : 0, GameConfig.BonusItem.Count(i => i == GameConfig.ITEM_LETTER_COIN));
		}
	}

	[Fact]
	public void LettersChargeTheirItemsAndAllScore() {
		GameData.Init();
		// 500 coins let UnlockItem pay for the three items. It refuses when the level is not -1 or
		// coins are below the price.
		GameData.Coin = 500;
		foreach (string key in new[] { GameData.KEY_BOMB, GameData.KEY_MAGNET, GameData.KEY_CLOCK }) GameData.UnlockItem(key);
		GameConfig.Init();
		foreach (string letter in new[] { "a", "G", "H", "N", "n", "O", "T", "U", "Z", "?" }) GameConfig.AddLetter(letter);
		Assert.Equal(new[] { 2, 3, 2, 2 }, new[] { GameData.KEY_BROOM, GameData.KEY_BOMB, GameData.KEY_MAGNET, GameData.KEY_CLOCK }.Select(GameConfig.GetCurrentValue));
		// The ten letters include a lower-case letter and "?", and together they score 1000.
		Assert.Equal(1000, GameConfig.Score);
	}

	[Fact]
	public void WordDataDrawsWithoutRepeatsUntilReset() {
		WordData data = new WordData();
		// Both "\n" and "\r\n" separate words and the blank line is skipped, leaving three words.
		data.ParseRaw("cat\ndog\r\n\nbee\n");
		string[] drawn = { data.GetRandomWord(), data.GetRandomWord(), data.GetRandomWord() };
		// Draw order is random, so the words are sorted before comparing; they come back
		// upper-case.
		Assert.Equal(new[] { "BEE", "CAT", "DOG" }, drawn.OrderBy(w => w));
		// Each draw removes its word, and Reset restores all three.
		Assert.Empty(data.words);
		data.Reset();
		Assert.Equal(3, data.words.Count);
	}
}
