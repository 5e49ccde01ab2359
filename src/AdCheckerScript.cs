/*
 * Initializes Unity Ads with the stored game ID on Awake when the platform supports ads; otherwise
 * it only logs a message.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdCheckerScript : MonoBehaviour {

	private string GameID = "YOUR_GAME_ID";
	
	// Use this for initialization
	void Awake () {
		
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize(GameID);
		}
		else
		{
			Debug.Log("Platform not supported");
		}
		
	}
	
	void Start () {
		
	}

	void Update () {
	
	}
	
}
