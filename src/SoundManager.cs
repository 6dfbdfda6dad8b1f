/*
 * Plays background music and one-shot effects through static calls on the single SoundManager
 * instance. Each static entry point first checks Instance, so a call made before the manager has
 * awakened, or in a scene without one, does nothing. Home and level music exclude each other, and
 * effects are skipped while isQuiet is set.
 */
using UnityEngine;

public partial class SoundManager : MonoSingleton<SoundManager> {
    /// <summary>
    /// Static and public, so other code can change it at runtime. It is false until Start reads the
    /// stored setting, and only effects check it, not music.
    /// </summary>
    public static bool isQuiet;

    /// <summary>
    /// The two music tracks have their own sources, so one can stop while the other starts; effects
    /// use a third source.
    /// </summary>
    [SerializeField] private AudioSource homeBGM;
    [SerializeField] private AudioSource levelBGM;
    [SerializeField] private AudioSource soundEffect;

    [SerializeField] private AudioClip clickClip;
    [SerializeField] private AudioClip hintClip;
    [SerializeField] private AudioClip keyClip;
    [SerializeField] private AudioClip rightClip;
    [SerializeField] private AudioClip wrongClip;
    [SerializeField] private AudioClip failClip;
    [SerializeField] private AudioClip winClip;
    [SerializeField] private AudioClip countDownClip;
    [SerializeField] private AudioClip spinClip;
    [SerializeField] private AudioClip spinFinishClip;

    public SoundManager() { }

    private void Start() {
        // Reads the saved choice under the key is_quiet_sound, defaulting to sound on; nothing
        // here writes it back.
        isQuiet = CPlayerPrefs.GetBool("is_quiet_sound", false);
    }

    /// <summary>
    /// Stops the level music first, then starts the home music only if it is not already playing,
    /// so repeated calls never restart the track.
    /// </summary>
    public static void PlayHomeMusic() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            if(MonoSingleton<SoundManager>.Instance.levelBGM.isPlaying) {
                MonoSingleton<SoundManager>.Instance.levelBGM.Stop();
            }
            if(!MonoSingleton<SoundManager>.Instance.homeBGM.isPlaying) {
                MonoSingleton<SoundManager>.Instance.homeBGM.Play();
            }
        }
    }

    /// <summary>
    /// Stops only the home track; the level music is left as it is.
    /// </summary>
    public static void StopHomeMusic() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            if(MonoSingleton<SoundManager>.Instance.homeBGM.isPlaying) {
                MonoSingleton<SoundManager>.Instance.homeBGM.Stop();
            }
        }
    }

    /// <summary>
    /// Mirrors PlayHomeMusic: the home music stops, and the level music starts unless it is already
    /// playing.
    /// </summary>
    public static void PlayLevelMusic() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            if(MonoSingleton<SoundManager>.Instance.homeBGM.isPlaying) {
                MonoSingleton<SoundManager>.Instance.homeBGM.Stop();
            }
            if(!MonoSingleton<SoundManager>.Instance.levelBGM.isPlaying) {
                MonoSingleton<SoundManager>.Instance.levelBGM.Play();
            }
        }
    }

    /// <summary>
    /// Stops only the level track.
    /// </summary>
    public static void StopLevelMusic() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            if(MonoSingleton<SoundManager>.Instance.levelBGM.isPlaying) {
                MonoSingleton<SoundManager>.Instance.levelBGM.Stop();
            }
        }
    }

    /// <summary>
    /// Each effect wrapper from here on passes its own clip field to PlaySound through the
    /// instance.
    /// </summary>
    public static void ClickSound() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.clickClip);
        }
    }
    
    public static void HintSound() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.hintClip);
        }
    }

    public static void KeySound() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.keyClip);
        }
    }

    public static void RightSound() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.rightClip);
        }
    }

    public static void WrongSound() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.wrongClip);
        }
    }

    public static void FailSound() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.failClip);
        }
    }

    public static void WinSound() {
        if(MonoSingleton<SoundManager>.Instance != null) {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.winClip);
        }
    }

    public static void CountDownSound()
    {
        if (MonoSingleton<SoundManager>.Instance != null)
        {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.countDownClip);
        }
    }
    public static void SpinSound()
    {
        if (MonoSingleton<SoundManager>.Instance != null)
        {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.spinClip);
        }
    }
    public static void SpinFinishSound()
    {
        if (MonoSingleton<SoundManager>.Instance != null)
        {
            MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.spinFinishClip);
        }
    }


    /// <summary>
    /// PlayOneShot on the shared soundEffect source lets several effects overlap without cutting
    /// each other off.
    /// </summary>
    private void PlaySound(AudioClip clip) {
        if(isQuiet) {
            return;
        }
        soundEffect.PlayOneShot(clip);
    }
}
