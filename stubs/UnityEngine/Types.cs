// Stand-in for the Unity engine's value types and services (maths, time, logging, scenes, resources, saved
// settings, audio), written only for this project's calls; it is not the real UnityEngine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>Holds only Euler angles; enough for the local rotations the scripts set and read.</summary>
	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			// Stores the angle times the axis as Euler angles, unlike Unity, which builds a real
			// rotation quaternion from the angle and axis.
			return new Quaternion { eulerAngles = new Vector3(axis.x * angle, axis.y * angle, axis.z * angle) };
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1f) {
		}

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) {
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;

		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
	}

	public static class Random {
		static readonly System.Random source = new System.Random();

		public static float value { get { return (float)source.NextDouble(); } }

		/// <summary>
		/// Never reaches max, because NextDouble stays below 1, unlike Unity's float Range, which
		/// can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}

	public static class Time {
		/// <summary>
		/// A fixed 1/60 second, unlike Unity, which reports the measured time of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return Engine.frame / 60f; } }
		public static float timeSinceLevelLoad { get { return (Engine.frame - Engine.levelFrame) / 60f; } }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1136, unlike Unity, which returns the actual screen height in pixels.
		/// </summary>
		public static int height { get { return 1136; } }
	}

	public static class Application {
		public static int targetFrameRate { get; set; }

		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestAdditive(levelName); }

		/// <summary>
		/// Only prints the link, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open: " + url); }
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Resources {
		/// <summary>A registered prefab, else a file under the output's Resources folder by path without extension.</summary>
		public static Object Load(string path) {
			Object prefab = Engine.Prefab(path);
			if (prefab != null) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".xml")) return new TextAsset { name = path, bytes = File.ReadAllBytes(file + ".xml") };
			if (File.Exists(file + ".txt")) return new TextAsset { name = path, bytes = File.ReadAllBytes(file + ".txt") };
			if (File.Exists(file + ".wav")) return new AudioClip { name = Path.GetFileName(path) };
			if (File.Exists(file + ".png")) return new Texture2D { name = Path.GetFileName(path) };
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static Object Load(string path, Type systemTypeInstance) {
			Object found = Load(path);
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}
	}

	/// <summary>Saved settings, kept in PlayerPrefs.txt beside the executable and read again after a restart.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, int> values;

		static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, int>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							string[] pair = line.Split('\t');
							if (pair.Length == 2) values[pair[0]] = int.Parse(pair[1]);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) {
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
			// Writes the whole file on every change, unlike Unity, which keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}

		static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}

		/// <summary>Drops what is held in memory, as a restart does; the file is read again on the next call.</summary>
		internal static void Forget() { values = null; }
	}

	public class AudioClip : Object {
	}

	public class TextAsset : Object {
		public byte[] bytes;
	}

	public class Texture2D : Object {
	}

	public class AudioListener : Behaviour {
	}

	/// <summary>Plays by printing "sound: CLIP" on stdout.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			if (clip != null) Console.WriteLine("sound: " + clip.name);
		}

		public void Pause() { isPlaying = false; }

		public void Stop() { isPlaying = false; }
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
	}
}
