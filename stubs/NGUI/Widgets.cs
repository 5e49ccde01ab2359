// Stand-in for the NGUI widgets, event listener and helpers, written only for this project's calls; it is not the
// real NGUI. Widgets only hold their values (no drawing); Engine.Tap and Engine.Drag deliver the touch events.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int width;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget {
	public string text = string.Empty;
}

public class UISprite : UIWidget {
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragOver;
	public VoidDelegate onDragOut;

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener ?? go.AddComponent<UIEventListener>();
	}
}

public static class NGUITools {
	/// <summary>Makes a copy of the prefab under the parent and wakes it.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		return Engine.Spawn(prefab, parent.transform);
	}
}
