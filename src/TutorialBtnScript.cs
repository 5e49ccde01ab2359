/*
 * Drives a tutorial button that leaves the tutorial for NextScene. It listens to BtnEffectScript
 * events, and OnControlBtn accepts only the first press before calling MoveOn 0.05 s later. For
 * SceneBus during the first instruction, it shows a loading panel and loads SceneGame additively.
 * It then waits until GameMain reports ready, launches it and destroys the tutorial root. In all
 * other cases it simply loads NextScene.
 */
using UnityEngine;
using System.Collections;

public class TutorialBtnScript : MonoBehaviour {
	public static bool FirstGameInstruction = false;

	public string CurrentRoot = string.Empty;
	public string NextScene = string.Empty; 
	
	private GameObject LoadingContainer;
	string _levelToLoad = "SceneGame";
	
	private bool isPressed = false;

	// Use this for initialization
	void Awake () {
		LoadingContainer = GameObject.Find("LoadingContainer");
		if (LoadingContainer != null) {
			LoadingContainer.SetActive(false);
		}
	}

	void Start () {
		transform.GetComponent<BtnEffectScript>().OnLaunchBtn += OnLaunch;
		transform.GetComponent<BtnEffectScript>().OnBtnControl += OnControlBtn;

		// The button's sprite is switched to btnNext only when it leads back to SceneBus.
		if (NextScene == "SceneBus") {
			GetComponent<UISprite>().spriteName = "btnNext";
		}
	}

	void OnDestroy() {
		transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnLaunch;
		transform.GetComponent<BtnEffectScript>().OnBtnControl -= OnControlBtn;
	}
	
	void OnLaunch(GameObject btn) {
	}

	void OnControlBtn() {

		if (isPressed) {
			return;
		}

		// isPressed is never cleared, so later presses on this instance are ignored.
		isPressed = true;
		OnDisable();
		
		Invoke("MoveOn", 0.05f);
	}
	
	void OnEnable () {
	}

	void OnDisable() {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnNext(GameObject btn) {
		OnDisable();
		Invoke("MoveOn", 0.2f);
	}

	void MoveOn() {
		// The first branch runs once, because FirstGameInstruction is cleared before the game is
		// loaded.
		if (NextScene == "SceneBus") {
			if (FirstGameInstruction) {
				FirstGameInstruction = false;
				GameData.SetFirstTutorialShown();

				LoadingContainer.SetActive(true);
				StartCoroutine("LoadGame");
				GameCenterHandler.i.ReportProgress(GameCenterHandler.AchCompleteTutorial);
			}
			else {
				GameData.SetFirstTutorialShown();
				Application.LoadLevel(NextScene);
			}
		}
		else {
			Application.LoadLevel (NextScene);
		}
	}

	#region <<------------LOAD GAME------------->>
	IEnumerator LoadGame()
	{
		float initTime = Time.time;
		if (string.IsNullOrEmpty(_levelToLoad))
						yield return 0;
		
		Debug.Log("ManagerGame: Level[" + _levelToLoad + "] loading level");
		GameObject go = GameObject.Find("UI Root(Bus)");
		if(go != null)
		{
		}
		// This flag is set before the additive load begins.
		GameMain.LaunchIndependant = false;
		AsyncOperation async = Application.LoadLevelAdditiveAsync(_levelToLoad);
		yield return async;
		
		Debug.Log(string.Format("Load Game Completed in {0:F1}", (Time.time - initTime)));
		StartLaunchCoroutine();

	}

    void StartLaunchCoroutine() {
        Debug.Log("StartCoroutine LaunchGame");
        
        StartCoroutine("LaunchGame");
	}

	IEnumerator LaunchGame()
	{
		float initTime = Time.time;
		
		
		GameObject game = GameObject.Find("UI Root (Game)");
		// The do-while always waits at least 0.1 s, then polls every 0.1 s until IsGameReady turns
		// true.
		do {
			yield return new WaitForSeconds(0.1f);
		} while( !game.transform.GetComponent<GameMain>().IsGameReady);
	
		GameObject go = GameObject.Find("UI Root (Tutorial0)");
		SoundManager.i.StopBgm();
		
		game.transform.GetComponent<GameMain>().Launch();
		// The tutorial root is destroyed only after Launch has been called on the loaded game.
		DestroyImmediate(go);
		
		Debug.Log(string.Format("Game Launch Completed in {0:F1}", (Time.time - initTime)));
	}
	#endregion
}
