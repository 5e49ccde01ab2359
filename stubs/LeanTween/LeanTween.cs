// Stand-in for LeanTween, written only for this project's calls; it is not the real LeanTween. Tweens advance once a
// frame (Engine.OnFrame); those of destroyed objects are dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr {
	internal GameObject target;
	internal float from, to, time, passed, delay;
	internal bool rotates;
	internal Vector3 rotationFrom, rotationTo;
	internal Action<float> onUpdate;
	public Action onComplete;

	public LTDescr setOnComplete(Action onComplete) {
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate) {
		this.onUpdate = onUpdate;
		return this;
	}

	public LTDescr setDelay(float delay) {
		this.delay = delay;
		return this;
	}

	/// <summary>Moves one frame on; true when the tween has ended.</summary>
	internal bool Advance(float delta) {
		if (delay > 0f) {
			delay -= delta;
			return false;
		}
		passed += delta;
		float t = time > 0f ? Math.Min(1f, passed / time) : 1f;
		if (rotates) {
			target.transform.localRotation = new Quaternion { eulerAngles = new Vector3(rotationFrom.x + (rotationTo.x - rotationFrom.x) * t,
				rotationFrom.y + (rotationTo.y - rotationFrom.y) * t, rotationFrom.z + (rotationTo.z - rotationFrom.z) * t) };
		}
		if (onUpdate != null) onUpdate(from + (to - from) * t);
		return t >= 1f;
	}
}

public class LeanTween {
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween() {
		Engine.OnFrame += Update;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time) {
		return Add(new LTDescr { target = gameObject, from = from, to = to, time = time });
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) {
		return Add(new LTDescr { target = gameObject, time = time, rotates = true,
			rotationFrom = gameObject.transform.localRotation.eulerAngles, rotationTo = to });
	}

	public static void cancel(GameObject gameObject) {
		tweens.RemoveAll(t => t.target == gameObject);
	}

	static LTDescr Add(LTDescr tween) {
		tweens.Add(tween);
		return tween;
	}

	static void Update() {
		foreach (LTDescr tween in tweens.ToArray()) {
			if (tween.target.destroyed) {
				tweens.Remove(tween);
			} else if (tween.Advance(Time.deltaTime) && tweens.Remove(tween) && tween.onComplete != null) {
				// An exception from onComplete is written to stderr and the other tweens go on in
				// this stub; LeanTween itself does not catch it.
				try { tween.onComplete(); } catch (Exception e) { Console.Error.WriteLine(e); }
			}
		}
	}
}
