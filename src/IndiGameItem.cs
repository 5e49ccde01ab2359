/*
 * Drives the in-game charge indicator for one item. Each frame, Update divides the item's current
 * value from GameConfig by the target from GameData and passes the ratio to Current. Current
 * tweens the progress fill and sets Count to the floor of the ratio. When Count reaches exactly 1
 * the item becomes ready: it plays the icon bounce when auto spawn is on, and otherwise the ready
 * glow, sound and icon swap. Spawn uses up a ready item and resets its charge. The icon animations
 * pass control along through tween finish callbacks named as strings: PlayIconAnim, OnUp, GoDown,
 * OnDownEnd.
 */
using UnityEngine;

public class IndiGameItem : MonoBehaviour {
	public string ITEM_KEY;
	public string Letter;
	
	/// <summary>
	/// A target of zero or less stops Update early, which also avoids dividing by zero.
	/// </summary>
	private int target;
	private int mCount = 0;
	/// <summary>
	/// Starts at -1 so that Start's assignment of 0 counts as a change and runs the setter.
	/// </summary>
	private float mCurrent = -1;
	
	private UISprite progress;
	private GameObject ItemIcon;
	private GameObject IconLocked;
	private TweenRotation tweenIconRot;
	
	private GameObject bgBlink;
	private GameObject bgActive;
	
	bool IsReady = false;
	
	// Use this for initialization
	void Awake() {
		progress = transform.FindChild("progress").GetComponent<UISprite>();
		
		ItemIcon = transform.FindChild("ItemIcon").gameObject;
		IconLocked = ItemIcon.transform.FindChild("IconLocked").gameObject;
		tweenIconRot = ItemIcon.transform.GetComponent<TweenRotation>();
		
		bgBlink = transform.FindChild("bgBlink").gameObject;
		bgActive = transform.FindChild("bgActive").gameObject;
		bgBlink.SetActive(false);
		bgActive.SetActive(false);
	}
	
	void Start () {
		UpdateIcon();
		
		target = GameData.GetCurrentNum(ITEM_KEY);
		int level = GameData.GetCurrentLevel(ITEM_KEY);
		
		// A level of -1 is treated as locked, the same as in ItemShop.
		if(level == -1) {
			IconLocked.SetActive(true);
		} else {
			IconLocked.SetActive(false);
		}
		
		Debug.Log ("IndiGameItem : " + ITEM_KEY + " = " + level);
		
		Current = 0;
		SetLetter();
	}
	
	float Current {
		get { return mCurrent; }
		set {
			// Update writes this every frame, so an unchanged ratio must not restart the fill
			// tween.
			if(mCurrent == value) {
				return;
			}
			
			mCurrent = value;
			SetFill(mCurrent);
			// For example, 3 of 4 gives 0.75 and a Count of 0, while 4 of 4 gives 1.0 and a Count
			// of 1, which triggers the ready effects.
			Count = Mathf.FloorToInt(mCurrent);
		}
	}
	
	void SetFill(float amount) {
		// Cancels any running fill tween so the new one starts from the fill actually shown
		// instead of competing with the old one.
		LeanTween.cancel(progress.gameObject);
		float fillAmount = progress.fillAmount;
		Debug.Log ("SetFill : " + fillAmount + "/" + amount);
		LeanTween.value(progress.gameObject, fillAmount, amount, 0.1f ).setOnUpdate(updateFill);
	}
	
	void updateFill(float amount) {
		if(progress.fillAmount == amount) {
			return;
		} else {
			Debug.Log ("UpdateFill : " + amount);
		}
		progress.fillAmount = amount;
	}
	
