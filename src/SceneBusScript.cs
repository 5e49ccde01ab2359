/*
 * Runs the main menu scene. It wires the menu buttons, starts sound and game data loading, and
 * shows either an ad offer or the current ad bonus. Play sends a new player to the tutorial scene;
 * otherwise it loads SceneGame additively, waits until its GameMain reports ready, launches it and
 * destroys the menu root. The first Play or Shop press sets IsPressed, which blocks further menu
 * input. The Teacher object toggles GameData.AutoSpawn, and its alpha shows the current state.
 */
using UnityEngine;
using System.Collections;

public class SceneBusScript : MonoBehaviour 
{

	private GameObject btnShop;
	private GameObject btnPlay;
	private GameObject btnTutorial;
	private GameObject btnSetting;
	private GameObject btnAchievement;
	private GameObject btnLeaderboard;
	
	private GameObject Teacher;
	

	private GameObject AdBtnContainer;
	
	private GameObject BusContainer;

	private GameObject PlayShadow;
	
	private bool IsPressed = false;
	
	
	/// <summary>
	/// Ad zone name passed to WordzAd for both the readiness check and showing the ad.
	/// </summary>
	string zoneId = "rewardedVideo";
	
	
	/// <summary>
	/// Set by SetReady 0.1 s after Start; BusInit waits on it before starting the bus animation.
	/// </summary>
	private bool IsSceneLoaded = false;
	private string _levelToLoad = "SceneGame";
	
	/// <summary>
	/// Set by AuthResult; achievement and leaderboard clicks return early while it is false.
	/// </summary>
	private bool IsGameCenterEnabled = false;
	
	
	
	private GameObject LoadingContainer;

	private GameObject AdBubble;

	private void Awake()
	{
		
		// Every menu object is found by a fixed child path under MainContainer, so renaming one in
		// the scene breaks Awake.
		btnPlay = transform.FindChild("MainContainer").FindChild("btnPlay").gameObject;
		btnShop = transform.FindChild("MainContainer").FindChild("btnShop").gameObject;
		btnTutorial = transform.FindChild("MainContainer").FindChild("btnTutorial").gameObject;
		btnSetting = transform.FindChild("MainContainer").FindChild("btnSetting").gameObject;
		btnAchievement = transform.Find("MainContainer").FindChild("btnAchievement").gameObject;
		btnLeaderboard = transform.Find("MainContainer").FindChild("btnLeaderBoard").gameObject;
		

		AdBtnContainer = transform.FindChild("MainContainer").FindChild("AdBtnContainer").gameObject;
		
		BusContainer = transform.FindChild("MainContainer").FindChild("BusContainer").gameObject;
		
	
		Teacher = transform.FindChild("MainContainer").FindChild("Teacher").gameObject;

		// When the Play button's scale tween finishes, it calls OnLaunch on this object by name.
		btnPlay.transform.GetComponent<TweenScale>().eventReceiver = this.gameObject;
		btnPlay.transform.GetComponent<TweenScale>().callWhenFinished = "OnLaunch";
		
		
		// GameObject.Find returns only active objects, so these must be active in the scene; they
		// are hidden right after they are found.
		LoadingContainer = GameObject.Find("LoadingContainer");
		LoadingContainer.SetActive(false);

		

		AdBubble = GameObject.Find("AdBubble");
		AdBubble.SetActive(false);

		
		// Play and Shop are handled through BtnEffectScript events instead of the UIEventListener
		// clicks used for the other buttons; OnDestroy removes both handlers again.
		btnPlay.transform.GetComponent<BtnEffectScript>().OnLaunchBtn += OnPlayGame;
		btnShop.transform.GetComponent<BtnEffectScript>().OnLaunchBtn += OnShop;

		btnPlay.transform.GetComponent<BtnEffectScript>().OnBtnControl += OnBtnPressed;
		btnShop.transform.GetComponent<BtnEffectScript>().OnBtnControl += OnBtnPressed;
	}


	private void OnDestroy()
	{
		
		btnPlay.transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnPlayGame;
		btnShop.transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnShop;

		btnPlay.transform.GetComponent<BtnEffectScript>().OnBtnControl -= OnBtnPressed;
		btnShop.transform.GetComponent<BtnEffectScript>().OnBtnControl -= OnBtnPressed;
	}
		
	
	private void Start () 
	{
		// The callback is assigned before Cache so that menu music starts once the sounds are
		// ready.
		SoundManager.i.OnSoundCached = OnSoundLoaded;
		SoundManager.i.Cache();

		
		GameDataParse.i.Start();
		GameData.Init();
		
		CheckAd();
		
		InitGameCenter();
		
		
		// SetReady runs 0.1 s later while BusInit polls every 0.1 s, so the bus starts on a poll
		// after that.
		Invoke ("SetReady",0.1f);
		StartCoroutine("BusInit");
		CheckAuto();
	}

	private void InitGameCenter()
	{
		
	}
	
	/// <summary>
	/// Removes itself from the event before reading the result, so it handles initialisation only
	/// once.
	/// </summary>
	public void OnCenterInit()
	{
		GameCenterHandler.i.OnGameCenterInit -= OnCenterInit;
		AuthResult(GameCenterHandler.i.IsAuthenticated());
	}
	
