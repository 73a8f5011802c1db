/*
 * Plays background music and sound effects through two AudioSources, found under the game manager
 * as BGMPlayer and EffectPlayer. The music and effect switches are persisted in PlayerPrefs as 1
 * or 0 and default to on. Changing the music switch starts or stops the BGM source at once and
 * logs an analytics event. The effect switch only gates later PlayEffect calls. The resource
 * manager's audio dictionary must be loaded before construction.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager {
    AudioSource audioBGM;
    AudioSource audioEffect;
    public Dictionary<string, AudioClip> audioDict;

    bool isMusicOn;
    public bool IsMusicOn {
        get {
            return isMusicOn;
        }
        set {
            isMusicOn = value;
            PlayerPrefs.SetInt("isMusicOn", value ? 1 : 0);
            if (value) {
                // This plays the clip audioBGM holds: the last one PlayBGM was given.
                audioBGM.Play();
                Umeng.Analytics.Event("set_bgmusic","set_bgmusic_open");
            } else {
                PauseBGM();
                Umeng.Analytics.Event("set_bgmusic", "set_bgmusic_close");
            }
        }
    }
    bool isEffectOn;
    public bool IsEffectOn {
        get {
            return isEffectOn;
        }
        set {
            isEffectOn = value;
            PlayerPrefs.SetInt("isEffectOn", value ? 1 : 0);
            if (value) {
                Umeng.Analytics.Event("set_voice","set_voice_open");
            } else {
                Umeng.Analytics.Event("set_voice", "set_voice_close");
            }
        }
    }
    public AudioManager() {
        audioDict = GameManager.Instance.resManager.audioDict;
        audioBGM = GameManager.Instance.transform.Find("BGMPlayer").GetComponent<AudioSource>();
        audioEffect = GameManager.Instance.transform.Find("EffectPlayer").GetComponent<AudioSource>();
        // A missing key defaults to 1, so a fresh install starts with sound on. The fields are set
        // directly here, which skips the property setters' analytics events and Play calls.
        isMusicOn = PlayerPrefs.GetInt("isMusicOn", 1) == 1;
        isEffectOn = PlayerPrefs.GetInt("isEffectOn", 1) == 1;
        // Throws KeyNotFoundException if the dictionary lacks "BGMStartScene". With music off, the
        // clip is assigned but not played.
        PlayBGM(audioDict["BGMStartScene"]);
    }

    public void PlayBGM(AudioClip clip) {
        // With music off, the clip is assigned but not played, so turning music on later plays it.
        audioBGM.clip = clip;
        if (!isMusicOn) return;
        audioBGM.Play();
    }

    public void PauseBGM() {
        audioBGM.Stop();
    }

    public void ContinueBGM() {
        if (!isMusicOn) return;
        audioBGM.Play();
    }

    public void PlayEffect(AudioClip clip) {
        if (!isEffectOn) return;
        audioEffect.clip = clip;
        audioEffect.Play();
    }
}
