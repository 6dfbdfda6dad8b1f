/*
 * Pause menu that toggles sound and music, stored as "is_quiet_sound" and "is_quiet_music" flags
 * in CPlayerPrefs, and offers continue, home and level-list exits. Start wires the buttons and
 * sets their icons from the stored flags; OnDestroy removes the same listeners. Closing resumes
 * the game through GameEvents.GameResumeEvent unless an exit button cleared resumeTimer first.
 * Exits either navigate directly or, when a heart would be spent, hand over to QuitGameDialog.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class PauseDialog : Dialog<PauseDialogContext>
{
    [SerializeField] private Button btnSound;
    [SerializeField] private Button btnMusic;
    [SerializeField] private Button btnContinue;
    [SerializeField] private Button btnHome;
    [SerializeField] private Button btnLevelList;
    [SerializeField] private Sprite btnSoundSprite;
    [SerializeField] private Sprite btnSoundCloseSprite;
    [SerializeField] private Sprite btnMusicSprite;
    [SerializeField] private Sprite btnMusicCloseSprite;

    /// <summary>
    /// True unless an exit button was pressed; Close reads it to decide whether the game resumes.
    /// </summary>
    private bool resumeTimer;
    /// <summary>
    /// Music mute state kept locally; ChangeMusic toggles from this field rather than rereading the
    /// stored flag.
    /// </summary>
    private bool isQuietBGM;

    public PauseDialog()
    {
        resumeTimer = true;
    }

    void Start()
    {
        btnSound.onClick.AddListener(ChangeSound);
        btnMusic.onClick.AddListener(ChangeMusic);
        btnContinue.onClick.AddListener(ClickContinue);
        btnHome.onClick.AddListener(GoHomeScene);
        btnLevelList.onClick.AddListener(GoLevelListScene);
        SetSoundAndMusicFirstTime();
    }

    /// <summary>
    /// Both branches leave the stored flag, SoundManager.isQuiet and the button icon in agreement:
    /// a missing or false flag is written back as false and shows the on sprite, a true flag shows
    /// the closed sprite.
    /// </summary>
    private void SetSoundAndMusicFirstTime()
    {
        //第一次启动游戏设置音效开启
        if (!CPlayerPrefs.GetBool("is_quiet_sound", false))
        {
            SoundManager.isQuiet = false;
            CPlayerPrefs.SetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
        }
        else
        {
            SoundManager.isQuiet = CPlayerPrefs.GetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
        }

        //第一次启动游戏设置音乐开启
        if (!CPlayerPrefs.GetBool("is_quiet_music", false))
        {
            isQuietBGM = false;
            CPlayerPrefs.SetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
        }
        else
        {
            isQuietBGM = CPlayerPrefs.GetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
        }
    }

    private void ChangeSound()
    {
        if (CPlayerPrefs.GetBool("is_quiet_sound", false))
        {
            SoundManager.isQuiet = false;
            CPlayerPrefs.SetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
            return;
        }

        // The click sound plays before muting; the unmute branch above returns without playing it.
        SoundManager.ClickSound();
        SoundManager.isQuiet = true;
        CPlayerPrefs.SetBool("is_quiet_sound", true);
        CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
    }

    private void ChangeMusic()
    {
        SoundManager.ClickSound();
        if (isQuietBGM == true)
        {
            SoundManager.PlayLevelMusic();
            isQuietBGM = false;
            CPlayerPrefs.SetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
            return;
        }

        // Muting stops both home and level music; unmuting above restarts only the level music.
        SoundManager.StopHomeMusic();
        SoundManager.StopLevelMusic();
        isQuietBGM = true;
        CPlayerPrefs.SetBool("is_quiet_music", true);
        CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
    }

    private void ClickContinue()
    {
        Close();
        SoundManager.ClickSound();
    }

    public void OnCcClicked()
    {
        // Opens the current level author's CCUrl; nothing happens when the level has no author.
        var curLevel = LevelManager.Instance.GetCurrentLevelInfo();
        if (curLevel.Author != null)
        {
            Application.OpenURL(curLevel.Author.CCUrl);
        }
    }

    public void OnUrlClicked()
    {
        var curLevel = LevelManager.Instance.GetCurrentLevelInfo();
        if (curLevel.Author != null)
        {
            Application.OpenURL(curLevel.Author.Url);
        }
    }

    public override void Close()
    {
        // The resume event is raised from the callback given to base.Close, and only while
        // resumeTimer is still true.
        base.Close(() =>
        {
            if (resumeTimer)
            {
                GameEvents.GameResumeEvent.Invoke();
            }
        });
    }

    private void GoHomeScene()
    {
        SoundManager.ClickSound();
        // Cleared before Close so that closing does not raise the resume event while leaving the
        // level.
        resumeTimer = false;
        Close();
        // 无限行为时直接退出
        if (WalletManager.Instance.IsHeartsInfinite() || !dialogContext.ConsumesHeartIfQuit)
        {
            SceneNavigator.GoHome();
            return;
        }
        // Otherwise a heart is at stake, so QuitGameDialog asks first and does the navigation home
        // itself.
        DialogUtil.ShowDialogWithContext<QuitGameDialogContext>(
                "QuitGameDialog", new QuitGameDialogContext
                {
                    TargetAction = QuitGameTargetType.GoHome
                });
    }

    private void GoLevelListScene()
    {
        SoundManager.ClickSound();
        resumeTimer = false;
        Close();
        // 无限行为时直接退出
        if (WalletManager.Instance.IsHeartsInfinite() || !dialogContext.ConsumesHeartIfQuit)
        {
            SceneNavigator.GotoLevelList();
            return;
        }
        // Same flow as GoHomeScene, with the level list as the target.
        DialogUtil.ShowDialogWithContext<QuitGameDialogContext>(
                "QuitGameDialog", new QuitGameDialogContext
                {
                    TargetAction = QuitGameTargetType.GoToList
                });
    }

    private void OnDestroy()
    {
        btnSound.onClick.RemoveListener(ChangeSound);
        btnMusic.onClick.RemoveListener(ChangeMusic);
        btnContinue.onClick.RemoveListener(ClickContinue);
        btnHome.onClick.RemoveListener(GoHomeScene);
        btnLevelList.onClick.RemoveListener(GoLevelListScene);
    }
}