	private void AuthResult(bool flag)
	{
		IsGameCenterEnabled = flag;
		if (flag)
		{
			// Sprites without the trailing underscore are used when the service is enabled, and
			// the underscore variants when it is not.
			btnAchievement.transform.GetComponent<UISprite>().spriteName = "btn_achievement@2x";
			btnLeaderboard.transform.GetComponent<UISprite>().spriteName = "btn_leaderboard@2x";		
		}else
		{
			btnAchievement.transform.GetComponent<UISprite>().spriteName = "btn_achievement_@2x";
			btnLeaderboard.transform.GetComponent<UISprite>().spriteName = "btn_leaderboard_@2x";	
		}
	}
	
	private void OnSoundLoaded()
	{
		SoundManager.i.PlayBgm(SoundManager.BGM_MENU);
	}
	
	
	IEnumerator BusInit()
	{
		  float initStartTime = Time.time;
			
		  do
		  {
				yield return new WaitForSeconds(0.1f);	
		  }while(!IsSceneLoaded);

		  
		  		
		  BusContainer.transform.FindChild("bus").GetComponent<BusScript>().InitAnim();
		  

		  Debug.Log (string.Format("Bus Engine was started in {0:F1} seconds.",(Time.time - initStartTime)));
        
    }
	
	private void OnEnable()
	{
		UIEventListener.Get(btnTutorial).onClick += OnButton;
		UIEventListener.Get(btnSetting).onClick += OnButton;
		UIEventListener.Get(btnAchievement).onClick += OnButton;
		UIEventListener.Get(btnLeaderboard).onClick += OnButton;
		
		UIEventListener.Get(AdBtnContainer).onClick += OnAd;
		
		UIEventListener.Get(Teacher).onClick += OnTest;
	}
	
	private void OnDisable()
	{

		UIEventListener.Get(btnTutorial).onClick -= OnButton;
		UIEventListener.Get(btnSetting).onClick -= OnButton;
		UIEventListener.Get(btnAchievement).onClick -= OnButton;
		UIEventListener.Get(btnLeaderboard).onClick -= OnButton;
		
		UIEventListener.Get(AdBtnContainer).onClick -= OnAd;
		
		UIEventListener.Get(Teacher).onClick -= OnTest;
	}
	
	
	private void SetReady()
	{
		IsSceneLoaded = true;
	}
	
	
	private void Update()
	{
		

	}
	
	
	
	private void OnButton(GameObject btn)
	{
		// Clicks are ignored once Play or Shop has been pressed.
		if ( IsPressed )
		{
			return;
		}
		
		if ( btn == btnShop )
		{
			
			
			Application.LoadLevel("SceneShop");
			
		}else if ( btn == btnTutorial )
		{
			
			// OnLaunch sets this flag to true for a new player before loading the same scene;
			// coming from this button clears it.
			TutorialBtnScript.FirstGameInstruction = false;
			
			SoundManager.i.PlaySfx(SoundManager.CLICK);
			Application.LoadLevel("SceneTutorial0");
			
		}else if ( btn == btnSetting )
		{
			
				SoundManager.i.PlaySfx(SoundManager.CLICK);
			Application.LoadLevel("SceneSetting");
			
		}else if ( btn == btnPlay )
		{
		}else if ( btn == btnAchievement )
		{
			if ( !IsGameCenterEnabled )
			{
				return;
			}
		}else if ( btn == btnLeaderboard )
		{
			if ( !IsGameCenterEnabled )
			{
				return;
			}
		}
		
		
	}
	
	private void CheckAd()
	{
		// An active bonus takes priority over the offer: while AdCount is above zero, the offer
		// button is hidden and the bubble shows the plays left.
		if ( GameData.AdCount() > 0 )
		{
			ShowAdCount();
			return;
		}
		
		if ( WordzAd.isInitialized )
		{
			if ( WordzAd.IsReady(zoneId) )
			{
				AdBtnContainer.SetActive(true);
				
				AdBtnContainer.transform.FindChild("Icon").gameObject.SetActive (true);
				
				// UILabel colour tags: the bracketed hex value starts a colour and [-] ends it.
				string btnText = "[42210b]WATCH AN AD AND GET [-]2X COINS FOR 5 PLAYS!";
				// With the 2x purchase, the offer reads 4X instead of 2X.
				if ( GameData.Is2xPurchased )
				{
					btnText = "[42210b]WATCH AN AD AND GET [-]4X COINS FOR 5 PLAYS!";
				}

				
				AdBtnContainer.transform.FindChild("TextDesc").GetComponent<UILabel>().text = btnText;
				
			}else
			{
				AdBtnContainer.SetActive(false);
			}
		}else
		{
			AdBtnContainer.SetActive(false);
		}
	}

