/*
 * Shows one level pip. ShowAnim starts a 0.5 second fill that Update drives frame by frame.
 * CompleteBar then chains a scale-up, a rotation, a release and a reset of the rotation through
 * tween callbacks. Reset sets the on or off state at once, with no animation.
 */
using UnityEngine;

public class ItemLevelIndiScript : MonoBehaviour 
{
	public int levelIndex;
	public bool IsOn = false;
	
	GameObject ItemLevelOn;
	TweenScale tweenScale;
	TweenRotation tweenRotate;

	/// <summary>
	/// A value of -1 means idle. Zero or more is the number of seconds the fill has been running.
	/// </summary>
	float tweenValue = -1f;
	
	void Awake()
	{
		ItemLevelOn = transform.FindChild("ItemLevelOn").gameObject;
		tweenScale = transform.GetComponent<TweenScale>();
		tweenRotate = transform.GetComponent<TweenRotation>();
		
		Reset(false);
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		if(tweenValue >= 0f)
		{
			tweenValue += Time.deltaTime;
			if(tweenValue < 0.5f)
			{
				UpdateBar();
			}
			else
			{
				CompleteBar();
				tweenValue = -1f;
			}
		}
	}
	
	void Test(GameObject btn)
	{
		Debug.Log("LevelIndex : " + levelIndex);
		ShowAnim();
	}
	
	public void Reset(bool flag)
	{
		IsOn = flag;
		
		if(flag)
		{
			ItemLevelOn.transform.GetComponent<UISprite>().fillAmount = 1f;
		}
		else
		{
			ItemLevelOn.transform.GetComponent<UISprite>().fillAmount = 0f;
		}
	}
	
	public void ShowAnim()
	{
		// A pip that is already on ignores the call, so its animation never replays.
		if(IsOn)
			return;
		
		IsOn = true;
	
		ItemLevelOn.transform.GetComponent<UISprite>().fillAmount = 0f;
		tweenValue = 0f;
	}
	
	void OnPop()
	{
		tweenRotate.PlayForward();

		// The chain runs CompleteBar, then OnPop, then OnRelease after 0.5 seconds, then
		// OnPostRelease.
		Invoke ("OnRelease", 0.5f);
	}
	
	void OnRelease()
	{
		tweenScale.callWhenFinished = "OnPostRelease";
		tweenScale.duration = 0.4f;
		tweenScale.PlayReverse();
	}
	
	void UpdateBar()
	{
		// Multiplying by two maps 0 to 0.5 seconds onto a fill of 0 to 1. At 0.25 seconds the fill
		// is 0.5.
		ItemLevelOn.transform.GetComponent<UISprite>().fillAmount = tweenValue * 2f;
	}
	
	void CompleteBar()
	{
		ItemLevelOn.transform.GetComponent<UISprite>().fillAmount = 1f;
		
		tweenScale.duration = 0.2f;
		tweenScale.eventReceiver = gameObject;
		tweenScale.callWhenFinished = "OnPop";
		tweenScale.PlayForward();
	}
	
	void OnPostRelease()
	{
		tweenScale.callWhenFinished = string.Empty;
		
		tweenRotate.enabled = false;
		transform.localRotation = Quaternion.AngleAxis(0, Vector3.zero);
	}
}
