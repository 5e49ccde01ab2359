/*
 * A test screen that steps a sprite animation through a fixed list of prefixes. Each click on
 * btnNext plays the next prefix on the AnimContainer object, wrapping back to the first after the
 * last, and every finished play is logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimTest : MonoBehaviour
{
	private GameObject btnNext;
	private GameObject AnimContainer;
	private UICustomSpriteAnimation animScript;
	private List<string> prefixList;

	private int index;
	// Use this for initialization
	void Awake ()
	{
		btnNext = this.transform.FindChild("btnNext").gameObject;
		AnimContainer = GameObject.Find("AnimContainer") ;
		animScript = AnimContainer.transform.GetComponent<UICustomSpriteAnimation>();
		animScript.onPlayed += OnPlayed;
	}

	void OnEnable ()
	{
		// The handler is added in OnEnable and removed in OnDisable, so a disabled object does not
		// react to clicks.
		UIEventListener.Get(btnNext).onClick += OnTest;
	}

	void OnDisable ()
	{
		UIEventListener.Get(btnNext).onClick -= OnTest;
	}
	
	void Start ()
	{
		prefixList = new List<string>();
		prefixList.Add("bang");
		prefixList.Add("clickeffect");
		prefixList.Add("countdown1");
		prefixList.Add("countdown2");
		prefixList.Add("countdown3");
		prefixList.Add("countdown4");
		prefixList.Add("countdown5");
		prefixList.Add("fever");
		prefixList.Add("go");
		prefixList.Add("magnet");
		prefixList.Add("ready");
		prefixList.Add("splashad");
		prefixList.Add("sweep");
		prefixList.Add("teacher_blink");
		prefixList.Add("teacher_fever");
		prefixList.Add("teacher_happy");
		prefixList.Add("teacher_mad");
		prefixList.Add("time_bonus");
		prefixList.Add("timesup");

	}

	void Update ()
	{
	
	}

	void OnTest (GameObject btn)
	{
		// index starts at 0 and is advanced right after reading. With 19 prefixes, the 20th click
		// plays the first prefix again.
		string prefix = prefixList[index];
		index ++;
		if (index >= prefixList.Count)
		{
			index = 0;
		}
		animScript.namePrefix = prefix;
		animScript.Play();
	}

	private void OnPlayed ()
	{
		Debug.Log("OnPlayed");
	}
}
