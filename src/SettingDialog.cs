/*
 * Settings panel: Start wires the buttons, reads the quiet flags that PauseDialog also writes,
 * hides the feedback and share buttons, and applies the sound and music state. Each toggle flips
 * its on-flag, stores the inverse as the quiet flag, and redraws the on/off images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class SettingDialog : Dialog
{
    [SerializeField] private Button btnClose;
    [SerializeField] private Button btnSound;
    [SerializeField] private Button btnMusic;
    [SerializeField] private Button btnFeedBack;
    [SerializeField] private Button btnRateUs;
    [SerializeField] private Button btnShare;
    [SerializeField] private Image soundOn;
    [SerializeField] private Image soundOff;
    [SerializeField] private Image musicOn;
    [SerializeField] private Image musicOff;

    private bool isSoundOn;
    private bool isMusicOn;

    // Use this for initialization
    void Start()
    {
        btnClose.onClick.AddListener(Close);
        btnSound.onClick.AddListener(ToggleSound);
        btnMusic.onClick.AddListener(ToggleMusic);
        btnFeedBack.onClick.AddListener(ClickFeedBack);
        btnRateUs.onClick.AddListener(ClickRateUs);
        btnShare.onClick.AddListener(ClickShare);

        // The prefs store "quiet", so the on-flags are their negation; a missing key reads as
        // false, meaning on.
        isSoundOn = !CPlayerPrefs.GetBool("is_quiet_sound", false);
        isMusicOn = !CPlayerPrefs.GetBool("is_quiet_music", false);
        btnFeedBack.gameObject.SetActive(false);
        btnShare.gameObject.SetActive(false);
        SetSoundByState();
        SetMusicByState();
    }

    private void ToggleSound()
    {
        isSoundOn = !isSoundOn;
        CPlayerPrefs.SetBool("is_quiet_sound", !isSoundOn);
        // Only sound is muted through SoundManager.isQuiet; music is handled by starting and
        // stopping tracks in SetMusicByState.
        SoundManager.isQuiet = !isSoundOn;
        SetSoundByState();
        SoundManager.ClickSound();
    }

    private void ToggleMusic()
    {
        isMusicOn = !isMusicOn;
        CPlayerPrefs.SetBool("is_quiet_music", !isMusicOn);
        SetMusicByState();
        SoundManager.ClickSound();
    }

    private void SetSoundByState()
    {
        soundOn.gameObject.SetActive(isSoundOn);
        soundOff.gameObject.SetActive(!isSoundOn);
    }

    /// <summary>
    /// Runs from Start as well, so opening the panel with music on calls PlayHomeMusic; turning
    /// music off stops both home and level music.
    /// </summary>
    private void SetMusicByState()
    {
        musicOn.gameObject.SetActive(isMusicOn);
        musicOff.gameObject.SetActive(!isMusicOn);
        if (isMusicOn)
        {
            SoundManager.PlayHomeMusic();
        }
        else
        {
            SoundManager.StopHomeMusic();
            SoundManager.StopLevelMusic();
        }
    }

    private void ClickFeedBack()
    {
        SoundManager.ClickSound();
        PlatformUtils.ContactUs();
    }

    private void ClickRateUs()
    {
        SoundManager.ClickSound();
        // Opens RateUsDialog without closing this panel.
        DialogUtil.ShowDialog("RateUsDialog");
    }

    private void ClickShare()
    {
        SoundManager.ClickSound();
        PlatformUtils.ShareApp();
    }

}
