// The console player: does the engine's host part for the game's scripts. It loads a scene (SceneLoading by default)
// and reads commands from stdin: show, tap N|NAME, drag N M ..., wait S, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class Program {
	static readonly List<GameObject> shown = new List<GameObject>();

	public static void Main(string[] args) {
		Scenes.Register();
		Engine.LoadScene(args.Length > 0 ? args[0] : "SceneLoading");
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0]) {
				case "quit":
					return;
				case "show":
					Show();
					break;
				case "tap":
					if (!UI.Press(rest) && !Engine.Tap(Target(rest))) Console.WriteLine("nothing to tap: " + rest);
					Engine.Frame();
					break;
				case "drag":
					Engine.Drag(Array.ConvertAll(rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), Target));
					Engine.Frame();
					break;
				case "wait":
					Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				default:
					Console.WriteLine("commands: show, tap N|NAME, drag N M ..., wait S, quit");
					break;
			}
		}
	}

	/// <summary>Object N of the last show, else the first active object with that name.</summary>
	static GameObject Target(string word) {
		int n;
		if (int.TryParse(word, out n)) return n >= 1 && n <= shown.Count ? shown[n - 1] : null;
		return GameObject.Find(word);
	}

	/// <summary>One line per active object with a label, a sprite or a tap target; tap targets numbered.</summary>
	static void Show() {
		shown.Clear();
		foreach (GameObject root in Engine.Roots) Show(root.transform, 0);
		if (UI.OpenButtons != null) Console.WriteLine("dialog buttons: [" + string.Join("] [", UI.OpenButtons) + "]");
	}

	static void Show(Transform t, int depth) {
		GameObject go = t.gameObject;
		if (!go.activeInHierarchy) return;
		string text = string.Empty;
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) text += " \"" + label.text.Replace("\n", "\\n") + "\"";
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null) {
			if (sprite.spriteName != string.Empty) text += " sprite " + sprite.spriteName;
			if (sprite.fillAmount != 1f) text += " fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
			if (sprite.alpha != 1f) text += " alpha " + sprite.alpha.ToString("0.00", CultureInfo.InvariantCulture);
		}
		UIEventListener listener = go.GetComponent<UIEventListener>();
		bool target = listener != null && (listener.onClick != null || listener.onPress != null || listener.onDragOver != null);
		if (target) shown.Add(go);
		if (label != null || sprite != null || target) {
			string number = target ? "[" + shown.Count + "] " : string.Empty;
			Console.WriteLine(new string(' ', depth * 2) + number + go.name + text);
		}
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
	}
}
