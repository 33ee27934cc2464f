/*
 * Plays all game sound from one singleton that survives scene loads, whose child objects each hold
 * an AudioSource found by child name in Init. Short effects play only while the saved audio switch
 * is on. Two music channels, bgmSource and gameSource, are faded by coroutines. A main music
 * change fades bgmSource out and back in with a new clip, while an in-game change crossfades
 * bgmSource against gameSource. SetAudioSwitch stores the switch and also stops or restarts the
 * music channels, and the whole object can be reparented to follow a target.
 */
using System.Collections;
using UnityEngine;

public class m_AudioManager : m_MonoSingleton<m_AudioManager>
{
    /// <summary>
    /// AudioSource 声音大小
    /// </summary>
    private const float WaterVolume = 1.0f;

    private const float MenuVolume = 1.0f;

    private const float WaterSurfaceVolume = 1.0f;
    private const float SpeedUpVolume = 1.0f;

    private const float GAME_BGM_CHANGE_TIME = 0.3f;

    public enum MainBgm
    {
        Menu,
        Water
    }
    public enum GameBgm
    {
        Water,
        speedUp
    }
    public enum buttonEffect
    {
        none,
        normal,
        pageTurning
    };

    [SerializeField]
    private AudioClip menu;
    [SerializeField] 
    private AudioClip water;
    [SerializeField]
    private AudioClip speedUp;

    AudioSource bgmSource;

    AudioSource buttonSource;
    AudioSource pageTurningSource;
    AudioSource chew;
    AudioSource others;

    AudioSource gameSource;
    AudioSource continueReward;

    AudioSource PlayerAttack;
    AudioSource EnemyAttack;

    AudioSource tail;

    [SerializeField]
    AudioClip GameFinish;
    [SerializeField]
    AudioClip Gold;
    [SerializeField]
    AudioClip TaskFinish;
    [SerializeField]
    AudioClip Unlock;


    /// <summary>
    /// Reading returns the stored switch, but writing goes through SetAudioSwitch, so the music
    /// sources stop or restart along with the stored value.
    /// </summary>
    public bool IsSoundOn
    {
        get
        { return m_PlayerPrefsManager.isAudioOpen; }
        set 
        {
            SetAudioSwitch(value);      
        }
    }


    protected override void Init()
    {
        base.Init();
        // Kept across scene loads so the music and the cached sources outlive scene changes.
        DontDestroyOnLoad(gameObject);

        // Each name passed to Find must match a child of this object; a missing child makes Find
        // return null and the GetComponent call throw.
        bgmSource = transform.Find("BGM").GetComponent<AudioSource>();

        buttonSource = transform.Find("Button").GetComponent<AudioSource>();
        pageTurningSource = transform.Find("PageTurning").GetComponent<AudioSource>();
        others = transform.Find("Others").GetComponent<AudioSource>();
        chew = transform.Find("Chew").GetComponent<AudioSource>();
        gameSource = transform.Find("gameSource").GetComponent<AudioSource>();

        continueReward = transform.Find("ContinueReward").GetComponent<AudioSource>();

        PlayerAttack = transform.Find("PlayerAttack").GetComponent<AudioSource>();
        EnemyAttack = transform.Find("EnemyAttack").GetComponent<AudioSource>();


        tail = transform.Find("Tail").GetComponent<AudioSource>();
    }

    public void PlayTaillEffect()
    {
        // The isPlaying check means repeated calls, such as one per frame, keep a single playback
        // running instead of restarting it.
        if (m_PlayerPrefsManager.isAudioOpen && !tail.isPlaying)
        {
            tail.Play();
        }
        
    }

    public void PlayBtnEffect(GameObject button)
    {
        if (m_PlayerPrefsManager.isAudioOpen)
            buttonSource.Play();
    }

    public void PlayPageTurningEffect(GameObject button)
    {
        if (m_PlayerPrefsManager.isAudioOpen)
            pageTurningSource.Play();
    }

