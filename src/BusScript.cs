/*
 * Animates the object through its TweenPosition, TweenScale and TweenRotation components. Start
 * schedules InitAnim2 after 0.5 s, which hooks the rotation tween's finish to OnFinished2 and, 0.1
 * s later, plays all three tweens forward. OnFinished2 keeps the rotation going with new random z
 * angles between -2 and 2 degrees. InitAnim, StartAnim and OnFinished form a separate loop that
 * alternates AnimUp and AnimDown each time the position tween finishes.
 */
using System;
using UnityEngine;

public class BusScript : MonoBehaviour
{
	private TweenPosition tweenPos;
	private TweenScale tweenScale;
	private TweenRotation tweenRotate;

	private bool flag = true;
	private bool tweenDir = true;

	private Vector3 vectorZero = new Vector3(0,0,0);
	private Vector3 vectorOne = new Vector3(1f,1f,1f);

	// Use this for initialization
	void Awake ()
	{
		tweenPos = this.transform.GetComponent<TweenPosition>();
		tweenScale = this.transform.GetComponent<TweenScale>();
		tweenRotate = this.transform.GetComponent<TweenRotation>();
	}

	void Start ()
	{
		this.Invoke("InitAnim2" , 0.5f);
	}

	void OnEnable ()
	{
		Debug.Log("OnEnable BUS");
	}

	void OnDisable ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void InitAnim ()
	{
		// The receiver is only set when empty, so repeated InitAnim calls keep the first callback.
		if (tweenPos.eventReceiver == null)
		{
			tweenPos.eventReceiver = this.gameObject;
			tweenPos.callWhenFinished = "OnFinished";
		}
		this.Invoke("StartAnim",0.1f);
	}
	
	public void StartAnim ()
	{
		Debug.Log("StartAnim : "+ flag + "/" + tweenPos.callWhenFinished);
		if (flag == true)
		{
			flag = false;
			this.AnimUp();
		}else{
			flag = true;
			this.AnimDown();
		}
	}

	private void AnimUp ()
	{
		// Each upward pass gets a fresh tilt, and AnimDown reverses back from it.
		float randomRotate = UnityEngine.Random.Range(-2.0f , 2.0f);
		tweenRotate.to = new Vector3(0,0,randomRotate);
		tweenRotate.PlayForward();
		tweenScale.PlayForward();
		tweenPos.PlayForward();
	}
	
	private void AnimDown ()
	{
		tweenRotate.PlayReverse();
		tweenScale.PlayReverse();
		tweenPos.PlayReverse();
	}

	private void OnFinished ()
	{
		Debug.Log(this.transform.localScale.z);
		this.StartAnim();
	}

	public void InitAnim2 ()
	{
		tweenRotate.eventReceiver = this.gameObject;
		tweenRotate.callWhenFinished = "OnFinished2";
		this.Invoke ("StartAnim2" , 0.1f);
	}

	public void StartAnim2 ()
	{
		tweenPos.PlayForward();
		tweenScale.PlayForward();
		tweenRotate.PlayForward();
	}

	public void OnFinished2 ()
	{
		float angle = this.gameObject.transform.rotation.eulerAngles.z;
		Vector3 lastTo = tweenRotate.to;

		tweenRotate.eventReceiver = this.gameObject;
		tweenRotate.callWhenFinished = "OnFinished2";
		tweenRotate.to = this.GetRandomPos();
		tweenRotate.Play(true);

		// If the finished rotation leaves the angle at exactly 0, the tween plays forward toward a
		// fresh random target. Any other angle plays it in reverse with the previous target
		// restored.
		if (angle == 0)
		{
			tweenRotate.to = this.GetRandomPos();
			tweenRotate.PlayForward();
		}else{
			tweenRotate.to = lastTo;
			tweenRotate.PlayReverse();
		}
	}

	private Vector3 GetRandomPos ()
	{
		float randomRotate = UnityEngine.Random.Range(-2.0f , 2.0f);
		return new Vector3(0,0,randomRotate);
	}

}
