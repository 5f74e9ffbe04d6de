/*
 * Plays sound effects and background music in response to broadcast messages, and keeps the two
 * mute settings in PlayerPrefs. Clips are loaded from Resources under "Audios/" on first use and
 * cached by their Audio value. Each effect plays on its own AudioSource object taken from an
 * ObjectSpawnPool and handed back after the clip ends. Music uses a single AudioSource on this
 * object. AwakeImpl must run before any playback, since it fetches the pool and the music source
 * and restores both mute flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MessageListener
{
    public const string SaveKey_FXMute = "FXMute";
    public const string SaveKey_BGMMute = "BGMMute";

    private const string AudioSourceObjectName = "AudioSource";
    private const string SoundDirectory = "Audios/";
    /// <summary>
    /// An effect starts only while fewer than this many pooled sources are out, unless the caller
    /// forces it.
    /// </summary>
    private const int SOUND_PLAY_LIMIT_COUNT = 10;

    private ObjectSpawnPool _spawnPool;
    private Dictionary<Audio, AudioClip> _audioDic = new Dictionary<Audio, AudioClip>();
    private bool _muteFX;
    private bool _muteBGM;

    private GameObject _currentAudioSource;
    private AudioSource _bgmSource;
    private Audio _currentBGM;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        // Adding a source here means the GetComponent call below always finds one to use for
        // music.
        gameObject.AddComponent<AudioSource>();

        _bgmSource = GetComponent<AudioSource>();
        _spawnPool = GetComponent<ObjectSpawnPool>();

        // The prefab is registered only if it loads, under the same name PlayFX later spawns.
        Object audioSource = Resources.Load<Object>(SoundDirectory + AudioSourceObjectName);
        if (null != audioSource)
        {
            _spawnPool.AddObject(AudioSourceObjectName, audioSource);
        }

        // A stored 1 means muted; any other value or a missing key leaves sound on.
        if (1 == PlayerPrefs.GetInt(SaveKey_FXMute, 0))
        {
            _muteFX = true;
        }

        if (1 == PlayerPrefs.GetInt(SaveKey_BGMMute, 0))
        {
            _muteBGM = true;
            // Any track PlayBGM starts later is paused again while _muteBGM is set.
            PauseBGM();
        }

        DontDestroyOnLoad(gameObject);
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.Audio_PlayFX);
        AddListener(MessageID.Audio_PlayBGM);
        AddListener(MessageID.Audio_MuteFX);
        AddListener(MessageID.Audio_MuteBGM);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.Audio_PlayFX:
                {
                    Audio fx = (Audio)data;

                    // These four effects bypass the concurrent-source limit in PlayFX.
                    bool force = false;
                    switch (fx)
                    {
                        case Audio.FX_BoostBoom:
                        case Audio.FX_Frozen:
                        case Audio.FX_Bonus_Create:
                        case Audio.FX_GameClear:
                            {
                                force = true;
                            }
                            break;
                    }

                    PlayFX(fx, false, force);
                }
                break;

            case MessageID.Audio_PlayBGM:
                PlayBGM((Audio)data);
                break;

            case MessageID.Audio_MuteFX:
                // Muting effects only blocks new ones; sources already playing are not stopped.
                _muteFX = (bool)data;
                PlayerPrefs.SetInt(SaveKey_FXMute, _muteFX ? 1 : 0);
                break;

            case MessageID.Audio_MuteBGM:
                _muteBGM = (bool)data;

                // Music is paused rather than stopped, so unmuting resumes the same track.
                if (_muteBGM)
                {
                    PauseBGM();
                }
                else
                {
                    UnPauseBGM();
                }

                PlayerPrefs.SetInt(SaveKey_BGMMute, _muteBGM ? 1 : 0);
                break;
        }
    }

    private void PreLoadAudio(Audio fx)
    {
        // Removing the old entry first makes a reload replace it instead of making Add throw on a
        // duplicate key.
        if (_audioDic.ContainsKey(fx))
        {
            _audioDic.Remove(fx);
        }

        // A missing resource is cached as null, which PlayFX and PlayBGM check after loading.
        _audioDic.Add(fx, Resources.Load<AudioClip>(SoundDirectory + fx));
    }

    private void PlayFX(Audio fx, bool loop, bool force = false)
    {
        if (_muteFX)
        {
            return;
        }

        // Example: with 10 sources already spawned, a normal effect is dropped, but FX_GameClear
        // sent through OnMessage still plays.
        if (SOUND_PLAY_LIMIT_COUNT > _spawnPool.SpawnCount || force)
        {
            AudioClip clip = null;
            // A cached null clip is retried by loading again.
            if (false == _audioDic.TryGetValue(fx, out clip) || null == clip)
            {
                PreLoadAudio(fx);
                if (false == _audioDic.TryGetValue(fx, out clip) || null == clip)
                {
                    Debug.LogError("PlayFX - Not Loaded:" + fx);
                    return;
                }
            }

            GameObject asObj = _spawnPool.Spawn(AudioSourceObjectName);
            AudioSource audioSource = asObj.GetComponent<AudioSource>();
            if (null != audioSource)
            {
                // A looping source stays out until StopFX, and only the latest one is tracked in
                // _currentAudioSource.
                if (loop)
                {
                    audioSource.clip = clip;
                    audioSource.loop = true;
                    audioSource.Play();
                    _currentAudioSource = asObj;
                }
                else
                {
                    audioSource.PlayOneShot(clip);
                    // The extra 0.2 seconds keeps the source out slightly past the clip; for
                    // example, a 1.5-second clip is returned after 1.7 seconds.
                    _spawnPool.Despawn(asObj, clip.length + 0.2f);
                }
            }
        }
    }

    public void StopFX()
    {
        if (null != _currentAudioSource)
        {
            _currentAudioSource.GetComponent<AudioSource>().Stop();
            _spawnPool.Despawn(_currentAudioSource);
            _currentAudioSource = null;
        }
    }

    private void PlayBGM(Audio bgm)
    {
        // Requesting the track already set does nothing, so it is not restarted.
        if (_currentBGM.Equals(bgm))
        {
            return;
        }

        _currentBGM = bgm;
        _bgmSource.Stop();

        // Audio.None leaves music stopped.
        if (Audio.None != bgm)
        {
            AudioClip clip = null;
            if (false == _audioDic.TryGetValue(bgm, out clip))
            {
                PreLoadAudio(bgm);
                _audioDic.TryGetValue(bgm, out clip);
                if (null == clip)
                {
                    Debug.LogError("PlayBGM - Not Loaded:" + bgm);
                    return;
                }
            }

            _bgmSource.clip = clip;
            _bgmSource.loop = true;
            _bgmSource.Play();

            // Volume is set to 0.4 every time a track starts.
            _bgmSource.volume = 0.4f;

            if (_muteBGM)
            {
                _bgmSource.Pause();
            }
        }
    }

    /// <summary>
    /// Plays whatever clip the music source holds, without checking the mute flag or _currentBGM.
    /// </summary>
    public void PlayBGM()
    {
        _bgmSource.Play();
    }

    public void UnPauseBGM()
    {
        _bgmSource.UnPause();
    }

    public void PauseBGM()
    {
        _bgmSource.Pause();
    }

    public void StopBGM()
    {
        // Clearing _currentBGM lets a later PlayBGM call start the same track again.
        _currentBGM = Audio.None;
        _bgmSource.Stop();
    }
}
