/*
 * Runs the end-of-game results screen. Awake caches the child widgets and hides the buttons. Start
 * fills the labels with their starting values, saves a new high score and reports achievements. A
 * timed chain then plays: ShowScore counts the score up, OnScoreShown optionally runs ShowRecord,
 * ShowCoin moves the coins, OnCoinShown reveals the buttons and CheckEnd may ask for a rating.
 * Every button press ends in OnButton, where a one-time latch lets only one scene change start.
 * Play-again loads the game scene on top of this one, waits for it to report ready, launches it
 * and then destroys the results root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameResultScript : MonoBehaviour 
{
	private GameObject NewRecord;
	private GameObject btnPlayAgain;
	private GameObject btnQuit;
	private GameObject btnShop;
	private GameObject btnShare;
	
	private UILabel txtScore;
	private UILabel txtHighScore;
	private UILabel txtCoinEarned;
	private UILabel txtCoinTotal;
	
	/// <summary>
	/// Holds the stored high score as read in Start, before any save. OnScoreShown and ShowRecord
	/// compare against the old record and animate from it even after SetHighScore has stored the
	/// new one.
	/// </summary>
	private int highScore;
	/// <summary>
	/// Set by the first press that changes scene. Once true, OnButton ignores every later press, so
	/// the player cannot request two scene loads. Share presses do not set it.
	/// </summary>
	private bool IsPressed;
	
	private GameObject IndiShopAvailable;
	
	/// <summary>
	/// Scene that LoadGame loads additively on top of the results screen.
	/// </summary>
	private string _levelToLoad = "SceneGame";
	
	/// <summary>
	/// An empty array, so the share sheet is given no options to exclude.
	/// </summary>
	VoxelBusters.NativePlugins.eShareOptions[]  m_excludedOptions = new VoxelBusters.NativePlugins.eShareOptions[0];
	
	/// <summary>
	/// These are public and static, so they can be set before this scene starts. They are read all
	/// through the result sequence.
	/// </summary>
	public static int Score = 94395;
	public static int CoinEarned = 10;
	
	void Awake()
	{
		// GameData is initialised here because Start reads the high score and coin balance from
		// it.
		GameData.Init();
		NewRecord = transform.FindChild("NewRecordContainer").gameObject;
		// The record banner stays hidden here. ShowRecord only starts its animation through
		// NewRecordScript.
		NewRecord.SetActive(false);
		
		btnPlayAgain = transform.FindChild("ButtonContainer").FindChild("btnPlayAgain").gameObject;
		btnQuit = transform.FindChild("ButtonContainer").FindChild("btnQuit").gameObject;
		btnShop = transform.FindChild("btnShop").gameObject;
		btnShare = transform.FindChild("btnShare").gameObject;
		
		// All four buttons stay hidden until EnableButtons runs at the end of the coin animation,
		// so the player cannot leave partway through the sequence.
		btnPlayAgain.SetActive(false);
		btnQuit.SetActive(false);
		btnShop.SetActive(false);
		btnShare.SetActive(false);
		
		txtScore = transform.FindChild("ScoreContainer").FindChild("TxtNumber").GetComponent<UILabel>();
		txtHighScore = transform.FindChild("HighscoreContainer").FindChild("TxtNumber").GetComponent<UILabel>();
		txtCoinEarned = transform.FindChild("CoinEarnedContainer").FindChild("TxtNumber").GetComponent<UILabel>();
		txtCoinTotal = transform.FindChild("CoinTotalContainer").FindChild("TxtNumber").GetComponent<UILabel>();
		
		IndiShopAvailable = btnShop.transform.FindChild("IndiShopAvailable").gameObject;
		// The shop indicator is turned on only by CheckEnd, when the coin balance covers the
		// minimum upgrade cost.
		IndiShopAvailable.SetActive(false);
	}
	
	void OnDestroy()
	{

	}
	
	void OnEnable()
	{
		// Play-again and quit report through BtnEffectScript's OnLaunchBtn event, while shop and
		// share use plain click listeners. All four end up in OnButton, which tells them apart by
		// comparing the sender.
		btnPlayAgain.transform.GetComponent<BtnEffectScript>().OnLaunchBtn += OnButton;
		btnQuit.transform.GetComponent<BtnEffectScript>().OnLaunchBtn += OnButton;
		UIEventListener.Get(btnShop).onClick += OnButton;
		UIEventListener.Get(btnShare).onClick += OnButton;
	}
	
	void OnDisable()
	{
		// These mirror the subscriptions in OnEnable, so a disabled screen keeps no handlers
		// attached.
		btnPlayAgain.transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnButton;
		btnQuit.transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnButton;
		UIEventListener.Get(btnShop).onClick -= OnButton;
		UIEventListener.Get(btnShare).onClick -= OnButton;
	}
	
	
	void OnPressBtn(GameObject btn, bool flag)
	{
		// Buttons with no ClickEffect child are ignored. On press the effect's scale tween plays
		// forward, and OnDragOutBtn plays it back.
		if(btn.transform.FindChild("ClickEffect") == null)
			return;
		
		if(flag)
		{
			btn.transform.FindChild("ClickEffect").transform.GetComponent<TweenScale>().PlayForward();
		}
		else
		{
		}
	}
	
	void OnDragOutBtn(GameObject btn)
	{
		if(btn.transform.FindChild("ClickEffect") == null)
			return;
		
		btn.transform.FindChild("ClickEffect").transform.GetComponent<TweenScale>().PlayReverse();
	}
	
	
	// Use this for initialization
	void Start () 
	{
		// The score label starts at zero because ShowScore counts it up after a one-second delay.
		txtScore.text = "0";
		
		highScore = GameData.GetHighScore();
		txtHighScore.text = highScore.ToString("#,##0");
		
		txtCoinEarned.text = CoinEarned.ToString("#,##0");
		// The code treats GameData.Coin as already including this game's earnings, so the total
		// starts at the balance before the game. For example, Coin 250 with CoinEarned 10 shows
		// 240, and ShowCoin later tweens it to 250.
		int CoinOld = GameData.Coin - CoinEarned;
		txtCoinTotal.text = CoinOld.ToString("#,##0");
		
		Invoke("ShowScore",1);
		
		// The new record is saved at once, while the highScore field keeps the old value for the
		// animations.
		if(Score > highScore)
		{
			GameData.SetHighScore(Score);
		}
		
		// The first-game achievement is reported every time. The thresholds are inclusive: a score
		// of exactly 10000 reports the first one, and 94395 reports both.
		GameCenterHandler.i.ReportProgress(GameCenterHandler.AchPlayFirstGame);
		
		if(Score >= 10000)
			GameCenterHandler.i.ReportProgress(GameCenterHandler.AchScore10000);
		
		if(Score >= 50000)
			GameCenterHandler.i.ReportProgress(GameCenterHandler.AchScore50000);
		
	}
	
	
	
	void ShowScore()
	{
		SoundManager.i.PlaySfx(SoundManager.RESULT);
		// Tweens from 0 to Score over 1.5 seconds. OnScoreUpdate writes each value in between, and
		// OnScoreShown continues the chain.
		LeanTween.value(gameObject, 0, Score, 1.5f)
			.setOnComplete(OnScoreShown)
			.setOnUpdate(OnScoreUpdate);
	}
	
	void OnScoreUpdate(float value)
	{
		// CeilToInt shows the next whole number as soon as the tween passes the previous one (12.1
		// shows 13), and the last update lands on the exact score. The format adds group
		// separators.
		txtScore.text = Mathf.CeilToInt(value).ToString("#,##0");
	}
	
	void OnScoreShown()
	{
		//if score is higher than high score
		if(Score > highScore)
		{
			// The comparison is strict, so tying the record skips this animation and goes straight
			// to the coins after one second.
			ShowRecord();
		}
		else
		{
			Invoke("ShowCoin",1);
		}
		
	}
	
	void ShowRecord()
	{
		NewRecord.transform.GetComponent<NewRecordScript>().StartAnim();
		// Counts the high-score label from the old record up to the new score over 0.4 seconds,
		// after a 0.1 second delay.
		LeanTween.value(gameObject, highScore, Score, 0.4f)
			.setDelay(0.1f)
			.setOnComplete(OnHighScoreShown)
			.setOnUpdate(OnHighScoreUpdate);
	}
	
	void OnHighScoreShown()
	{
		// Both branches of OnScoreShown meet in ShowCoin after a one-second pause.
		Invoke("ShowCoin",1);
	}
	
	void OnHighScoreUpdate(float value)
	{
		txtHighScore.text = Mathf.CeilToInt(value).ToString("#,##0");
	}
	
	void ShowCoin()
	{
		// Two 0.7 second tweens run side by side. Earned coins count down to zero while the total
		// counts up by the same amount, so the coins appear to transfer. OnCoinShown follows the
		// first tween and CheckEnd the second.
		LeanTween.value(gameObject, CoinEarned, 0, 0.7f)
			.setOnComplete (OnCoinShown)
			.setOnUpdate (OnCoinUpdate);
		
		// Uses the same calculation as Start, so the total tween begins at the value the label
		// already shows.
		int CoinOld = GameData.Coin - CoinEarned;
		LeanTween.value(gameObject, CoinOld, GameData.Coin, 0.7f)
			.setOnComplete (CheckEnd)
			.setOnUpdate (OnCoinTotalUpdate);			
	}
	
	void CheckEnd() {
		int playCount = GameData.GetPlayCount();
		// Asks for a rating on every fifth play: 5, 10, 15 and so on. The >= 5 test leaves out a
		// count of 0, which would also pass % 5.
		if(playCount >= 5 && playCount % 5 == 0) {
			// Choosing "Remind me later" leaves the app unrated, so the prompt returns at the next
			// multiple of five.
			bool BeenRated = GameData.BeenRatedApp();
			if(BeenRated == false) {
				WordzAnalytics.SendEvent(WordzAnalytics.RateAppShow);
				ShowRate();
			}
		}
		
		// Marks the shop button when the balance covers the value GameData.MinimumUpgradeCost
		// returns.
		if(GameData.Coin >= GameData.MinimumUpgradeCost()) {
			IndiShopAvailable.SetActive(true);
		}
	}
	
	void OnCoinShown()
	{
		// The buttons appear half a second after the earned-coin count reaches zero.
		Invoke("EnableButtons",0.5f);
	}
	
	void EnableButtons()
	{
		btnPlayAgain.SetActive(true);
		btnQuit.SetActive(true);
		btnShop.SetActive(true);
		btnShare.SetActive(true);
	}
	
	void OnCoinUpdate(float value)
	{
		// Coins use RoundToInt, unlike the scores, which use CeilToInt.
		txtCoinEarned.text = Mathf.RoundToInt(value).ToString("#,##0");
	}
	
	void OnCoinTotalUpdate(float value)
	{
		txtCoinTotal.text = Mathf.RoundToInt(value).ToString("#,##0");
	}
	
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnButton(GameObject btn)
	{
		if(IsPressed)
			return;
		
		if(btn == btnPlayAgain)
		{
			IsPressed = true;
			// Play-again goes through the LoadGame coroutine and keeps this scene alive while the
			// game loads. Quit and shop replace the whole scene with LoadLevel.
			StartCoroutine("LoadGame");
		}
		else if(btn == btnQuit)
		{
			IsPressed = true;
			Application.LoadLevel("SceneBus");
		}
		else if(btn == btnShop)
		{
			IsPressed = true;
			Application.LoadLevel("SceneShop");
		}
		else if(btn == btnShare)
		{
			// Share does not set the latch, so the player can share more than once and still leave
			// afterwards.
			ShareImageUrl();
		}
	}
	

	
	IEnumerator LoadGame()
	{
		float initTime = Time.time;
		if (string.IsNullOrEmpty(_levelToLoad)) yield return 0;
		
		GameObject go = GameObject.Find("UI Root(Result)");
		if(go != null) {
		}
		
		GameMain.LaunchIndependant = false;
		AsyncOperation async = Application.LoadLevelAdditiveAsync(_levelToLoad);
		// Yielding the AsyncOperation resumes the coroutine only after the additive load has
		// finished.
		yield return async;
		
		// The launch runs as a separate coroutine, started once the game scene's objects exist.
		StartLaunchCoroutine();
	}
	
	void StartLaunchCoroutine()
	{
		StartCoroutine("LaunchGame");
	}
	
	IEnumerator LaunchGame()
	{
		float initTime = Time.time;
		
		// Finds the game root by name, then checks every 0.1 seconds until GameMain reports
		// IsGameReady. The do-while always waits at least one interval.
		GameObject game = GameObject.Find("UI Root (Game)");
		
		do
		{
			yield return new WaitForSeconds(0.1f);
		}
		while (game.transform.GetComponent<GameMain>().IsGameReady == false);
		
		GameObject go = GameObject.Find("UI Root(Result)");
		// Stops the background music, hands control to the game and destroys the results root at
		// once, so only the game UI remains.
		SoundManager.i.StopBgm();
		game.transform.GetComponent<GameMain>().Launch();
		DestroyImmediate(go);
	}
	
	
	void ShareImageUrl()
	{
		ShareImageWithShareSheet();
	}
	
	void ShareImageWithShareSheet()
	{
		WordzAnalytics.SendEvent(WordzAnalytics.LinkShare);
		// The score goes into the message without group separators.
		string message = string.Format("I scored {0} for Wordz!\nVisit http://wordz.example/share\n", Score.ToString());
		string url = "http://wordz.example/share";
		
		Texture2D image = Resources.Load<Texture2D>("wordz_shareimage");
		VoxelBusters.NativePlugins.ShareSheet  _shareSheet 	= new VoxelBusters.NativePlugins.ShareSheet();
		
		_shareSheet.Text = message;
		_shareSheet.ExcludedShareOptions	= m_excludedOptions;

		_shareSheet.AttachImage(image);
		_shareSheet.URL = url;
		_shareSheet.URL = "https://social.example/wordzgame/";
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		// FinishedSharing receives the share result and does nothing with it.
		NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
	}
	
	
	private void FinishedSharing (VoxelBusters.NativePlugins.eShareResult _result) { }

	public void ShowRate() {
		// Ask the device to show an alert window
		string[] btns = {"Sure!", "Remind me later"};
		// MultipleButtonsAlertClosed receives the text of whichever button was pressed.
		NPBinding.UI.ShowAlertDialogWithMultipleButtons("Love Wordz?", "If you enjoy playing this game, would you mind taking a minute to rate it? Thanks!", btns, MultipleButtonsAlertClosed);
	}

	void MultipleButtonsAlertClosed (string _buttonPressed) {
		// Matched by exact text, so this must stay identical to the first entry of btns in
		// ShowRate. Only this button marks the app as rated and opens the store page.
		if (_buttonPressed == "Sure!")
		{
			
			GameData.RateApp();
			NPBinding.Utility.OpenStoreLink("YOUR_STORE_APP_ID");
		} else {
		}
	}
}
