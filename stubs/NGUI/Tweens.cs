// Stand-in for NGUI's tweens, written only for this project's calls; it is not the real NGUI. While enabled a tween
// moves its value from "from" to "to" over its duration (after its delay); at the end it disables itself and calls
// callWhenFinished by name on its eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float duration = 1f;
	public float delay;

	private float factor;
	private bool forward = true;
	private float startTime;

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool forward) {
		this.forward = forward;
		startTime = Time.time + delay;
		enabled = true;
	}

	public void ResetToBeginning() {
		factor = forward ? 0f : 1f;
		startTime = Time.time + delay;
		Sample(factor);
	}

	void Update() {
		if (Time.time < startTime) return;
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		factor += forward ? step : -step;
		if (factor > 0f && factor < 1f) {
			Sample(factor);
			return;
		}
		factor = Mathf.Max(0f, Mathf.Min(1f, factor));
		Sample(factor);
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished);
	}

	/// <summary>Applies the value at the given point (0 = from, 1 = to).</summary>
	protected abstract void Sample(float t);

	protected static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
	}

	/// <summary>Gets or adds the tween and plays it from the current value over the duration, as NGUI's Begin does.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new() {
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.factor = 0f;
		tween.forward = true;
		tween.startTime = Time.time;
		tween.eventReceiver = null;
		tween.callWhenFinished = null;
		tween.enabled = true;
		return tween;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	public void SetStartToCurrentValue() { from = transform.localPosition; }

	protected override void Sample(float t) { transform.localPosition = Lerp(from, to, t); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = new Vector3(1, 1, 1), to = new Vector3(1, 1, 1);

	protected override void Sample(float t) { transform.localScale = Lerp(from, to, t); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}
}

public class TweenRotation : UITweener {
	public Vector3 from, to;

	protected override void Sample(float t) { transform.localRotation = new Quaternion { eulerAngles = Lerp(from, to, t) }; }
}

public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;

	protected override void Sample(float t) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = Lerp(from, to, t);
	}
}

public class TweenColor : UITweener {
	public Color from = new Color(1f, 1f, 1f), to = new Color(1f, 1f, 1f);

	protected override void Sample(float t) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = new Color(Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t));
	}

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor tween = Begin<TweenColor>(go, duration);
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.color : tween.to;
		tween.to = color;
		return tween;
	}
}
