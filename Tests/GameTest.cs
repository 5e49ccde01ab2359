// Base of the tests: each test starts from a fresh engine, no saved data and the game's statics as at program start,
// captures stdout (sounds, scenes, ads, dialogs) and drives the scenes as Host builds them.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest() {
		Console.SetOut(output);
		Scenes.Register();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		GameData.ResetFirst();
		GameData.AutoSpawn = false;
		GameMain.LaunchIndependant = true;
		typeof(SoundManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		VoxelBusters.NativePlugins.Billing.TestAnswersPurchased = false;
	}

	public void Dispose() { Console.SetOut(console); }

	/// <summary>What was printed so far, and forgets it.</summary>
	protected string Output() {
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	/// <summary>Starts the program as the host does: SceneLoading, then on to the menu.</summary>
	protected void Boot() {
		Engine.LoadScene("SceneLoading");
		Engine.Run(1f);
	}

	/// <summary>A restart of the program: everything in memory is gone, the saved file stays.</summary>
	protected void Restart() {
		Engine.Reset();
		GameData.ResetFirst();
		typeof(SoundManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Boot();
	}

	protected static GameObject Find(string name) {
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " is not active");
		return go;
	}

	protected static string Label(string name) { return Find(name).GetComponent<UILabel>().text; }

	protected static void Tap(string name) {
		Assert.True(Engine.Tap(Find(name)), name + " takes no tap");
		Engine.Frame();
	}

	protected static void Wait(float seconds) { Engine.Run(seconds); }
}
