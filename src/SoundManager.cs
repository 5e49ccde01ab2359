/*
 * Lazily created single sound service that preloads named clips from Resources into a map and
 * plays them through audio sources assigned from outside. Cache loads every clip once and then
 * fires OnSoundCached. PlayBgm loops one music clip and skips restarting the same track, while
 * PlaySfx rotates through a pool of sources so consecutive effects go to different sources. Every
 * play call returns early when GameData reports sound disabled or the needed source is still null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager {
    public delegate void OnLoaded();
    /// <summary>
    /// Invoked at the end of every Cache call, including repeat calls after the first load.
    /// </summary>
    public OnLoaded OnSoundCached;
	private static SoundManager _instance;
	/// <summary>
	/// Maps each clip name to its AudioClip; a missing key reads as null, which the lookups below
	/// rely on.
	/// </summary>
	private Hashtable soundMap;
    public AudioListener listener;
    public AudioSource bgmSource;
    public List<AudioSource> sfxSource;
    /// <summary>
    /// Next slot in sfxSource for PlaySfx; it wraps to zero after the last slot.
    /// </summary>
    private int sfxIndex;
    public SoundManager() {
		soundMap = new Hashtable ();
	}
    public static string BAR_FILL_UP = "bar_fill_up";             
    public static string ITEM_TIME = "clock_bonus_collect";       
    public static string ITEM_BOMB = "bomb_sfx_1";                 
    public static string ITEM_ERASE = "eraser_sfx";                
    public static string ITEM_MAGNET = "broom_sfx_2";              
    public static string TIME_BONUS = "time_bonus";                
    public static string FEVER = "fever_sfx";                      
    public static string GO = "go";                                
    public static string READY = "ready";                          
    public static string TIMES_UP = "times_up";                    
    public static string WORD_CLEAR = "word_clear_sfx";            
    public static string TEACHER_MAD = "teacher_mad_1";            
    public static string COIN_COLLECT = "coin_collect_sfx";        
    public static string KEEP_IT_UP = "keep_it_up_sfx";            
    public static string BGM_MENU = "ilw_menu_bgm";                
    public static string BGM_GAME = "ilw_game_bgm";                
    public static string BGM_FEVER = "fever_bgm_new";              
    public static string CLICK = "universal_click_sfx";            
    public static string RESULT = "result_popup_sfx";

    public static SoundManager i {
		get {
			if(_instance == null) {
				_instance = new SoundManager();
			}
			return _instance;
		}
	}

    public void ResetIndex() {
        sfxIndex = 0;
    }

    public bool isCached;

    public void Cache() {
        // Calling again after a full load only resets the effect slot and fires the callback. The
        // two loops add countdown1 to countdown5 and click_1 to click_12.
        ResetIndex ();
        if (isCached) {
            if(OnSoundCached != null) OnSoundCached ();
            return;
        }
        CacheSound (RESULT);
        CacheSound (BAR_FILL_UP);
        CacheSound (ITEM_TIME);
        CacheSound (ITEM_BOMB);
        CacheSound (ITEM_ERASE);
        CacheSound (ITEM_MAGNET);
        CacheSound (TIME_BONUS);
        CacheSound (FEVER);
        CacheSound (READY);
        CacheSound (TIMES_UP);
        CacheSound (WORD_CLEAR);
        CacheSound (TEACHER_MAD);
        CacheSound (COIN_COLLECT);
        CacheSound (KEEP_IT_UP);
        CacheSound (BGM_MENU);
        CacheSound (BGM_FEVER);
        CacheSound (BGM_GAME);
        CacheSound (GO);
        CacheSound (CLICK);
        for (int i = 1;i <= 5;i++) CacheSound ("countdown" + i);
        for (int i = 1;i <= 12;i++) CacheSound ("click_" + i);
        isCached = true;
        if(OnSoundCached != null) OnSoundCached ();
    }

    public void CacheSound(string name) {
        // A stored null from a clip that was not found does not count as cached, so a later call
        // tries the load again.
        if (soundMap [name] != null)
            return;
        AudioClip audio = (AudioClip)Resources.Load("sounds/" + name, typeof(AudioClip));
        soundMap[name] = audio;
    }

    /// <summary>
    /// Name of the playing music. StopBgm empties it so the same track can be started again.
    /// </summary>
    private string lastBgm = string.Empty;

    public void StopBgm() {
        if (bgmSource == null)
            return;
        lastBgm = string.Empty;
        bgmSource.Stop ();
    }

    public void PlayBgm(string name) {
        Debug.Log ("PlayBgm : " + name);
        if (!GameData.IsSoundEnabled ())
            return;
        if (soundMap == null)
            return;
        if (bgmSource == null)
            return;
        // Asking for the track that is already playing leaves it running instead of restarting it.
        if (name == lastBgm)
            return;
        AudioClip audio = (AudioClip)soundMap [name];
        if (audio == null)
            return;
        lastBgm = name;
        bgmSource.clip = audio;
        bgmSource.loop = true;
        bgmSource.Play();
    }

    public void PauseBgm() {
        if (bgmSource == null)
            return;
        if (bgmSource.isPlaying) {
            bgmSource.Pause ();
        }
    }

    public void ResumeBgm() {
        if (!GameData.IsSoundEnabled ())
            return;
        if (bgmSource == null)
            return;
        bgmSource.Play ();
    }

    public void PlaySfx(string name) {
        if (!GameData.IsSoundEnabled ())
            return;
        if (sfxSource == null)
            return;
        // Round robin: with three sources, calls use slots 0, 1, 2, then 0 again. An empty slot
        // falls back to slot 0.
        AudioSource source = sfxSource[sfxIndex];
        if (source == null) source = sfxSource [0];
        AudioClip audio = (AudioClip)soundMap [name];
        if (source == null)
            return;
        Debug.Log ("PlaySfx : " + sfxIndex + "/" + name + "/" + (audio == null));
        sfxIndex += 1;
        if (sfxIndex >= sfxSource.Count) sfxIndex = 0;
        // A name that was never cached gives a null clip, which is still assigned and played.
        source.clip = audio;
        source.loop = false;
        source.Play();
    }

    public void PlayClick(int combo) {
        // Clamps combo to the twelve cached click clips, so 15 plays click_12 and 0 plays click_1.
        if (combo > 12) combo = 12;
        if (combo < 1) combo = 1;
        PlaySfx ("click_" + combo);
    }

    public void Hit() {
        PlaySfx (CLICK);
    }

}
