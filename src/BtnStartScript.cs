/*
 * Start-screen button that scales its background on press and resets it on drag-out. On click it
 * plays the button's own scale and alpha tweens and the click sound, then loads the game scene 0.2
 * s later.
 */
using UnityEngine;

public class BtnStartScript : MonoBehaviour
{

	private GameObject btnBg;
	private GameObject title;

	// Use this for initialization
	void Awake () {
		btnBg = this.gameObject.transform.FindChild("btnBg").gameObject;
		title = GameObject.Find("title");		
	}

	void Start ()
	{
		
	}
	
	void OnEnable ()
	{
		// Removal in OnDisable works with newly created delegates, because delegates compare equal
		// by target and method.
		UIEventListener.Get(this.gameObject).onPress += new UIEventListener.BoolDelegate(OnPressBtn);
		UIEventListener.Get(this.gameObject).onDragOut += new UIEventListener.VoidDelegate(OnDragOutBtn);
		UIEventListener.Get(this.gameObject).onClick += new UIEventListener.VoidDelegate(OnLaunchGame);
	}

	void OnDisable ()
	{
		UIEventListener.Get(this.gameObject).onPress -= new UIEventListener.BoolDelegate(OnPressBtn);
		UIEventListener.Get(this.gameObject).onDragOut -= new UIEventListener.VoidDelegate(OnDragOutBtn);
		UIEventListener.Get(this.gameObject).onClick -= new UIEventListener.VoidDelegate(OnLaunchGame);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void OnPressBtn (GameObject btn , bool status)
	{
		Debug.Log("OnPress : " + status);

		if (status == true)
		{
			btnBg.transform.GetComponent<TweenScale>().ResetToBeginning();
			// Restarting from the beginning replays the press effect on every press. Release does
			// nothing here, and OnDragOutBtn snaps the scale back to 1.
			btnBg.transform.GetComponent<TweenScale>().PlayForward();
		}
	}

	public void OnLaunchGame (GameObject btn)
	{
		this.gameObject.transform.GetComponent<TweenScale>().PlayForward();
		this.gameObject.transform.GetComponent<TweenAlpha>().PlayForward();

		SoundManager.i.PlaySfx(SoundManager.CLICK);

		// LaunchGame is invoked by name after 0.2 s, so the scale and alpha tweens run until the
		// scene is replaced.
		this.Invoke("LaunchGame", 0.2f);
	}

	private void OnDragOutBtn (GameObject btn)
	{
		btnBg.transform.localScale = new Vector3(1,1,1);
		btnBg.transform.GetComponent<TweenScale>().enabled = false;
	}

	private void LaunchGame ()
	{
		// The flag is set before loading so GameMain launches the round itself: nothing here calls Launch.
		GameMain.LaunchIndependant = true;
		Application.LoadLevel("SceneGame");
	}
}
