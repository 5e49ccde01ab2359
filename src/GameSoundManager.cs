/*
 * Hands the audio sources on this object to SoundManager: the first AudioSource becomes the
 * background-music channel and the rest form the sound-effect pool. The object survives scene
 * loads so these sources keep playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSoundManager : MonoBehaviour {
	
	private AudioListener listener;
	private AudioSource bgmSource;
	private List<AudioSource> sfxSource;
	private int sfxIndex;
	
	void Awake () {
		listener = gameObject.transform.GetComponent<AudioListener>();
		Component[] audioSources = gameObject.transform.GetComponents(typeof(AudioSource));
		// Needs at least one AudioSource, and component order decides which one plays music.
		bgmSource = (AudioSource)audioSources[0];
	
		sfxSource = new List<AudioSource>();
		for (int i = 1; i < audioSources.Length; i++) {
			sfxSource.Add((AudioSource)audioSources[i]);
		}
		
		SoundManager.i.bgmSource = bgmSource;
		SoundManager.i.sfxSource = sfxSource;
		
		Debug.Log ("Audio Source Count : " + audioSources.Length);
	}
	
	void Start () 
	{
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
