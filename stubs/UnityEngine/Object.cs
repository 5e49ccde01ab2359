// Stand-in for the Unity engine's object model (objects, components, transforms, messages), written only for
// this project's calls; it is not the real UnityEngine. Engine.cs runs the frames that drive it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// A destroyed object is not equal to null in this stub, as no == operator is defined; in Unity
	/// a destroyed object compares equal to null.
	/// </summary>
	public class Object {
		internal bool destroyed;
		private string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Destroying a component does nothing in this stub, since DestroyNow acts only on game
		/// objects; Unity removes the component.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj != null) Engine.pendingDestroys.Add(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if (obj != null) Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.transform.Root().gameObject.kept = true;
		}
	}

	public class Component : Object {
		internal GameObject owner;
		internal bool awoken, started, live;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }

		/// <summary>Calls the named method on every component of this object and of its active children.</summary>
		public void BroadcastMessage(string methodName, object parameter) {
			foreach (GameObject go in owner.transform.Subtree()) {
				if (go.activeInHierarchy) go.SendMessage(methodName, parameter);
			}
		}

		internal virtual Component CloneTo(GameObject go) {
			Component c = (Component)MemberwiseClone();
			c.owner = go;
			c.awoken = c.started = c.live = false;
			return c;
		}
	}

	public class Behaviour : Component {
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (!awoken || destroyed || !owner.activeInHierarchy) return;
				if (value) Engine.Enable(this); else Engine.Disable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time });
		}

		public void CancelInvoke(string methodName) {
			Engine.invokes.RemoveAll(p => p.target == this && p.method == methodName);
		}

		public void StartCoroutine(string methodName) {
			Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName));
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, isPrefab;
		private bool active = true;
		private readonly Transform ownTransform;

		public GameObject(string name) {
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Engine.roots.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				if (!active || destroyed || isPrefab) return false;
				Transform parent = ownTransform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (was == now || Engine.building) return;
			if (now) Engine.Activate(this); else Engine.Deactivate(this);
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		public Component[] GetComponents(Type type) {
			return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c);
			if (!Engine.building && activeInHierarchy) Engine.Wake(c);
			return c;
		}

		/// <summary>Calls the named method on each component that has it, as a tween's finish callback does.</summary>
		public void SendMessage(string methodName, params object[] args) {
			// A method that no component has is skipped silently in this stub; Unity's SendMessage
			// logs an error then by default.
			foreach (Component c in components.ToArray()) {
				if (!c.destroyed) Engine.Call(c, methodName, args);
			}
		}

		public static GameObject Find(string name) {
			foreach (GameObject root in Engine.roots.ToArray()) {
				foreach (GameObject go in root.transform.Subtree()) {
					if (go.name == name && go.activeInHierarchy) return go;
				}
			}
			return null;
		}

		internal void Attach(Component c) {
			c.owner = this;
			components.Add(c);
			Engine.components.Add(c);
			c.live = true;
		}

		internal GameObject Clone() {
			GameObject copy = new GameObject(name);
			copy.active = active;
			copy.ownTransform.localPosition = ownTransform.localPosition;
			copy.ownTransform.localScale = ownTransform.localScale;
			copy.ownTransform.localRotation = ownTransform.localRotation;
			foreach (Component c in components) {
				if (c != ownTransform) copy.Attach(c.CloneTo(copy));
			}
			foreach (Transform child in ownTransform.children) {
				child.gameObject.Clone().transform.parent = copy.transform;
			}
			return copy;
		}
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) parentTransform.children.Remove(this);
				else Engine.roots.Remove(gameObject);
				// Setting the parent keeps the local position, rotation and scale in this stub;
				// Unity's parent setter keeps the world ones.
				parentTransform = value;
				if (value != null) value.children.Add(this);
				else Engine.roots.Add(gameObject);
			}
		}

		public Quaternion rotation {
			get {
				// Euler angles are added per axis in this stub, unlike Unity, which multiplies the
				// rotations.
				Quaternion world = localRotation;
				for (Transform t = parentTransform; t != null; t = t.parentTransform) {
					world.eulerAngles = new Vector3(world.eulerAngles.x + t.localRotation.eulerAngles.x,
						world.eulerAngles.y + t.localRotation.eulerAngles.y, world.eulerAngles.z + t.localRotation.eulerAngles.z);
				}
				return world;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Finds a child by name or by an "a/b/c" path, inactive children too; null when missing.</summary>
		public Transform Find(string n) {
			Transform current = this;
			foreach (string part in n.Split('/')) {
				current = current.children.Find(t => t.gameObject.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public Transform FindChild(string n) { return Find(n); }

		internal Transform Root() {
			Transform t = this;
			while (t.parentTransform != null) t = t.parentTransform;
			return t;
		}

		/// <summary>This object and every object below it, parents first.</summary>
		internal List<GameObject> Subtree() {
			List<GameObject> list = new List<GameObject> { gameObject };
			foreach (Transform child in children.ToArray()) list.AddRange(child.Subtree());
			return list;
		}
	}
}
