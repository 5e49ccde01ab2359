/*
 * Animates a tutorial finger that taps three tiles in turn while a label highlights the letters of
 * DOG. Tween callbacks drive a small step machine. The end of the position tween calls AfterMove,
 * which resets dirStep and presses. The end of the scale tween calls HandleClick again: step 1
 * releases and updates the text, and step 2 moves on.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialFingerScript : MonoBehaviour {
	private List<Vector3> PosList;
	private int PosIndex = 0;
	private int dirStep = 0;

	private TweenScale tweenScale;
	private TweenRotation tweenRot;
	private TweenPosition tweenPos;

	private UILabel txtLabel;

	void Awake() {
		tweenScale = transform.GetComponent<TweenScale>();
		tweenRot = transform.GetComponent<TweenRotation>();
		tweenPos = transform.GetComponent<TweenPosition>();

		txtLabel = GameObject.Find("TxtTutorialLabel").transform.GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () {
		tweenPos.eventReceiver = gameObject;
		tweenPos.callWhenFinished = "AfterMove";

		tweenScale.eventReceiver = gameObject;
		tweenScale.callWhenFinished = "HandleClick";

		PosList = new List<Vector3>();
		PosList.Add(new Vector3(0, -42, 0));
		PosList.Add(new Vector3(83, -122, 0));
		PosList.Add(new Vector3(83, -37, 0));

		Invoke("MoveToNext", 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void UpdateTxt() {
		// PosIndex has already advanced past the tapped tile. After the first tap it is 1, so D is
		// coloured; after the second, DO; after the third it wraps to 0 and all of DOG is
		// coloured.
		if (PosIndex == 0) {
			txtLabel.text = "[BFBFBF]DOG[-]";
		}
		else if (PosIndex == 1) {
			txtLabel.text = "[BFBFBF]D[-]OG";
		}
		else if (PosIndex == 2) {
			txtLabel.text = "[BFBFBF]DO[-]G";
		}
	}

	public void HandleClick() {
		Debug.Log("HandleClick : " + dirStep);
		if (dirStep == 0) {
			tweenRot.PlayForward();
			tweenScale.PlayForward();
		}
		else if (dirStep == 1) {
			UpdateTxt();
			tweenRot.PlayReverse();
			tweenScale.PlayReverse();
		}
		else {
			// A PosIndex of 0 here means all three taps are done, so the finger pauses one second
			// before NextCycle clears the highlight.
			if (PosIndex == 0) {
				Invoke("NextCycle", 1f);
			}
			else {
				MoveToNext();
			}
		}

		++dirStep;
	}

	void NextCycle() {
		txtLabel.text = "DOG";
		MoveToNext();
	}

	public void AfterMove() {
		dirStep = 0;
		HandleClick();
	}

	void MoveToNext() {
		// Reads the target and then advances the index, wrapping from 3 back to 0.
		Vector3 pos = PosList[PosIndex];
		Debug.Log("MoveToNext : "+ pos.ToString());
		PosIndex++;
		if (PosIndex >= PosList.Count) {
			PosIndex = 0;
		}

		// TweenPosition.Begin returns the tween, so the finish callback is set again on each move.
		tweenPos = TweenPosition.Begin(gameObject, 0.5f, pos);
		tweenPos.eventReceiver = gameObject;
		tweenPos.callWhenFinished = "AfterMove";
	}
}
