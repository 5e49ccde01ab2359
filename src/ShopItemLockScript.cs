using UnityEngine;

/// <summary>
/// Lock-break effect: shake for one second, then fade and shrink for one second, then hide. The
/// tween components must be on the same object.
/// </summary>
public class ShopItemLockScript : MonoBehaviour {
    TweenRotation tweenRot;
    TweenAlpha tweenAlp;
    TweenScale tweenSca;

	void Awake () {
        tweenRot = this.transform.GetComponent<TweenRotation> ();
        tweenAlp = this.transform.GetComponent<TweenAlpha> ();
        tweenSca = this.transform.GetComponent<TweenScale> ();
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
    // This function to invoke break icon effect
    public void Break() {
        tweenRot.PlayForward ();
        // The one-second delays assume each tween takes about a second; a longer tween is cut off
        // when the object is hidden.
        Invoke ("RemoveIcon", 1.0f);
    }

    void RemoveIcon() {
        tweenAlp.PlayForward ();
        tweenSca.PlayForward ();
        Invoke ("CancelShake", 1.0f);
    }

    void CancelShake() {
        tweenRot.enabled = false;
        this.gameObject.SetActive (false);
    }
}
