/*
 * Gives a button press feedback and reports its clicks. Pressing shrinks the button through a
 * chain of scale tweens that wobble to 0.80 while its colour fades to ColorDown. Releasing or
 * dragging out grows it through a chain settling at 1.00 and fades it to ColorUp. Each 0.05 s step
 * calls OnFinished when done, which advances steps and starts the next step until the array runs
 * out. A click while btnEnabled is set plays the click sound and sets isPressed, which blocks
 * press effects until ResetPress; it then fires OnBtnControl and OnLaunchBtn.
 */
using UnityEngine;

public class BtnEffectScript : MonoBehaviour
{
	
	public delegate void OnPressed (GameObject btn);
	public OnPressed OnLaunchBtn;

	public delegate void OnDisableOtherBtn ();
	public OnDisableOtherBtn OnBtnControl;

	/// <summary>
	/// These are successive scale targets of 0.05 s each, so seven steps make about 0.35 s per
	/// shrink or grow.
	/// </summary>
	private float[] stepDown 	= new float[]{0.75f,0.84f,0.78f,0.82f,0.79f,0.81f,0.80f};
	private float[] stepUp 		= new float[]{1.05f,0.96f,1.02f,0.98f,1.01f,0.99f,1.00f};
	private float[] stepProgress;
	private int steps = -1;

	public Color ColorDown;
	public Color ColorUp;

	private string ColorDownHex = "A8A8A8";
	private string ColorUpHex	= "FFFFFF";

	private TweenScale tween;
	private TweenColor tweenColor;

	public bool btnEnabled = true;
	private bool launchTween;

	public bool isPressed;
	private string tweenDirection = string.Empty;
	
	// Use this for initialization
	void Awake () {
		this.ColorDown = BtnEffectScript.HexToColor(this.ColorDownHex);
		this.ColorUp = BtnEffectScript.HexToColor(this.ColorUpHex);

		this.tween = this.transform.GetComponent<TweenScale>();
		// A TweenScale is added if missing, so ResetPress has a component to disable even before
		// any press.
		if( tween == null ) tween = this.gameObject.AddComponent<TweenScale>();
		tween.enabled = false;
		tween.duration = 0.05f;
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "OnFinished";

		if ( this.transform.FindChild("PlayShadow") != null )
		{
			this.transform.FindChild("PlayShadow").gameObject.SetActive(false);
		}
			

	}

	void Start ()
	{
	}
	void OnEnable ()
	{
		UIEventListener.Get(this.gameObject).onPress += OnPressBtn;
		UIEventListener.Get(this.gameObject).onDragOut += OnDragOutBtn;
		UIEventListener.Get(this.gameObject).onClick += OnClickBtn;
	}

	void OnDisable ()
	{
		UIEventListener.Get(this.gameObject).onPress -= OnPressBtn;
		UIEventListener.Get(this.gameObject).onDragOut -= OnDragOutBtn;
		UIEventListener.Get(this.gameObject).onClick -= OnClickBtn;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnDragOutBtn (GameObject btn)
	{
		Debug.Log("BTNCONTROL OnDragOutBtn : " + btn);
		if (isPressed == true)
		{
			return;
		}
		this.tweenDirection = "OUT";
		this.TweenUp(false);
	}

	void OnPressBtn (GameObject btn , bool pressed)
	{	
		Debug.Log("BTNCONTROL OnPressBtn : " + btn);	
		if (isPressed == true)
		{
			return;
		}
		if (pressed == true)
		{
			this.tweenDirection = "DOWN";
			this.TweenDown(false);
		}else{
			
			// A release that follows a drag-out is ignored, because the grow chain has already
			// started.
			if (this.tweenDirection == "OUT")
			{
				return;
			}
			
			// A scale of 1 means the button is already at rest, so no grow chain is started.
			if ( this.transform.localScale.x != 1 )
			{
				this.TweenUp(true);
			}
			
		}		
	}

	void OnClickBtn (GameObject btn)
	{
		if (btnEnabled == true)
		{
			SoundManager.i.PlaySfx(SoundManager.CLICK);
			this.isPressed = true;
			// Both handlers are optional, and OnBtnControl runs before OnLaunchBtn.
			if(OnBtnControl != null ) OnBtnControl();
			if(OnLaunchBtn != null ) OnLaunchBtn(this.gameObject);
		}
	}

	private void TweenDown (bool launchScript)
	{		
		tween.ResetToBeginning();
		this.steps = 0;
		this.stepProgress = stepDown;
		this.launchTween = launchScript;

		tweenColor = TweenColor.Begin(this.gameObject,0.2f,ColorDown);

		TweenProgress();
	}

	private void TweenUp (bool launchScript)
	{
		tween.ResetToBeginning();
		this.steps = 0;
		this.stepProgress = stepUp;
		this.launchTween = launchScript;

		tweenColor = TweenColor.Begin(this.gameObject,0.2f,ColorUp);

		TweenProgress();
	}

	private void TweenProgress ()
	{
		// Once steps passes the last index, the chain ends and no further tween is started.
		if (steps >= stepProgress.Length)
		{
			this.stepProgress = null;
			return;
		}

		float progress = stepProgress[steps];

		// Begin returns the tween for this step. The finish callback is set on it again each time,
		// so OnFinished keeps advancing the chain.
		tween = TweenScale.Begin(this.gameObject, 0.05f, new Vector3(progress, progress, 1f));
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "OnFinished";
	}

	private void OnFinished ()
	{
		this.steps ++;
		this.TweenProgress();
	}

	public static Color HexToColor (string hex)
	{
		// A string whose length is not six falls back to white, e.g. "FFF" gives (255, 255, 255).
		// A null string throws on Length, and six non-hex characters make byte.Parse throw.
		if (hex == string.Empty || hex.Length != 6)
		{
			hex = "FFFFFF";
		}
		
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		
		// Converting Color32 to Color scales each byte from 0..255 to 0..1, so a byte of 51
		// becomes 0.2.
		Color color = new Color32(r,g,b, 255);
		
		return color;
	}

	public void ResetPress ()
	{
		this.isPressed = false;
		this.tween.enabled = false;
		// Scale is set straight back to 1 without a tween, and clearing isPressed lets press and
		// drag-out effects run again.
		this.transform.localScale = this.DefaultScale;
	}

	private Vector3 DefaultScale = new Vector3(1f,1f,1f);
}
