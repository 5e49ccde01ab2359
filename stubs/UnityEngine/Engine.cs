// Stand-in for the Unity engine's player loop, written only for this project's calls; it is not the real Unity.
// The host (Host/, Tests/) registers scenes and prefabs, runs frames and taps objects through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal class PendingInvoke {
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float until;
			public int steppedFrame;
		}

		const float Epsilon = 0.0001f;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<Routine> routines = new List<Routine>();
		static string pendingLevel;
		static List<KeyValuePair<string, AsyncOperation>> pendingAdditive = new List<KeyValuePair<string, AsyncOperation>>();

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static List<Object> pendingDestroys = new List<Object>();
		internal static bool building;
		internal static int frame, levelFrame;

		/// <summary>Called once a frame after coroutines (LeanTween advances its tweens here).</summary>
		public static event Action OnFrame;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void RegisterPrefab(string name, Func<GameObject> build) { prefabBuilders[name] = build; }

		/// <summary>The scene roots that are alive now, in the order they were made.</summary>
		public static GameObject[] Roots { get { return roots.ToArray(); } }

		/// <summary>Forgets every object, timer and saved value held in memory, as a fresh start of the program.</summary>
		public static void Reset() {
			foreach (GameObject root in roots.ToArray()) {
				foreach (GameObject go in root.transform.Subtree()) go.destroyed = true;
			}
			foreach (Component c in components) c.destroyed = true;
			roots.Clear();
			components.Clear();
			invokes.Clear();
			routines.Clear();
			pendingDestroys.Clear();
			pendingAdditive.Clear();
			prefabs.Clear();
			pendingLevel = null;
			frame = levelFrame = 0;
			PlayerPrefs.Forget();
			UnityEngine.Advertisements.Advertisement.isInitialized = false;
		}

		/// <summary>Builds a scene now, replacing every root not kept by DontDestroyOnLoad unless additive.</summary>
		public static bool LoadScene(string name, bool additive = false) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			if (!additive) {
				foreach (GameObject root in roots.ToArray()) {
					if (!root.kept) DestroyNow(root);
				}
				levelFrame = frame;
			}
			int first = roots.Count;
			building = true;
			try { build(); } finally { building = false; }
			Console.WriteLine("scene: " + name);
			foreach (GameObject root in roots.GetRange(first, roots.Count - first)) Activate(root);
			return true;
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		internal static AsyncOperation RequestAdditive(string name) {
			AsyncOperation op = new AsyncOperation();
			pendingAdditive.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		internal static GameObject Prefab(string name) {
			GameObject prefab;
			if (prefabs.TryGetValue(name, out prefab)) return prefab;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(name, out build)) return null;
			building = true;
			try { prefab = build(); } finally { building = false; }
			roots.Remove(prefab);
			prefab.isPrefab = true;
			prefabs[name] = prefab;
			return prefab;
		}

		/// <summary>Runs one frame: Start, Update, due Invokes, coroutines, tweens, then destroys and scene loads.</summary>
		public static void Frame() {
			frame++;
			Component[] all = StartNew();
			foreach (Component c in all) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.started && IsRunning(mb)) Call(mb, "Update");
			}
			foreach (PendingInvoke p in invokes.ToArray()) {
				if (p.target.destroyed) invokes.Remove(p);
				else if (Time.time + Epsilon >= p.due && invokes.Remove(p)) Call(p.target, p.method);
			}
			foreach (Routine r in routines.ToArray()) {
				if (r.steppedFrame != frame && IsDue(r)) Step(r);
			}
			if (OnFrame != null) OnFrame();
			foreach (Object obj in pendingDestroys.ToArray()) DestroyNow(obj);
			pendingDestroys.Clear();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			foreach (KeyValuePair<string, AsyncOperation> load in pendingAdditive.ToArray()) {
				pendingAdditive.Remove(load);
				if (LoadScene(load.Key, true)) load.Value.isDone = true;
			}
		}

		/// <summary>Start for the scripts that have not had it, as every frame does before Update and input.</summary>
		static Component[] StartNew() {
			Component[] all = components.ToArray();
			foreach (Component c in all) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && IsRunning(mb) && !mb.started) {
					mb.started = true;
					Call(mb, "Start");
				}
			}
			return all;
		}

		/// <summary>Runs frames for the given number of seconds.</summary>
		public static void Run(float seconds) {
			int count = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>A tap as NGUI delivers it: press, release, click; nothing for an inactive object or a disabled collider.</summary>
		public static bool Tap(GameObject go) {
			StartNew();
			UIEventListener listener = Touchable(go);
			if (listener == null) return false;
			Deliver(() => { if (listener.onPress != null) listener.onPress(go, true); });
			Deliver(() => { if (listener.onPress != null) listener.onPress(go, false); });
			Deliver(() => { if (listener.onClick != null) listener.onClick(go); });
			return true;
		}

		/// <summary>Presses the first object, drags out of and over each next one, then releases the first.</summary>
		public static void Drag(params GameObject[] path) {
			StartNew();
			UIEventListener first = Touchable(path[0]);
			if (first == null) return;
			Deliver(() => { if (first.onPress != null) first.onPress(path[0], true); });
			for (int i = 1; i < path.Length; i++) {
				UIEventListener left = Touchable(path[i - 1]), entered = Touchable(path[i]);
				GameObject from = path[i - 1], to = path[i];
				if (left != null) Deliver(() => { if (left.onDragOut != null) left.onDragOut(from); });
				if (entered != null) Deliver(() => { if (entered.onDragOver != null) entered.onDragOver(to); });
			}
			Deliver(() => { if (first.onPress != null) first.onPress(path[0], false); });
		}

		static UIEventListener Touchable(GameObject go) {
			if (go == null || !go.activeInHierarchy) return null;
			Collider collider = go.GetComponent<Collider>();
			if (collider != null && !collider.enabled) return null;
			return go.GetComponent<UIEventListener>();
		}

		static void Deliver(Action action) {
			try { action(); } catch (Exception e) { Console.Error.WriteLine(e); }
		}

		static bool IsRunning(MonoBehaviour mb) {
			return mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		/// <summary>Calls a script method by name (private ones too); an exception is logged and the frame goes on.</summary>
		internal static object Call(Component target, string name, params object[] args) {
			int count = args == null ? 0 : args.Length;
			string key = target.GetType().FullName + "." + name + "/" + count;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type t = target.GetType(); t != null && method == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length == count) method = m;
					}
				}
				methods[key] = method;
			}
			if (method == null) return null;
			try {
				return method.Invoke(target, count == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}

		/// <summary>Awake (once) and OnEnable for one component of an active object.</summary>
		internal static void Wake(Component c) {
			if (c.destroyed || !c.owner.activeInHierarchy) return;
			if (!c.awoken) {
				c.awoken = true;
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.destroyed && c.owner.activeInHierarchy) Enable(b);
		}

		internal static void Enable(Behaviour b) {
			Call(b, "OnEnable");
		}

		internal static void Disable(Behaviour b) {
			Call(b, "OnDisable");
		}

		/// <summary>Wakes an object that became active and everything under it, children before their parent.</summary>
		internal static void Activate(GameObject go) {
			if (!go.activeInHierarchy) return;
			foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
			foreach (Component c in go.components.ToArray()) Wake(c);
		}

		/// <summary>OnDisable for the awake, enabled scripts of an object that was switched off; its coroutines stop.</summary>
		internal static void Deactivate(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
			}
			foreach (Component c in go.components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b != null && b.awoken && b.enabled) Disable(b);
				routines.RemoveAll(r => r.owner == c);
			}
		}

		internal static void DestroyNow(Object obj) {
			GameObject go = obj as GameObject;
			if (go == null || go.destroyed) return;
			List<GameObject> all = go.transform.Subtree();
			if (go.activeInHierarchy) Deactivate(go);
			foreach (GameObject g in all) {
				foreach (Component c in g.components.ToArray()) {
					if (c.awoken) Call(c, "OnDestroy");
				}
			}
			foreach (GameObject g in all) {
				g.destroyed = true;
				foreach (Component c in g.components) {
					c.destroyed = true;
					components.Remove(c);
				}
			}
			invokes.RemoveAll(p => p.target.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			roots.Remove(go);
		}

		/// <summary>A copy of the original under the parent, woken when active.</summary>
		internal static GameObject Spawn(GameObject original, Transform parent) {
			GameObject copy = original.Clone();
			if (parent != null) copy.transform.parent = parent;
			if (!building && copy.activeInHierarchy) Activate(copy);
			return copy;
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
		}

		static bool IsDue(Routine r) {
			AsyncOperation op = r.wait as AsyncOperation;
			if (op != null) return op.isDone;
			if (r.wait is WaitForSeconds) return Time.time + Epsilon >= r.until;
			return true;
		}

		static void Step(Routine r) {
			r.steppedFrame = frame;
			bool more;
			try {
				more = r.body.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				more = false;
			}
			if (!more || r.owner.destroyed) {
				routines.Remove(r);
				return;
			}
			r.wait = r.body.Current;
			WaitForSeconds seconds = r.wait as WaitForSeconds;
			if (seconds != null) r.until = Time.time + seconds.seconds;
		}
	}
}
