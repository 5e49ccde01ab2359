/*
 * Runs the main menu. It caches four child buttons and sends all their clicks to one handler,
 * which tells them apart by the sending object. Settings and shop clicks load their scenes with
 * LoadLevel.
 */
using UnityEngine;

public class MainScript : MonoBehaviour 
{
	private GameObject btnPlay;
	private GameObject btnShop;
	private GameObject btnSetting;
	private GameObject btnTutorial;

	void Awake()
	{
		btnPlay = transform.FindChild("btnPlay").gameObject;
		btnShop = transform.FindChild("btnShop").gameObject;
		btnSetting = transform.FindChild("btnSetting").gameObject;
		btnTutorial = transform.FindChild("btnTutorial").gameObject;
	}
	
	void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable, so a disabled menu keeps no handlers.
		UIEventListener.Get(btnPlay).onClick += OnClick;
		UIEventListener.Get(btnShop).onClick += OnClick;
		UIEventListener.Get(btnSetting).onClick += OnClick;
		UIEventListener.Get(btnTutorial).onClick += OnClick;
	}
	
	void OnDisable()
	{
		UIEventListener.Get(btnPlay).onClick -= OnClick;
		UIEventListener.Get(btnShop).onClick -= OnClick;
		UIEventListener.Get(btnSetting).onClick -= OnClick;
		UIEventListener.Get(btnTutorial).onClick -= OnClick;
	}

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Compares the sender with the cached button references to choose what to do. LoadLevel
	/// replaces the current scene.
	/// </summary>
	void OnClick (GameObject btn)
	{
		if(btn == btnPlay)
		{
		}
		else if(btn == btnSetting)
		{
			Application.LoadLevel("SceneSetting");
		}
		else if(btn == btnTutorial)
		{
		}
		else if(btn == btnShop)
		{
			Application.LoadLevel("SceneShop");
		}
	}
}