	public int Count {
		get { return mCount; }
		set {
			if(mCount == value) {
				return;
			}
			
			mCount = value;
			// Only a change into exactly 1 triggers the ready effects. Every other value clears
			// IsReady.
			if(mCount == 1) {
				IsReady = true;
				{
					if(GameData.AutoSpawn == true) {
						PlayIconAnim();
					} else {
						PlayReady();
					}
				}
			} else {
				IsReady = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(target <= 0) return;
		
		int current = GameConfig.GetCurrentValue(ITEM_KEY);
		// The cast keeps the fraction: integer division of 3 by 4 would give 0.
		float percentage = (float)current/target;
		Current = percentage;
	}
	
	void PlayIconAnim() {
		// Cancels a pending GoDown so that restarting mid-animation does not drop the icon early.
		CancelInvoke( "GoDown" );
		
		Debug.Log ("PlayIconAnim");
		
		// Clears the rotation tween's finish callback so that finishing it calls nothing.
		tweenIconRot.callWhenFinished = string.Empty;
		ItemIcon.transform.GetComponent<TweenRotation>().PlayForward();
		
		ItemIcon.transform.GetComponent<TweenScale>().eventReceiver = gameObject;
		ItemIcon.transform.GetComponent<TweenScale>().callWhenFinished = "OnUp";
		// Resetting replays the scale tween from the start, and OnUp fires when it finishes.
		ItemIcon.transform.GetComponent<TweenScale>().ResetToBeginning();
		ItemIcon.transform.GetComponent<TweenScale>().PlayForward();
	}
	
	void OnUp() {
		ItemIcon.transform.GetComponent<TweenScale>().callWhenFinished = string.Empty;
		// Holds the icon up for 0.3 seconds before the reverse scale, which sets its own callback.
		Invoke ("GoDown", 0.3f);
	}
	
	void GoDown() {
		ItemIcon.transform.GetComponent<TweenScale>().callWhenFinished = "OnDownEnd";
		ItemIcon.transform.GetComponent<TweenScale>().PlayReverse();
	}

	void OnDownEnd() {
		ItemIcon.transform.GetComponent<TweenRotation>().enabled = false;
		ItemIcon.transform.localRotation = Quaternion.AngleAxis(0, Vector3.zero);
	}

	void UpdateIcon() {
		string spriteName = string.Empty;
		
		if(ITEM_KEY == GameData.KEY_BROOM) {
			spriteName = "gameitem_broom";
		} else if(ITEM_KEY == GameData.KEY_BOMB) {
			spriteName = "gameitem_bomb";
		} else if(ITEM_KEY == GameData.KEY_MAGNET) {
			spriteName = "gameitem_magnet";
		} else if(ITEM_KEY == GameData.KEY_CLOCK) {
			spriteName = "gameitem_clock";
		}
		
		if(IsReady == false) {
			// Icons that are not ready use the sprite name with a trailing underscore, for example
			// gameitem_broom_.
			spriteName += "_";
		}
		
		ItemIcon.transform.GetComponent<UISprite>().spriteName = spriteName;
	}
	
	public void ItemFilled(string item) {
		if(item != ITEM_KEY) {
			return;
		}
		PlayIconAnim();
	}
	
	public void Spawn() {
		// With auto spawn on there is nothing to use up by hand.
		if(GameData.AutoSpawn == true) {
			return;
		}
		
		OnDownEnd();
		PlayIconAnim();
		
		bgBlink.SetActive(false);
		bgActive.SetActive(false);
		
		// Resets the item's stored charge so the fill starts over from empty.
		GameConfig.ResetItem(ITEM_KEY);
		IsReady = false;
		UpdateIcon();
	}
	
	void PlayReady() {
		SoundManager.i.PlaySfx(SoundManager.BAR_FILL_UP);
		
		tweenIconRot.ResetToBeginning();
		tweenIconRot.PlayForward();
		
		bgBlink.SetActive(true);
		bgActive.SetActive(true);
		
		UpdateIcon();
		if(ITEM_KEY == GameData.KEY_BROOM) {
			GameObject.Find("UI Root (Game)").transform.GetComponent<GameMain>().CheckItemTutorial();
		}
	}
	
	void PlayReadyUp() {
		// Each finish callback names the other method, so once started the rotation swings forward
		// and back again and again.
		tweenIconRot.callWhenFinished = "OnReadyUp";
		tweenIconRot.ResetToBeginning();
		tweenIconRot.PlayForward();
	}
	
	void OnReadyUp() {
		tweenIconRot.callWhenFinished = "PlayReadyUp";
		tweenIconRot.PlayReverse();
	}
	
	void SetLetter() {
		if(ITEM_KEY == GameData.KEY_BOMB) {
			Letter = GameConfig.ITEM_LETTER_BOMB;
		} if(ITEM_KEY == GameData.KEY_BROOM) {
			Letter = GameConfig.ITEM_LETTER_BROOM;
		} if(ITEM_KEY == GameData.KEY_MAGNET) {
			Letter = GameConfig.ITEM_LETTER_MAGNET;
		} if(ITEM_KEY == GameData.KEY_CLOCK) {
			Letter = GameConfig.ITEM_LETTER_TIME;
		}
	}
}