    public void FishChew()
    {
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            chew.Play();
        }
    }

    public void PlayGoldEffect()
    {
        // Gold, task, finish and unlock sounds share the others source, so starting one swaps its
        // clip and cuts off whichever of them was still playing.
        others.clip = Gold;
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            others.Play();
        }
    }

    public void PlayTaskDoneEffect()
    {
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            others.clip = TaskFinish;
            others.Play();
        }
    }

    public void GameFinishEffect()
    {
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            others.clip = GameFinish;
            others.Play();
        }
    }

    public void PlayContinueEatRewardEffect()
    {
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            continueReward.Play();
        }
    }

    public void PlayAttackEffect()
    {
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            // As with the tail sound, an attack sound that is already playing is left to finish
            // rather than restarted.
            if (!PlayerAttack.isPlaying)
            {
                PlayerAttack.Play();
            }
        }
    }

    public void EnemyAttackEffect()
    {
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            if (!EnemyAttack.isPlaying)
            {
                EnemyAttack.Play();
            }
        }
    }

    public void PlayUnlockEffect()
    {
        if (m_PlayerPrefsManager.isAudioOpen)
        {
            others.clip = Unlock;
            others.Play();
        }
    }

    public void ChangeMainBgm(MainBgm bgmType)
    {
        switch (bgmType)
        {
            case MainBgm.Menu:

                // Both main tracks fade out and back in at one full volume per second; IEChangeBgm
                // does the fading.
                StartCoroutine(IEChangeBgm(menu, MenuVolume, 1.0f));
                break;

            case MainBgm.Water:
                
                StartCoroutine(IEChangeBgm(water, WaterSurfaceVolume, 1.0f));
                break;

            default:
                break;
        }
    }

    public void CheckIsSpeedUpAndSetNormalWhileAttack()
    {
        // Acts only while the speed-up clip is loaded in gameSource and audible, and then
        // crossfades back to the water track.
        if (gameSource.clip == speedUp && gameSource.volume != 0)
        {
            ChangeGameBgm(GameBgm.Water);
        }
    }

    public void ChangeGameBgm(GameBgm bgmType)
    {
        switch (bgmType)
        {
            case GameBgm.Water:

                // Going to water fades bgmSource up to full and gameSource down to silence;
                // speed-up does the opposite and raises gameSource to its target volume.
                StartCoroutine(IEChangeGameBgm(true,water, WaterVolume));
                break;
            case GameBgm.speedUp:

                StartCoroutine(IEChangeGameBgm(false,speedUp,SpeedUpVolume));
                break;
            default:
                break;
        }

        if (m_PlayerPrefsManager.isAudioOpen)
        {
            bgmSource.Play();
        }
    }

    /// <summary>
    /// Crossfades the two music channels over GAME_BGM_CHANGE_TIME seconds using one shared
    /// progress value from 0 to 1. The gameSource clip is swapped at once, and gameSource is
    /// started only if it was silent and sound is on.
    /// </summary>
    private IEnumerator IEChangeGameBgm(bool isToNormal,AudioClip clip, float volume)
    {
        gameSource.clip = clip;
        if(!gameSource.isPlaying && m_PlayerPrefsManager.isAudioOpen)gameSource.Play();
        float normalizedTime = 0f;
        while (true)
        {
            // Progress grows by frame time divided by 0.3 seconds and is clamped to 1. At a steady
            // 0.1 s per frame it goes 0.33, 0.67, 1.0, so the loop ends on the third frame with
            // both volumes exactly at their targets.
            normalizedTime += Time.deltaTime / GAME_BGM_CHANGE_TIME;

            if (normalizedTime >= 1)
            {
                normalizedTime = 1f;
            }
            if (isToNormal)
            {
                bgmSource.volume = 1f * normalizedTime;
                gameSource.volume = volume * (1 - normalizedTime);
            }
            else
            {
                bgmSource.volume = 1 * (1 - normalizedTime);
                gameSource.volume = volume * normalizedTime;
                
            }

            // The exact comparison works because the clamp above assigns exactly 1f.
            if (normalizedTime == 1)
            {
                break;
            }

            yield return 0;
        }
    }


    /// <summary>
    /// Stops gameSource first, then fades bgmSource down at one full volume per time seconds, swaps
    /// in the new clip and fades up to the target volume.
    /// </summary>
    private IEnumerator IEChangeBgm(AudioClip clip,float volume,float time)
    {
        if(gameSource.isPlaying) gameSource.Stop();
        float volumeChange;
        while (true)
        {
            volumeChange = Time.deltaTime / time; 
            // Testing before subtracting lands the volume on exactly 0 instead of going below it;
            // the fade-in uses the same pattern to stop at the target.
            if (bgmSource.volume - volumeChange <= 0f)
            {
                bgmSource.volume = 0f;
                break;
            }
            bgmSource.volume -= volumeChange;
            yield return 0;
        }
        bgmSource.Stop();
        bgmSource.clip = clip;

        if (m_PlayerPrefsManager.isAudioOpen)
        {
            bgmSource.Play();
        }


        // The fade-in reuses the step computed on the last fade-out frame, so its speed follows
        // the frame time at that moment, not the time of each new frame.
        while (true)
        {
            if (bgmSource.volume + volumeChange >= volume)
            {
                bgmSource.volume = volume;
                break;
            }
            bgmSource.volume += volumeChange;
            yield return 0;
        }

        
    }

    //声音通知 开<->关
    public void SetAudioSwitch(bool isOn)
    {
        m_PlayerPrefsManager.isAudioOpen = isOn;
        // Turning sound off stops only the two music channels. Turning it on always restarts
        // bgmSource, and restarts gameSource only when the loaded level is one of the two game
        // scenes.
        if (!isOn)
        {
            bgmSource.Stop();
            gameSource.Stop();
        }
        else
        {
            bgmSource.Play();
            if (Application.loadedLevelName == m_LoadingManager.GAME_SCENE_1 || Application.loadedLevelName == m_LoadingManager.GAME_SCENE_2)
            {
                gameSource.Play();
            }
        }
    }


    #region 音效位置
    /// <summary>
    /// 将音效和目标绑定
    /// </summary>
    public void SetFollowTrans(Transform target)
    {
        // Parenting this object to the target at zero local offset places every child source at
        // the target and makes them move with it.
        transform.parent = target;
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 将音效设置为在原点
    /// </summary>
    public void SetOriginPos()
    {
        // Detaches from any target and moves all sources back to the world origin.
        transform.parent = null;
        transform.position = Vector3.zero;
    }
    #endregion
}
