/*
 * Runs the home screen. Start plays home music unless the is_quiet_music preference is set, wires
 * the coin button to the shop, grants a reward of 300 and records its time when UserStrategy
 * allows, sets hearts to infinite, starts the interstitial ad SDK after asking for consent, and
 * adds a RedirectManager object. Back opens the quit dialog, and Play loads the current chapter
 * and level.
 */
using UnityEngine;

public partial class HomeController : BaseController
{
    [SerializeField] private UnityEngine.UI.Button coinGroupButton;

    public HomeController()
    {
    }

    private void Start()
    {
        if (!CPlayerPrefs.GetBool("is_quiet_music", false))
        {
            SoundManager.PlayHomeMusic();
        }
        this.coinGroupButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnCoinClicked));
        if (UserStrategy.ShouldGiveDailyReward())
        {
            RewardDialog.ShowReward(300);
            UserStrategy.RecordVIPRewardCoinssGotTime();
        }
        WalletManager.Instance.SetHeartsInfinite();
        AdinCube.SetAndroidAppKey("YOUR_ADINCUBE_APP_KEY");
        AdinCube.UserConsent.Ask();
        AdinCube.Interstitial.Init();
        new GameObject("RedirectManager").AddComponent<RedirectManager>();
    }

    protected override bool HandleBackEvent()
    {
        DialogUtil.ShowDialog("QuitDialog");
        return true;
    }

    public void OnSettingsClicked()
    {
        SoundManager.ClickSound();
        DialogUtil.ShowDialog("SettingDialog");
    }

    public void OnPlayButtonClicked()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
    }

    private void OnCoinClicked()
    {
        DialogUtil.ShowDialog("ShopDialog");
    }
}
