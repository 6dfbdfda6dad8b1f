/*
 * Keeps the player's coins and hearts, persists them, and regenerates one heart every 10 minutes.
 * Regeneration is driven by StartCountDownTime, the timestamp from which the next heart is
 * counted. Setting it to a positive value starts the shared countdown, and setting it to 0 stops
 * it. Each countdown tick calls AutoFillHearts, which turns elapsed time into hearts. Every change
 * is written back to PlayerPrefs, and coin and heart changes raise GameEvents so the UI can
 * update.
 */
using UnityEngine;

public class WalletManager
{
    private static WalletManager instance;

    public const int MoreTimeCoins = 200;

    public const int InitialCoins = 200;

    public const int HintCost = 300;

    public const int EnergyCost = 200;

    public const int MaxHeartCount = 5;

    private int hearts;

    public int Coins {
        get;
        private set;
    }

    /// <summary>
    /// The energy event fires only when the count actually changes.
    /// </summary>
    public int Hearts {
        get { return hearts; }
        private set {
            if (value != hearts) {
                hearts = value;
                GameEvents.EnergyChangeEvent.Invoke(hearts);
            }
        }
    }

    public bool HeartsInfinite {
        get;
        set;
    }

    //自动恢复心的倒计时起始点
    private int startCountDownTime;

    /// <summary>
    /// A positive value starts a countdown to the next heart. Example: start at T with now at T+250
    /// gives 600 + T − (T+250) = 350 seconds. Zero or less stops it.
    /// </summary>
    public int StartCountDownTime {
        get { return startCountDownTime; }
        private set {
            if (value == startCountDownTime) {
                return;
            }
            startCountDownTime = value;
            if (startCountDownTime > 0) {
                //调整到计数要到的时间
                int curTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
                int countDownFromNow = StartCountDownTime + HeartAutoFillSeconds - curTime;
                CountDownCenter.DefaultCenter.StartCountDown(countDownFromNow, "wmengy", OnEnergyCountDownUpdate);
            } else {
                CountDownCenter.DefaultCenter.StopCountDown("wmengy");
            }
        }
    }

    private const int HeartAutoFillSeconds = 10 * 60;


    /// <summary>
    /// Missing saved values default to 200 coins and 5 hearts. If hearts are below full,
    /// AutoFillHearts credits the time passed since the saved start.
    /// </summary>
    private WalletManager()
    {
        Coins = UnityEngine.PlayerPrefs.GetInt("wm_coins", WalletManager.InitialCoins);
        Hearts = UnityEngine.PlayerPrefs.GetInt("wm_hearts", WalletManager.MaxHeartCount);
        HeartsInfinite = CPlayerPrefs.GetBool("wm_hearts_infinite", false);
        StartCountDownTime = PlayerPrefs.GetInt("wm_cdt");
        if (Hearts < MaxHeartCount)
        {
            AutoFillHearts();
        }
    }

    public static WalletManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WalletManager();
            }
            return instance;
        }
    }

    private void OnEnergyCountDownUpdate(int seconds)
    {
        GameEvents.EnergyCountDownChangeEvent.Invoke(seconds);
        AutoFillHearts();
    }

    public void AddHearts(int count)
    {
        Hearts += count;
        if (Hearts >= MaxHeartCount)
        {
            Hearts = MaxHeartCount;
            StartCountDownTime = 0;
        }
        Save();
    }

    public void RefillHearts()
    {
        Hearts = MaxHeartCount;
        StartCountDownTime = 0;
        Save();
    }

    /// <summary>
    /// With infinite hearts nothing is spent. When hearts were full, the regen clock starts now,
    /// before the decrement, so the first lost heart returns 10 minutes later.
    /// </summary>
    public int ConsumeHeart()
    {
        if (WalletManager.Instance.IsHeartsInfinite())
        {
            return Hearts;
        }

        if (IsHeartsFull())
        {
            StartCountDownTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
        }
        Hearts--;

        Save();
        return Hearts;
    }

    public bool IsHeartsFull()
    {
        return Hearts >= MaxHeartCount;
    }

    /// <summary>
    /// 心受时间影响，自动恢复
    /// </summary>
    public void AutoFillHearts()
    {
        // An exact full count returns at once, so no countdown restarts.
        if (Hearts == MaxHeartCount)
        {
            return;
        }

        int curTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
        //时间逆向，玩家将会很难心满
        int timeGap = curTime - StartCountDownTime;
        // Under 600 seconds since the start, no heart is due yet.
        if (timeGap < HeartAutoFillSeconds)
        {
            //do not fill hearts
            return;
        }
        // Example: hearts 2, start T, now T+1500 gives 1500 / 600 = 2 hearts, so hearts become 4
        // and the start moves to T+1200, leaving a 300-second countdown.
        int addHeartCount = timeGap / HeartAutoFillSeconds;
        Hearts += addHeartCount;
        // The start only advances by whole 600-second steps, so the partial progress toward the
        // next heart is kept.
        StartCountDownTime += addHeartCount * HeartAutoFillSeconds;
        //防止Hearts超过最大值
        if (Hearts >= MaxHeartCount)
        {
            Hearts = MaxHeartCount;
            StartCountDownTime = 0;
        }
        if (StartCountDownTime > 0)
        {
            //调整到计数要到的时间
            int countDownFromNow = StartCountDownTime + HeartAutoFillSeconds - curTime;
            CountDownCenter.DefaultCenter.StartCountDown(countDownFromNow, "wmengy", OnEnergyCountDownUpdate);
        } else {
            CountDownCenter.DefaultCenter.StopCountDown("wmengy");
        }

        Save();
    }

    public void SetHeartsInfinite()
    {
        HeartsInfinite = true;
        Save();

        GameEvents.EnergyChangeEvent.Invoke(Hearts);
    }

    public void AddCoins(int coins)
    {
        Coins += coins;

        GameEvents.CoinChangeEvent.Invoke(Coins);

        Save();
    }

    public void ConsumeCoins(int coins)
    {
        AddCoins(-coins);
    }

    /// <summary>
    /// Writes all four values every time; the infinite flag goes through CPlayerPrefs and the rest
    /// through PlayerPrefs, followed by one PlayerPrefs.Save.
    /// </summary>
    private void Save()
    {

        PlayerPrefs.SetInt("wm_coins", Coins);
        PlayerPrefs.SetInt("wm_hearts", Hearts);
        CPlayerPrefs.SetBool("wm_hearts_infinite", HeartsInfinite);
        PlayerPrefs.SetInt("wm_cdt", StartCountDownTime);

        PlayerPrefs.Save();
    }

    public bool IsHeartsInfinite()
    {
        // True for the permanent flag or for an active timed window from UserStrategy.
        return HeartsInfinite || UserStrategy.IsInfiniteLifeTime();
    }

    /// <summary>
    /// 获取生命倒计时剩余时间，大于0表示还在计时
    /// </summary>
    public int GetHeartCountingTimeLeft()
    {
        int curTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
        return StartCountDownTime + HeartAutoFillSeconds - curTime;
    }

}
