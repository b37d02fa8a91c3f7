/*
 * Plays music and sound effects through two AudioSources and keeps one persistent instance across
 * scenes. Clips are loaded from Resources/Audio by name on first use and cached in a shared
 * dictionary. Start restores the mute settings saved in PlayerPrefs, and the effect mute is copied
 * to static flags on several gameplay classes.
 */
using System.Collections.Generic;

using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource bgm;
    public AudioSource etc;
    public AudioListener listener;

    /// <summary>
    /// Cache shared by music and effects, keyed by asset name. A name whose load fails is still
    /// cached, as null, so it is not looked up again.
    /// </summary>
    Dictionary<string, AudioClip> mSndList;

    static SoundManager _instance = null;
    public static SoundManager GetInstance()
    {
        if(_instance == null)
        {
            GameObject instObj = (GameObject)Instantiate(Resources.Load("Prefabs/[SoundManager]"));
            _instance = instObj.GetComponent<SoundManager>();
        }
        return _instance;
    }

    void Awake()
    {
        _instance = this;

        mSndList = new Dictionary<string, AudioClip>();
        // Keeps the manager and its cache alive across scene loads.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        LoadSoundOption();
    }

    void LoadSoundOption()
    {
        bool isBGMOn = false, isEffectOn = false;
        string bgmKey = "BGMSound", effectKey = "EtcSound";

        // A missing key means on; a stored 1 means on, and any other value means off.
        if(PlayerPrefs.HasKey(bgmKey)) isBGMOn = PlayerPrefs.GetInt(bgmKey) == 1;
        else isBGMOn = true;

        if(PlayerPrefs.HasKey(effectKey)) isEffectOn = PlayerPrefs.GetInt(effectKey) == 1;
        else isEffectOn = true;

        
        BGMSetMute(!isBGMOn);
        EtcSetMute(!isEffectOn);
    }

    public void Mute()
    {
        // Mutes both sources without touching the static effect flags or PlayerPrefs.
        bgm.mute = etc.mute = true;
    }

    public void MuteToggle()
    {
        // Flips each source on its own, so if one was muted and the other was not, they stay out
        // of step.
        bgm.mute = !bgm.mute;
        etc.mute = !etc.mute;
    }

    public void BGMStart()
    {
        PlayBGM("mrnutheme");
    }

    public bool IsBGMPlay()
    {
        // Checks only which clip is assigned, not whether it is currently playing.
        if (bgm.clip.name == "mrnutheme")
            return true;

        return false;
    }

    public void GameBGMStart()
    {
        PlayBGM("gametheme");
    }

    public void BGMSetMute(bool mute)
    {
        this.bgm.mute = mute;
    }

    public void EtcSetMute(bool mute)
    {
        this.etc.mute = mute;
        // Copies the effect mute to static flags on other classes, which read them for their own
        // sounds.
        ButtonSound.isMute = mute;
        Stone.isMute = mute;
        AttackExplosion.isMute = mute;
        Monster.isMute = mute;
    }

    public void ButtonClick()
    {
        PlayEtc("Button");
    }

    public void PlayStart()
    {
        PlayEtc("start");
    }

    public void PlayHurryUp()
    {
        PlayEtc("hurryup");
    }

    public void PlayFever()
    {
        PlayEtc("fever");
    }

    public void PlayTimeOver()
    {
        PlayEtc("timeover");
    }

    public void PlayBomb()
    {
        PlayEtc("bomb");
    }

    public void PlayBonusTime()
    {
        PlayEtc("bonustime");
    }

    void PlayEtc(string soundName)
    {
        if(!mSndList.ContainsKey(soundName))
        {
            AudioClip snd = Resources.Load("Audio/" + soundName) as AudioClip;
            mSndList.Add(soundName, snd);
        }

        // PlayOneShot lets effects overlap on the same source.
        etc.PlayOneShot(mSndList[soundName]);
    }

    void PlayBGM(string soundName)
    {
        // Stops the current track before swapping the clip, so only one track plays at a time.
        bgm.Stop();

        if (!mSndList.ContainsKey(soundName))
        {
            AudioClip snd = Resources.Load("Audio/" + soundName) as AudioClip;
            mSndList.Add(soundName, snd);
        }

        bgm.clip = mSndList[soundName];
        bgm.Play();
    }
}
