/*
 * Plays background music from Resources/Audio/Music, choosing clips by the sector number each
 * MusicClip carries. Start picks the first clip in the menu or the clip for the starting sector in
 * game. Later changes go through FadeClip, which runs FadeToZero to fade out and stop the source,
 * then LoadAudioAsync, which hands the loaded clip to PlayClip. PlayClip starts RepetitionStopper,
 * and PingMusic may swap tracks only after it finishes. A saved "music" value of 1 means music is
 * off.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour
{
    [System.Serializable]
    public class MusicClip
    {
        public string clipName;
        /// <summary>
        /// Sector number this clip belongs to, matched by Start and FadeClip; it is not an index
        /// into clips.
        /// </summary>
        public int sector = -1;
        [HideInInspector]
        public bool _hasLoaded;
        [Range(0.0f, 1.0f)]
        public float volume = 0.5f;
        /// <summary>
        /// Number of full plays before PingMusic may swap the clip, timed by RepetitionStopper.
        /// </summary>
        public int maxRepetitions = 2;
    }

    public bool menuScene;
    public float fadeTime = 1.0f;
    public MusicClip[] clips;

    private MusicClip _currentMusic;
    private AudioClip _currentClip;
    private AudioSource _source;
    private bool _muted;
    private int _currentNum;
    private bool _canSwapToNext;
    /// <summary>
    /// Set when Start returned early because music was off, so ForceRestartMusic knows no clip was
    /// ever loaded.
    /// </summary>
    private bool _mutedFromStart;
    private int sectorReached;
    private IEnumerator _repetitionStopper;

    void Awake()
    {
        _source = GetComponent<AudioSource>();
    }

    void Start()
    {
        int music = PlayerPrefs.GetInt("music");
        sectorReached = GameManager.SectorReached;

        //first, let me see if the music is turned off in saved settings
        if (music == 1)
        {
            _mutedFromStart = true;
            return;
        }

        //Sort out what music the scene needs
        if (menuScene)
        {
            _currentClip = Resources.Load("Audio/Music/" + clips[0].clipName, typeof (AudioClip)) as AudioClip;
            PlayClip(_currentClip);
            return;
        }

        for (int i = 0; i < clips.Length; i++)
        {
            // A clip is chosen when its sector equals SectorSkipActive plus one; for example, a
            // value of 2 selects the entry with sector 3. If none matches, nothing plays.
            if (clips[i].sector == GameManager.SectorSkipActive + 1)
            {
                _currentClip = Resources.Load("Audio/Music/" + clips[i].clipName, typeof(AudioClip)) as AudioClip;
                PlayClip(_currentClip);
                _currentNum = i;
                return;
            }
        }
    }

    private IEnumerator LoadAudioAsync(string clipName)
    {
        ResourceRequest request = Resources.LoadAsync("Audio/Music/" + clipName);
        yield return request;

        _currentClip = request.asset as AudioClip;
        PlayClip(_currentClip);
    }

    public void FadeOutLevelLoad()
    {
        StartCoroutine(FadeToZero());
    }

    /// <summary>
    /// Returns at once in the menu, before any sector is reached, or until RepetitionStopper has
    /// set _canSwapToNext. It then picks by current index but passes FadeClip a sector number: from
    /// sector 2 on, index 0 goes to sector 2, index 1 to sector 3 and any other index to sector 1.
    /// </summary>
    public void PingMusic()
    {
        //only if in-game (not in menu scene)
        if (GameManager.SectorReached == 0 || menuScene || !_canSwapToNext)
        {
            return;
        }

        int music = PlayerPrefs.GetInt("music");

        //first, let me see if the music is turned off in saved settings
        if (music == 1)
        {
            return;
        }

        //see if sector is reached greater than... pretty sure it always will be but just in case, get it out of the way.
        if (GameManager.SectorReached < 2)
        {
            if (_currentNum == 0)
            {
                FadeClip(2);
            }
            else
            {
                FadeClip(1);
            }
        }
        else
        {
            if (_currentNum == 0)
            {
                FadeClip(2);
            }
            else if (_currentNum == 1)
            {
                FadeClip(3);
            }
            else
            {
                FadeClip(1);
            }
        }
    }

    public void SectorCheck(int nextSector)
    {
        // Only a jump beyond the next sector counts: with sectorReached 3, nextSector 4 returns
        // here and 5 goes on.
        if (nextSector <= sectorReached + 1)
        {
            return;
        }

        int music = PlayerPrefs.GetInt("music");

        //first, let me see if the music is turned off in saved settings
        if (music == 1)
        {
            return;
        }

        sectorReached = GameManager.SectorReached;
        if (_currentMusic == null)
        {
            foreach (MusicClip mc in clips)
            {
                if (_currentClip == _source.clip && nextSector != mc.sector)
                {
                    FadeClip(nextSector);
                    return;
                }
            }
        }
        else
        {
            if (_currentMusic.sector != nextSector)
            {
                FadeClip(nextSector);
            }
        }
    }

    public void FadeClip(int nextSector)
    {
        if (_muted)
        {
            return;
        }

        // Only the first entry with that sector is used; with no match nothing fades and the
        // current clip keeps playing.
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].sector == nextSector)
            {
                StartCoroutine(FadeToZero(clips[i].clipName));
                break;
            }
        }
    }

    public void ForceStopMusic()
    {
        _source.Stop();
        _muted = true;
        StopAllCoroutines();
    }

    public void ForceRestartMusic()
    {
        ForceStopMusic();

        int music = PlayerPrefs.GetInt("music");

        //first, let me see if the music is turned off in saved settings
        if (music == 1)
        {
            return;
        }

        // When Start skipped loading, the clip is loaded here as in Start; otherwise the existing
        // clip is simply replayed.
        if (_mutedFromStart)
        {
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].sector == GameManager.SectorSkipActive + 1)
                {
                    _currentClip = Resources.Load("Audio/Music/" + clips[i].clipName, typeof(AudioClip)) as AudioClip;
                    _muted = false;
                    PlayClip(_currentClip);
                    _currentNum = i;
                    _mutedFromStart = false;

                    return;
                }

            }
        }
        _source.Play();
        _muted = false;

    }

    private IEnumerator FadeToZero(string newClipName = "")
    {
        float elapsed = 0.0f;
        float fromVolume = _source.volume;

        // Volume moves linearly from its start value to zero over fadeTime seconds of scaled time;
        // with fadeTime 1 and a start of 0.5, it is 0.25 after half a second.
        while (elapsed <= fadeTime)
        {
            yield return null;
            elapsed += Time.deltaTime;

            _source.volume = Mathf.Lerp(fromVolume, 0.0f, elapsed / fadeTime);
        }
        _source.volume = 0.0f;

        //stop playing old resource
        _currentClip = null;
        _source.Stop();
        _source.clip = null;

        // FadeOutLevelLoad passes no name, so it only fades out and stops.
        if (newClipName != string.Empty)
        {
            StartCoroutine(LoadAudioAsync(newClipName));
        }

    }

    public void PlayClip(AudioClip clip)
    {
        if (_muted)
        {
            return;
        }

        if (_repetitionStopper != null)
        {
            StopCoroutine(_repetitionStopper);
            _repetitionStopper = null;
        }
        _canSwapToNext = false;
        _currentMusic = null;

        // The match is by asset name; without an entry whose clipName equals it, nothing plays.
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].clipName == clip.name)
            {
                _currentMusic = clips[i];
                _currentNum = i;
            }
        }

        if (_currentMusic == null)
        {
            return;
        }

        _source.clip = _currentClip;
        _source.volume = _currentMusic.volume;
        _source.Play();

        if (!menuScene)
        {
            _repetitionStopper = RepetitionStopper();
            StartCoroutine(_repetitionStopper);
        }
    }

    private IEnumerator RepetitionStopper()
    {
        // Waits the clip length times maxRepetitions, for example 90 s × 2 = 180 s, before
        // _canSwapToNext lets PingMusic change track.
        yield return StartCoroutine(ExtensionsClass.CoroutineUtil.WaitForRealSeconds(_currentClip.length * _currentMusic.maxRepetitions));
        _canSwapToNext = true;
    }
}