	private void ShowAdCount()
	{
		AdBtnContainer.SetActive(false);
		
		AdBubble.SetActive(true);
		
		int adCount = GameData.AdCount ();
		string msg = GameData.GetCoinMultiplier() + "X COINS\nfor " + GameData.AdCount() + " Plays!";

		// E.g. a multiplier of 2 with 3 plays left shows "2X COINS" and "for 3 Plays!", while
		// exactly one play left switches to the "for next play!" wording.
		if ( adCount == 1 )
		{
			msg = GameData.GetCoinMultiplier() + "X COINS\nfor next play!";
		}
		
		AdBubble.transform.FindChild("TxtAdMessage").GetComponent<UILabel>().text = msg;
		
	}
	
	
	private void OnAd(GameObject btn)
	{
		// afterAdFinished is the completion callback; it records the watch and replaces the offer
		// with the bonus bubble.
		WordzAd.ShowAd (zoneId, afterAdFinished);
	}
	
	private void afterAdFinished()
	{
		GameData.AdWatch ();
		ShowAdCount ();
	}
	
	
	
	private void OnPlay(GameObject btn, bool flag)
	{
		if ( IsPressed )
		{
			return;
		}
		
		if ( flag )
		{
			PlayShadow.SetActive(true);
			
			PlayShadow.transform.GetComponent<TweenScale>().ResetToBeginning();
			PlayShadow.transform.GetComponent<TweenScale>().PlayForward();
		}else
		{
			IsPressed = true;
			
			btnPlay.transform.GetComponent<TweenScale>().ResetToBeginning();
			btnPlay.transform.GetComponent<TweenScale>().PlayForward();
		}
		
	}
	
	private void OnDragOutPlay(GameObject btn)
	{
		if ( IsPressed )
		{
			return;
		}
		
		PlayShadow.transform.GetComponent<TweenScale>().PlayReverse();
	}
	
	
	
	/// <summary>
	/// Reached both from the Play button event and from the btnPlay tween callback set in Awake.
	/// </summary>
	public void OnLaunch()
	{
		LoadingContainer.SetActive(true);
		
		
		// A new player goes to the tutorial first, and the first-tutorial mark is saved right
		// after the scene load is requested.
		if ( GameData.IsNew() )
		{
			TutorialBtnScript.FirstGameInstruction = true;
			Application.LoadLevel("SceneTutorial0");

			GameData.SetFirstTutorialShown();
		}else
		{
			StartCoroutine("LoadGame");
		}
	}
	
	private IEnumerator LoadGame()
	{
		float initTime = Time.time;
		
        if (string.IsNullOrEmpty(_levelToLoad)) 
		{
            yield return 0;
        }
		
		GameObject go = GameObject.Find("UI Root(Bus)");
		 
        if (go != null) 
		{
			
        }
		
		GameMain.LaunchIndependant = false;
		
        // Additive loading keeps the menu objects alive, so LaunchGame can destroy the menu root
        // only after the game has launched.
        AsyncOperation async = Application.LoadLevelAdditiveAsync(_levelToLoad);
        // Yielding the AsyncOperation resumes the coroutine once loading has completed.
        yield return async;
   
		
		Debug.Log(string.Format("Load Game Completed in {0:F1}", (Time.time - initTime)));
		
		StartLaunchCoroutine();
    }
	
	
	private void StartLaunchCoroutine()
	{
		Debug.Log ("StartCoroutine LaunchGame");
		StartCoroutine("LaunchGame");
	}
	
	
	private IEnumerator LaunchGame()
	{
		float initTime = Time.time;
		
		// Finds the game root once; the loop then checks its GameMain every 0.1 s until
		// IsGameReady is true.
		GameObject game = GameObject.Find("UI Root (Game)");
		  
		 
		do
		{
			yield return new WaitForSeconds(0.1f);	
		}while(!game.transform.GetComponent<GameMain>().IsGameReady);
		
		
		GameObject go = GameObject.Find("UI Root(Bus)");
		
		SoundManager.i.StopBgm();
		
		
		game.transform.GetComponent<GameMain>().Launch();
		
		// Destroys the menu root after Launch, leaving only the game scene's objects.
		DestroyImmediate(go);
		
		Debug.Log(string.Format("Game Launch Completed in {0:F1}", (Time.time - initTime)));
	}
	
	private void OnTest(GameObject btn)
	{
		GameData.AutoSpawn = !GameData.AutoSpawn;
		
		
		CheckAuto();
	}
	
	private void CheckAuto()
	{
		if ( GameData.AutoSpawn )
		{
			Teacher.transform.GetComponent<UISprite>().alpha = 0.5f;
		}else
		{
			Teacher.transform.GetComponent<UISprite>().alpha = 1f;
		}
	}
	
	
	private void OnPlayGame(GameObject btn)
	{
		OnLaunch();
	}
	
	private void OnShop(GameObject btn)
	{
		Application.LoadLevel("SceneShop");
	}
	
	/// <summary>
	/// Runs on the first Play or Shop press; it disables both buttons and sets IsPressed so
	/// OnButton ignores later clicks.
	/// </summary>
	private void OnBtnPressed()
	{
		IsPressed = true;
		btnPlay.transform.GetComponent<BtnEffectScript>().btnEnabled = false;
		btnShop.transform.GetComponent<BtnEffectScript>().btnEnabled = false;
	}
	
	
}
