/*
 * Runs the first loading scene. It sets a 60 fps target, starts sound caching and game data setup,
 * then polls every 0.1 s until sounds, parsed data and GameData all report loaded. After logging
 * the timings it moves to SceneBus 0.2 s later.
 */
using UnityEngine;
using System.Collections;

public class SceneLoadingScript : MonoBehaviour 
{

	private GameObject btnPlay;
	
	private void Awake()
	{
		
	}
	
	private void OnDestroy()
	{
		if ( btnPlay != null )
		{
			btnPlay.transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnPlay;
		}
	}
	
	
	private void OnEnable()
	{
		if ( btnPlay == null )
		{
			return;
		}
		

	}
	
	private void OnDisable()
	{
		if ( btnPlay == null )
		{
			return;
		}
		

	}
	
	
	
	void Start ()
	{
		Application.targetFrameRate = 60;
		StartCoroutine("LoadAssets");

	}
	

	void Update ()
	{
		
	}
	
	
	IEnumerator LoadAssets()
	{
		SoundManager.i.Cache();
		GameData.Init();
		GameConfig.Init();
		
		float initStartTime = Time.time;
        // A do-while, so at least one 0.1 s wait happens even when everything is already loaded.
        do
		{
			yield return new WaitForSeconds(0.1f);	
		}while(!SoundManager.i.isCached || !GameDataParse.i.isLoaded || !GameData.IsLoaded);
		
		
		Debug.Log("SoundManager : " + SoundManager.i.isCached);
		Debug.Log("GameDataParse : " + GameDataParse.i.isLoaded);
		Debug.Log("GameData : " + GameData.IsLoaded);
		Debug.Log (string.Format("All Asset was loaded in {0:F1}",(Time.time - initStartTime)));
		Debug.Log ("Time.time : " + Time.time);
		
		
		
		// GoBus is found by its name string and runs after a short pause.
		Invoke ("GoBus", .2f);
        
    }
	
	private void GoBus()
	{
		Application.LoadLevel("SceneBus");
	}
	
	
	private void OnPlay(GameObject btn)
	{
		Application.LoadLevel("SceneBus");
	}
	
	

}
