/*
 * Counts up the final score and then the coins on the result screen, and shows the close button
 * when both are done. Update advances the running counter every TARGET_DURATION seconds. The score
 * counts first; after a 1 s pause StartCoin switches to coins at a slower 0.25 s interval. The
 * close button loads the splash scene.
 */
using UnityEngine;

public class ResultPanel : MonoBehaviour 
{
	public static int Score = 15000;
	public static int Coin = 6;
	
	/// <summary>
	/// Empty means no counter is running, and Update then returns at once.
	/// </summary>
	private string AnimNow = string.Empty;
	
	private static string ANIM_SCORE  = "ANIM_SCORE";
	private static string ANIM_COIN  = "ANIM_COIN";

	
	private int progScore = 0;
	private int progCoin = 0;
	
	private float TARGET_DURATION = 0.1f;	
	private float sessionDuration = 0;
	
	private GameObject btnClose;

	
	private	UILabel txtScore;
	private	UILabel txtCoin;

	
	
	private void Awake()
	{
		btnClose = GameObject.Find("btnClose");
		btnClose.SetActive(false);
		
		txtScore = GameObject.Find("txtResultScore").transform.GetComponent<UILabel>();
		txtCoin = GameObject.Find("txtCoinEarn").transform.GetComponent<UILabel>();
				
	}
	
	private void OnEnable()
	{
		UIEventListener.Get(btnClose).onClick += onMove;
	}
	
	private void OnDisable()
	{
		UIEventListener.Get(btnClose).onClick -= onMove;
	}
	
	void Start () 
	{
		AnimNow = ANIM_SCORE;
		
		SoundManager.i.PlaySfx(SoundManager.RESULT);
	}
	
	void Update () 
	{
		if ( AnimNow == string.Empty )
		{
			return;
		}
		
		sessionDuration += Time.deltaTime;
		
		if ( sessionDuration > TARGET_DURATION )
		{
			
			sessionDuration = 0;
		
			if ( AnimNow == ANIM_SCORE )
			{
				
				// Adds an eighth of the score per tick, at least 1, e.g. 15000 gives steps of 1875,
				// reaching the total in about eight ticks.
				progScore += Mathf.FloorToInt(Mathf.Max(1, Score/8));
				if (progScore >= Score)
				{
					AnimNow = string.Empty;
					progScore = Score;
					// Invoke finds StartCoin by its name string.
					Invoke("StartCoin", 1);
				}
				
				txtScore.text = progScore + string.Empty;
				
				
			}else
			{
				progCoin += 1;
				

				// Coins go up by one per tick and stop once they pass Coin, e.g. Coin 6 shows x1
				// to x6, then the seventh tick clamps back to x6 and reveals the button.
				if ( progCoin > Coin )
				{
					progCoin = Coin;
					AnimNow = string.Empty;

					btnClose.SetActive(true);
				}
				
				txtCoin.text = "x" + progCoin;
				
			}
		}
	}
	
	
	private void StartCoin()
	{
		sessionDuration = 0;
		TARGET_DURATION = 0.25f;
		AnimNow = ANIM_COIN;
	}
	
	
	private void onMove(GameObject btn)
	{
			
		Application.LoadLevel("SceneSplash");
	}
	
	
}
