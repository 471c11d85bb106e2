/*
 * Plays all game audio from one persistent instance that other scripts reach through the static
 * field. Short clips go through one shared one-shot source, scaled by a per-category volume (UI,
 * shoot, effect) and skipped when the player's Sound setting is off. Background music alternates
 * between two sources. On each scene load the active source's track is crossfaded to the scene's
 * theme, left alone, or faded to silence. Coroutine handles and activeBgSourceIndex are the shared
 * state: each fade starter stops any running fade of its kind, and only the end of a crossfade
 * changes which source is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static AudioManager instance;

    public AudioFiles audioFiles;

    /// <summary>
    /// Each volume in 0..1 is passed as the volume scale of PlayOneShot, or assigned as a source
    /// volume.
    /// </summary>
    [Range(0, 1)] public float effectVolume;

    [Range(0, 1)] public float shootVolume;
    [Range(0, 1)] public float UIVolume;
    [Range(0, 1)] public float BGVolume;

    /// <summary>
    /// One source for every one-shot method, so clips started close together overlap rather than
    /// cut each other off.
    /// </summary>
    public AudioSource oneShotSource;
    /// <summary>
    /// Read with both activeBgSourceIndex and 1 - activeBgSourceIndex, so it needs at least two
    /// sources, and only indices 0 and 1 are used.
    /// </summary>
    public AudioSource[] bgSource;

    /// <summary>
    /// Starts at 0, matching the source that the first scene load plays directly.
    /// </summary>
    int activeBgSourceIndex;

    /// <summary>
    /// Length in seconds of every music fade, crossfade and mute started here.
    /// </summary>
    public float changeBgCrossfadeDur;
    /// <summary>
    /// False until the first sceneLoaded callback, which starts music without a fade.
    /// </summary>
    bool startGame;
    /// <summary>
    /// Each handle is stopped before a new coroutine of the same kind starts. This keeps two loops
    /// from writing the same source's volume at once.
    /// </summary>
    Coroutine crossfade, turnMusic;
    Coroutine muteAndPlay;
    /// <summary>
    /// Holds only the most recently created looping effect source.
    /// </summary>
    AudioSource drumSource;

    private void Awake()
    {
        SingletoneInit();
    }

    private void Start()
    {

        // Music setting picks full background volume or silence for every source. The sources keep
        // playing either way, so switching on later is a volume change.
        if (PlayerGlobalSettings.Instance.Music)
        {
            foreach (var source in bgSource)
            {
                source.volume = BGVolume;
            }
        }
        else
        {
            foreach (var source in bgSource)
            {
                source.volume = 0;
            }
        }

    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable so a disabled or destroyed manager is not called on
        // later scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void SingletoneInit()
    {
        if (instance == null) instance = this;
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public void SlidePlane()
    {
        PlayOneShot(UIVolume, audioFiles.slidePlane);
    }

    public void Select()
    {
        PlayOneShot(UIVolume, audioFiles.selectSound);
    }

    public void Scrolling()
    {
        PlayOneShot(UIVolume, audioFiles.scrolling);
    }

    public void TurnSoundOn()
    {
        PlayOneShotTurnSound(UIVolume, audioFiles.turnSoundOn);
    }

    /// <summary>
    /// Unlike PlayOneShot, plays regardless of the Sound setting.
    /// </summary>
    void PlayOneShotTurnSound(float volume, AudioClip clip)
    {
        if (clip != null)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    public void BackButton()
    {
        PlayOneShot(UIVolume, audioFiles.backButton);
    }

    public void Click()
    {
        PlayOneShot(UIVolume, audioFiles.click);
    }

    public void NoCoins()
    {
        PlayOneShot(UIVolume, audioFiles.notEnoughtCoins);
    }

    public void NoSouls()
    {
        PlayOneShot(UIVolume, audioFiles.notEnoughSouls);
    }

    public void MenuAndSettingsButtonAudio()
    {
        PlayOneShot(UIVolume, audioFiles.buttonMenuAndSettingsClick);
    }

    public void RandomPunch()
    {
        // Integer Random.Range excludes the maximum, so with 3 clips the index is 0, 1 or 2.
        if (audioFiles.punches != null && audioFiles.punches.Length > 0)
        {
            PlayOneShotShootMixer(audioFiles.punches[Random.Range(0, audioFiles.punches.Length)]);
        }
    }

    public void PlayOneShotShootMixer(AudioClip clip)
    {
        PlayOneShot(shootVolume, clip);
    }

    public void PlayOneShotEffectsMixer(AudioClip clip)
    {
        PlayOneShot(effectVolume, clip);
    }

    public void StopDrums()
    {
        // Earlier sources made by PlayEffectWithNewSourceMixer are no longer referenced and are
        // not stopped here.
        if (drumSource != null)
        {
            if (drumSource.isPlaying)
            {
                drumSource.loop = false;
                drumSource.Stop();
            }
        }
    }

    public void PlayEffectWithNewSourceMixer(AudioClip clip)
    {

        // Each call makes a new GameObject with its own looping AudioSource and replaces
        // drumSource.
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            GameObject audio = new GameObject("Drums Effect Sound");
            drumSource = audio.AddComponent<AudioSource>();
            drumSource.clip = clip;
            drumSource.volume = effectVolume;
            drumSource.loop = true;
            drumSource.Play();
        }

    }

    public void PlayOneShotUiMixer(AudioClip clip)
    {
        PlayOneShotUI(UIVolume, clip);
    }

    public void PlayOneShotUI(float volume, AudioClip clip)
    {
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    public void PlayOneShot(float volume, AudioClip clip)
    {
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    public void PlayOneShotTrapEffectsMixer(AudioClip clip)
    {
        PlayTrapOneShot(effectVolume, clip);
    }

    public void PlayTrapOneShot(float volume, AudioClip clip)
    {
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    internal bool isThornsPlaying;


    internal bool IsOneShotPlaying()
    {
        return oneShotSource.isPlaying;
    }

    public void CrossfadeBgAudio(AudioClip clip)
    {
        // Stopping first leaves volumes wherever the old fade reached. The new fade reads the
        // active source's volume from that point.
        if (crossfade != null) StopCoroutine(crossfade);
        crossfade = StartCoroutine(AnimateMusicCrossfade(changeBgCrossfadeDur, clip));
    }

    public void MuteBgAndPlaySound(AudioClip clip)
    {
        if (muteAndPlay != null) StopCoroutine(muteAndPlay);
        muteAndPlay = StartCoroutine(_MuteBgAndPlaySound(changeBgCrossfadeDur, clip));
    }

    /// <summary>
    /// Fades the active source from its current volume to 0. Then, if a clip is given and Sound is
    /// on, it reuses that same source to play the clip once at BGVolume. With a null clip the
    /// source stays silent but keeps playing.
    /// </summary>
    IEnumerator _MuteBgAndPlaySound(float duration, AudioClip sound)
    {
        float percent = 0;
        float startValue = bgSource[activeBgSourceIndex].volume;

        while (percent < 1)
        {
            // Each frame adds deltaTime / duration. For example, with duration 2 and 0.02 s
            // frames, percent rises by 0.01 and the loop runs about 100 frames. Mathf.Lerp clamps
            // percent, so overshooting 1 on the last frame is harmless.
            percent += Time.deltaTime * 1 / duration;
            bgSource[activeBgSourceIndex].volume = Mathf.Lerp(startValue, 0, percent);
            yield return null;
        }

        if (sound != null && PlayerGlobalSettings.Instance.Sound)
        {
            bgSource[activeBgSourceIndex].Stop();
            bgSource[activeBgSourceIndex].volume = BGVolume;
            bgSource[activeBgSourceIndex].clip = sound;
            bgSource[activeBgSourceIndex].loop = false;
            bgSource[activeBgSourceIndex].Play();
        }

        muteAndPlay = null;
    }

    IEnumerator AnimateMusicCrossfade(float duration, AudioClip newAudio)
    {
        float percent = 0;
        // The idle source is loaded and started silently before the fade. This happens even when
        // newAudio is null.
        bgSource[1 - activeBgSourceIndex].clip = newAudio;
        bgSource[1 - activeBgSourceIndex].loop = true;
        bgSource[1 - activeBgSourceIndex].volume = 0;
        bgSource[1 - activeBgSourceIndex].Play();
        float startVolume = bgSource[activeBgSourceIndex].volume;

        // When the Music setting is off mid-fade, both sources are forced to 0 instead of
        // interpolated.
        if (newAudio != null)
        {
            while (percent < 1)
            {
                percent += Time.deltaTime * 1 / duration;
                if (PlayerGlobalSettings.Instance.Music)
                {
                    bgSource[activeBgSourceIndex].volume = Mathf.Lerp(startVolume, 0, percent);
                    bgSource[1 - activeBgSourceIndex].volume = Mathf.Lerp(0, BGVolume, percent);
                }
                else
                {
                    bgSource[activeBgSourceIndex].volume = 0;
                    bgSource[1 - activeBgSourceIndex].volume = 0;
                }
                yield return null;
            }
        }
        else
        {
            // With no new clip, only the old track fades out. It starts from BGVolume rather than
            // its current volume.
            while (percent < 1)
            {
                percent += Time.deltaTime * 1 / duration;
                if (PlayerGlobalSettings.Instance.Music)
                {
                    bgSource[activeBgSourceIndex].volume = Mathf.Lerp(BGVolume, 0, percent);
                }
                else
                {
                    bgSource[activeBgSourceIndex].volume = 0;
                }
                yield return null;
            }
        }

        // Swapping only after the loop means an interrupted crossfade never changes the active
        // index.
        bgSource[activeBgSourceIndex].Stop();
        activeBgSourceIndex = 1 - activeBgSourceIndex;

        crossfade = null;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Reads the theme from the singleton's audio files, looked up by the new scene's name.
        AudioClip bgTheme = instance.audioFiles.GetBgTheme(scene.name);
        bool switchOnMusic = PlayerGlobalSettings.Instance.Music;

        // The first load plays the theme on source 0 immediately, at a volume set by the Music
        // setting.
        if (startGame == false)
        {
            bgSource[0].clip = bgTheme;

            if (switchOnMusic)
            {
                bgSource[0].volume = BGVolume;
            }
            else
            {
                bgSource[0].volume = 0;
            }

            bgSource[0].loop = true;
            bgSource[0].Play();
            startGame = true;
        }
        else
        {
            // The "Load" scene always gets the loading track, whatever its own theme lookup
            // returned.
            if (SceneManager.GetActiveScene().name == "Load")
            {
                CrossfadeBgAudio(audioFiles.loadSceneBG);
            }
            else
            {
                // For "MultiReset" the current music is left untouched.
                if (SceneManager.GetActiveScene().name == "MultiReset") return;
                // A theme that matches the playing clip does nothing, so the same track continues
                // across scenes without restarting.
                if (bgTheme != null && bgTheme != bgSource[activeBgSourceIndex].clip)
                {
                    if (crossfade != null)
                    {
                        StopCoroutine(crossfade);
                    }
                    crossfade = StartCoroutine(AnimateMusicCrossfade(changeBgCrossfadeDur, bgTheme));
                }
                else if (bgTheme == null)
                {
                    // Scenes with no theme fade the current track to silence.
                    MuteBgAndPlaySound(null);
                }
            }
        }
    }

    public void TurnOffMusic()
    {
        if (turnMusic != null) StopCoroutine(turnMusic);
        turnMusic = StartCoroutine(TurnMusic(false, changeBgCrossfadeDur));
    }

    public void TurnOnMusic()
    {
        if (turnMusic != null) StopCoroutine(turnMusic);
        turnMusic = StartCoroutine(TurnMusic(true, changeBgCrossfadeDur));
    }

    /// <summary>
    /// Uses unscaledDeltaTime, so the fade proceeds even while Time.timeScale is 0.
    /// </summary>
    IEnumerator TurnMusic(bool on, float duration)
    {
        float percent = 0;

        while (percent < 1)
        {
            percent += Time.unscaledDeltaTime * 1 / duration;
            if (on == false)
            {
                // Both directions interpolate between 0 and BGVolume, not from the current volume,
                // so the change starts from the endpoint.
                bgSource[activeBgSourceIndex].volume = Mathf.Lerp(BGVolume, 0, percent);
            }
            else if (on == true)
            {
                bgSource[activeBgSourceIndex].volume = Mathf.Lerp(0, BGVolume, percent);
            }

            yield return null;
        }

        turnMusic = null;
    }
}
