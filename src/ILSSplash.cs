using UnityEngine;

public class ILSSplash : MonoBehaviour {
	public bool showInfoLogs;			
	public bool showDebugLogs;			

	private string iosGameID = "YOUR_IOS_GAME_ID"; // replace with actual iOS gameID. example - 1234567
	private string androidGameID = "YOUR_ANDROID_GAME_ID"; // replace with actual Android gameID. example - 1234567
	public bool enableTestMode = true;	
	public bool showWarningLogs = true;
	public bool showErrorLogs = true;


	void Awake () 
	{
		// GameData is set up in Awake so other scripts' Start methods can read it.
		GameData.Init();
	}

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		
		
		GameData.PlayGame();
		
		GameObject.Find("TxtCoins").transform.GetComponent<UILabel>().text = "x" + GameData.Coin;
		
		// Subscribe before Cache so a completion raised during Cache is not missed.
		SoundManager.i.OnSoundCached += OnSoundLoaded;
		SoundManager.i.Cache();
		
		float k = 0;
		while (k < Mathf.PI) {
			k += 0.1f;
			Debug.Log (k + ":" + Mathf.Tan (k));
		}
	}

	void OnSoundLoaded() {
		// Unsubscribes so a later Cache does not restart menu music.
		SoundManager.i.OnSoundCached -= OnSoundLoaded;
		SoundManager.i.PlayBgm(SoundManager.BGM_MENU);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnPlayed()
	{
		Debug.Log ("OnPlayed");
	}
	
	public void UpdateCoin()
	{
	}
}
