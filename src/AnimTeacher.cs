/*
 * Drives the Teacher child's sprite animation and its sideways movement. Outside fever, SetIdle
 * picks either a counted blink or a timed idle loop. The blink is played through PlayAnimCount and
 * advanced by the onPlayed callback, while the idle loop is played through PlayAnim and ended by
 * Update counting duration down. Each ending calls SetIdle again. SetFever(true) switches to a
 * looping fever animation and starts MoveAround, whose tween calls MoveComplete on finish to
 * schedule the next leg while fever lasts. PlayAnim and PlayAnimCount do nothing during fever.
 */
using System;
using UnityEngine;


public class AnimTeacher : MonoBehaviour
{
	
	private GameObject teacher;
	private UICustomSpriteAnimation teacherScript;

	private float duration 	= 1f;
	private string mode;
	private bool isTimed;
	private bool isFever;

	public static string TEACHER_FEVER 	= "teacher_fever";
	public static string TEACHER_IDLE 		= "teacher_idle";
	public static string TEACHER_BLINK 	= "teacher_blink";
	public static string TEACHER_MAD 		= "teacher_mad";
	public static string TEACHER_HAPPY 	= "teacher_happy";

	private int playCount = 1;
	
	
	// Use this for initialization
	void Awake () {

		teacher =  this.gameObject.transform.FindChild("Teacher").gameObject;
		teacherScript = teacher.transform.GetComponent<UICustomSpriteAnimation>();
		// The blink path relies on this subscription, because OnPlayed is what counts down
		// playCount and returns to idle.
		teacherScript.onPlayed += OnPlayed;
		teacher.GetComponent<TweenPosition>().eventReceiver = this.gameObject;
		// The tween reports completion by method name, so MoveComplete must keep exactly this
		// name.
		teacher.GetComponent<TweenPosition>().callWhenFinished = "MoveComplete";

	}
	
	void Start () {

		SetIdle();

	}

	public void SetFever (bool flag)
	{
		// Repeating the current flag returns early, so a running fever loop is not restarted.
		// Setting false only clears the flag: the fever animation keeps looping, and movement
		// stops once the current tween ends.
		if (flag == isFever)
		{
			return;
		}
		this.isFever = flag;

		if (isFever == true)
		{
			this.teacherScript.ResetToBeginning();
			this.teacherScript.loop = true;
			this.teacherScript.namePrefix = TEACHER_FEVER;
			this.teacherScript.Play();
			this.MoveAround();
		}
	}
	
	void MoveAround ()
	{
		
		float randomPos = UnityEngine.Random.Range(-8.0f , 8.0f);
		// The target is picked on the opposite side of the current x. For example, x = -2 gives a
		// target in 3..7, and x = 0 or above gives one in -7..-3.
		if (teacher.transform.localPosition.x < 0)
		{
			randomPos = UnityEngine.Random.Range(3.0f , 7.0f);
		}else{
			randomPos = UnityEngine.Random.Range(-7.0f , -3.0f);
		}

		// This is the absolute gap between current x and target, halved below into the duration.
		// For example, moving from -4 to 6 is 10 units, which makes a 5 s tween, about 2 units per
		// second.
		float distance = Mathf.Max(teacher.transform.localPosition.x , randomPos) - Mathf.Min(teacher.transform.localPosition.x , randomPos);

		Vector3 to = new Vector3(teacher.transform.localPosition.x , teacher.transform.localPosition.y , teacher.transform.localPosition.z);
		to.x = randomPos;
		teacher.GetComponent<TweenPosition>().SetStartToCurrentValue();
		teacher.GetComponent<TweenPosition>().to = to;
		teacher.GetComponent<TweenPosition>().duration = distance/2;
		teacher.GetComponent<TweenPosition>().ResetToBeginning();
		teacher.GetComponent<TweenPosition>().PlayForward();

		Debug.Log("MoveAround : "+ randomPos + "/" + distance);
	}

	public void MoveComplete ()
	{
		if (isFever)
		{
			teacher.GetComponent<TweenPosition>().SetStartToCurrentValue();
			// MoveAround is invoked by name after a 0.1 s pause, so renaming it breaks the fever
			// movement loop.
			this.Invoke("MoveAround" , 0.1f);
		}
	}

	private void ResetMove ()
	{
		float randomPos = 0f;
		float distance = Mathf.Max(teacher.transform.localPosition.x , randomPos) - Mathf.Min(teacher.transform.localPosition.x , randomPos);
		
		teacher.GetComponent<TweenPosition>().SetStartToCurrentValue();
		Vector3 to = teacher.transform.localPosition;
		to.x = randomPos;
		teacher.GetComponent<TweenPosition>().to = to;
		teacher.GetComponent<TweenPosition>().callWhenFinished = "";
		// The duration here is distance/10, so 5 units back to the centre takes 0.5 s. Clearing
		// callWhenFinished keeps MoveComplete from being called when this tween ends.
		teacher.GetComponent<TweenPosition>().duration = distance/10;
		teacher.GetComponent<TweenPosition>().PlayForward();
	}

	void Update () {

		if (isTimed == false)
		{
			return;
		}
		// duration only counts down while positive. Once it drops below zero, SetIdle runs, and
		// either PlayAnim sets a new duration or PlayAnimCount clears isTimed.
		if (this.duration > 0)
		{
			duration -= Time.deltaTime;
		}
		if (this.duration < 0)
		{
			SetIdle();
		}
	}

	public void PlayAnimCount (string prefix , int count)
	{
		if (isFever == true)
		{
			return;
		}
		// This is a non-looping play: after each run OnPlayed decrements playCount and replays
		// until the count reaches zero.
		this.playCount = count;
		this.mode = prefix;
		this.isTimed = false;

		teacherScript.ResetToBeginning();
		teacherScript.loop = false;
		teacherScript.namePrefix = mode;
		teacherScript.Play();
	}

	public void PlayAnim (string prefix , float dur)
	{
		if (isFever == true)
		{
			return;
		}
		this.isTimed = true;
		this.mode = prefix;
		this.duration = dur;
		teacherScript.ResetToBeginning();
		teacherScript.loop = true;
		teacherScript.namePrefix = mode;
		teacherScript.Play();
	}

	private void SetIdle ()
	{
		// Even odds between a blink sequence and an idle loop lasting 2 to 4 seconds.
		if (UnityEngine.Random.Range(0.0f , 1.0f) < 0.5f)
		{
			int randomCount = Mathf.FloorToInt(UnityEngine.Random.Range(0.0f , 1.0f)) + 1;
			this.PlayAnimCount(TEACHER_BLINK , randomCount);

		}else{

			float randomDuration = UnityEngine.Random.Range(2.0f , 4.0f);
			this.PlayAnim(TEACHER_IDLE , randomDuration);
		}


	}

	private void OnPlayed ()
	{		
		this.playCount -- ;
		// A count of 1 returns to idle after one run, and so does a count of zero or below.
		if (this.playCount <= 0)
		{
			SetIdle();

		}else{
			teacherScript.Play();
		}
	}
}
