/*
 * Checks the game's rules one at a time, mostly by calling the managers directly after setting
 * prefs or config: saved progress, heart regeneration and infinite lives, config defaults and
 * interstitial bands, download caching, the countdown timer, level locks, tap matching, the time
 * penalty, spin weights and paid purchases. Most cases are table-driven Theories whose rows give
 * the input and the expected values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Utils;
using Xunit;

public class RuleTests : GameTest
{
	/// <summary>
	/// Rows, traced: after chapter 1 level 10 the game moves to chapter 2 level 1 and saves passed
	/// (1, 0); after 1-5 it moves to 1-6 with passed (1, 2) kept; after 3-10 it goes back to 1-1
	/// with passed (3, 0).
	/// </summary>
	[Theory]
	[InlineData(1, 10, 0, 9, 2, 1, 1, 0)]
	[InlineData(1, 5, 1, 2, 1, 6, 1, 2)]
	[InlineData(3, 10, 2, 10, 1, 1, 3, 0)]
	public void WinSavesProgressOnlyOnTheFrontier(int ch, int lvl, int passedCh, int passedLvl, int newCh, int newLvl, int newPassedCh, int newPassedLvl)
	{
		Prefs(("current_chapter", ch), ("current_lvl", lvl), ("passed_chapter", passedCh), ("passed_lvl", passedLvl));
		Levels.Win();
		// The restart makes the values come from saved prefs, not from memory.
		Restart();
		Assert.Equal((newCh, newLvl, newPassedCh, newPassedLvl), (Levels.CurrentChapter, Levels.CurrentLevel, Levels.PassedChapter, Levels.PassedLevel));
	}

	[Fact]
	public void HeartsComeBackEveryTenMinutesBelowFive()
	{
		// The countdown center must exist before the wallet counts heart time.
		new GameObject("center").AddComponent<CountDownCenter>();
		int now = TimeUtil.GetCurentUnixTimeStamp();
		// 25 minutes at one heart per 10 gives 2 hearts, so 4 in all, with 5 minutes to go on the
		// next.
		Prefs(("wm_hearts", 2), ("wm_cdt", now - 25 * 60));
		Assert.Equal(4, Wallet.Hearts);
		Assert.InRange(Wallet.GetHeartCountingTimeLeft(), 4 * 60, 5 * 60);
		Wallet.AddHearts(3);
		// Adding 3 to 4 stops at 5 and clears the countdown start to 0.
		Assert.Equal((5, 0), (Wallet.Hearts, Wallet.StartCountDownTime));
		Assert.Equal(4, Wallet.ConsumeHeart());
		// Taking a heart from a full count starts a new 600 s countdown.
		Assert.InRange(Wallet.GetHeartCountingTimeLeft(), 599, 600);
		Set(typeof(WalletManager), "instance", null);
		Assert.Equal(4, Wallet.Hearts);
		Assert.Equal(4, PlayerPrefs.GetInt("wm_hearts"));
	}

	[Fact]
	public void InfiniteLivesKeepHeartsAndStackByTenMinutes()
	{
		new GameObject("center").AddComponent<CountDownCenter>();
		Assert.False(Wallet.IsHeartsInfinite());
		// Each call adds 10 minutes, so two calls give 1200 s, minus at most one second for the
		// clock tick.
		UserStrategy.AddInfiniteLifeEndTime();
		Assert.True(Wallet.IsHeartsInfinite());
		// While lives are infinite, consuming leaves the count at 5.
		Assert.Equal(5, Wallet.ConsumeHeart());
		UserStrategy.AddInfiniteLifeEndTime();
		Assert.InRange(UserStrategy.GetInfiniteLifeEndTime() - TimeUtil.GetCurentUnixTimeStamp(), 1199, 1200);
		Assert.True(Wallet.IsHeartsInfinite());
		// Setting the end time to now ends infinite lives, so the next consume drops to 4.
		Prefs((UserStrategy.PREF_KEY_INFINITE_LIFE_END_TIME, TimeUtil.GetCurentUnixTimeStamp()));
		Assert.Equal(4, Wallet.ConsumeHeart());
		Wallet.SetHeartsInfinite();
		Set(typeof(WalletManager), "instance", null);
		// After SetHeartsInfinite and a reload, consume returns 4, the count left before, so no
		// heart is taken and the flag survives.
		Assert.Equal(4, Wallet.ConsumeHeart());
		Assert.True(Wallet.IsHeartsInfinite());
	}

	[Theory]
	[InlineData(null, 180, 30, 60, 1, true)]
	[InlineData("{\"level_time\": 30, \"punish_time\": 0}", 180, 30, 60, 1, true)]
	[InlineData("{\"level_time\": 31, \"punish_time\": 5, \"interstial\": {\"level_times\": 3, \"multiple\": []}}", 31, 5, 0, 3, false)]
	[InlineData("{ not json", 180, 30, 60, 1, true)]
	public void ConfigFallsBackToItsDefaults(string json, int levelTime, int punishTime, int interval, int levelTimes, bool adOnLevelTen)
	{
		if (json != null) Config(json);
		UserStrategy.retryCountForAd = 50;
		Assert.Equal((levelTime, punishTime), (ConfigController.GetLevelTime(), ConfigController.GetPunishTime()));
		Assert.Equal((interval, levelTimes, adOnLevelTen), (ConfigController.GetInterstialInterval(), ConfigController.GetInterstialLevelTimes(), UserStrategy.ShouldShowInterstialAd(10)));
	}

	[Fact]
	public void InterstitialNeedsTheRetriesOfTheLevelsBand()
	{
		bool Show(int level, int retries)
		{
			UserStrategy.retryCountForAd = retries;
			return UserStrategy.ShouldShowInterstialAd(level);
		}
		// With defaults: level 10 needs 50 retries, level 11 needs 2, level 1000 needs 1, and
		// level 1001 shows none even after 99.
		Assert.Equal(new[] { false, true, false, true, true, false },
			new[] { Show(10, 49), Show(10, 50), Show(11, 1), Show(11, 2), Show(1000, 1), Show(1001, 99) });
		// The bands are listed out of order; the expected results read as level 5 needing 2 × 1 =
		// 2 retries, level 6 needing 2 × 3 = 6, and no ad past level 40.
		Config("{\"interstial\": {\"level_times\": 2, \"multiple\": [{\"level\": 40, \"times\": 3}, {\"level\": 5, \"times\": 1}]}}");
		Assert.Equal(new[] { false, true, false, true, false },
			new[] { Show(5, 1), Show(5, 2), Show(6, 5), Show(6, 6), Show(41, 99) });
		// A video ad just watched stops the interstitial even with retries enough.
		UserStrategy.RecordVideoAdLastTime();
		Assert.False(Show(6, 99));
	}

	[Fact]
	public void DownloadsAreCachedUnderTheUrlsNameAndPruned()
	{
		Assert.Equal(Application.persistentDataPath + "/vdad_YWIucG5n.png", DownloadManager.GetLocalFile("ab.png"));
		Assert.Equal(Application.persistentDataPath + "/vdad_Pz8_", DownloadManager.GetLocalFile("???"));
		for (int i = 0; i < 23; i++)
		{
			string old = Path.Combine(Dir, "vdad_old" + i);
			File.WriteAllText(old, "");
			// File i is i - 30 hours old, so vdad_old2 is 28 h old and vdad_old3 is 27 h old.
			File.SetLastWriteTime(old, DateTime.Now.AddHours(i - 30));
		}
		string source = Path.Combine(Dir, "video.mp4");
		File.WriteAllText(source, "movie");
		string url = new Uri(source).AbsoluteUri;
		var results = new List<bool>();
		new DownloadManager().DownloadFile(url, results.Add);
		for (int i = 0; i < 100 && results.Count == 0; i++) Thread.Sleep(20);
		new DownloadManager().DownloadFile(url, results.Add);
		// The first download reports true, and the second of the same URL reports false.
		Assert.Equal(new[] { true, false }, results);
		Assert.Equal("movie", File.ReadAllText(DownloadManager.GetLocalFile(url)));
		Assert.False(File.Exists(Path.Combine(Dir, "vdad_old2")));
		Assert.True(File.Exists(Path.Combine(Dir, "vdad_old3")));
	}

	[Fact]
	public void CountDownReportsEachSecondOnceAndEndsAtZero()
	{
		while (DateTimeOffset.UtcNow.Millisecond > 500) Thread.Sleep(10);
		var calls = new List<string>();
		var timer = new CountDownTimer(100, s => calls.Add(s.ToString()));
		timer.NotifyObserver(() => calls.Add("end"));
		timer.NotifyObserver(() => calls.Add("end"));
		var done = new CountDownTimer(0, s => calls.Add(s.ToString()));
		done.NotifyObserver(() => calls.Add("end"));
		done.NotifyObserver(() => calls.Add("end"));
		var past = new CountDownTimer(-1, s => calls.Add(s.ToString()));
		past.NotifyObserver(() => calls.Add("end"));
		past.NotifyObserver(() => calls.Add("end"));
		// Two registrations report 100 once, and the -1 timer reports 0, not -1; the 0 and -1
		// timers add two ends and two zeros in all.
		Assert.Equal(new[] { "100", "end", "0", "end", "0" }, calls);
	}

	[Theory]
	[InlineData(1, 10)]
	[InlineData(3, 0)]
	public void LevelsOpenUpToTheFrontier(int chapter, int open)
	{
		// Chapter 1 is passed up to level 4; all of chapter 1 is open, and none of chapter 3.
		Prefs(("passed_chapter", 1), ("passed_lvl", 4));
		SceneNavigator.ChapterOrder = chapter;
		Load("Levels");
		Assert.Equal(Enumerable.Range(1, 10).Select(i => i <= open), Cells().Select(Unlocked));
		Assert.Equal(10 - open, Cells().Count(c => ((GameObject)Get(c, "lockedMask")).activeSelf));
	}

	[Fact]
	public void TapsMatchWithinEightyUnitsOnce()
	{
		StartLevel(1, 2);
		var events = new List<string>();
		GameEvents.ClickMatchedEvent.AddListener(i => events.Add("match " + i));
		GameEvents.ClickWrongEvent.AddListener(() => events.Add("wrong"));
		Vector2[] d = Differences();
		// 79 units off still matches, reported as number 2 for difference index 1; the same
		// difference on the lower picture gives no event, and 81 off is wrong.
		Tap(true, d[1] + new Vector2(0, 79));
		Tap(false, d[1]);
		Tap(true, d[3] + new Vector2(81, 0));
		Assert.Equal(new[] { "match 2", "wrong" }, events);
	}

	[Fact]
	public void WrongTapsCostTheConfiguredTimeUntilTimeout()
	{
		Config("{\"level_time\": 40, \"punish_time\": 25, \"interstial\": {\"multiple\": []}}");
		StartLevel(1, 2);
		int timeouts = 0;
		GameEvents.GameTimeoutEvent.AddListener(() => timeouts++);
		// Two 25 s penalties exceed the 40 s level, so the clock stops at 00:00 with one timeout,
		// and waiting does not fire it again.
		Tap(true, Nowhere(), 0.1f);
		Tap(true, Nowhere(), 0.1f);
		Assert.Equal((1, "00:00"), (timeouts, Clock));
		Run(2f);
		Assert.Equal(1, timeouts);
		Assert.NotNull(Top<TimeOutDialog>());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void SpinPicksByWeight(bool infinite)
	{
		Load("Chapters");
		if (infinite) Wallet.SetHeartsInfinite();
		var dialog = (SpinRewardDialog)DialogUtil.ShowDialogWithContext("SpinRewardDialog", new SpinRewardDialogContext());
		var values = (List<SpinRewardItemValue>)Get(dialog, "itemValues");
		// 500 spins give the counts: 200 coins come up more often than 100, and 100 more often
		// than 500, which still appears.
		var picks = Enumerable.Range(0, 500).Select(i => { Call(dialog, "Spin"); return values[(int)Get(dialog, "spinTargetIndex")]; }).ToList();
		int Count(SpinRewardItemType t, int v) => picks.Count(p => p.itemType == t && p.itemValue == v);
		Assert.True(Count(SpinRewardItemType.Coin, 200) > Count(SpinRewardItemType.Coin, 100));
		Assert.True(Count(SpinRewardItemType.Coin, 100) > Count(SpinRewardItemType.Coin, 500));
		Assert.True(Count(SpinRewardItemType.Coin, 500) > 0);
		Assert.Equal(0, Count(SpinRewardItemType.Heart, 1) + Count(SpinRewardItemType.Heart, 2));
		// The infinite-lives prize, value -1, comes up only when lives are not already infinite.
		Assert.Equal(infinite, Count(SpinRewardItemType.Heart, -1) == 0);
		Assert.DoesNotContain(picks, p => p.itemType == SpinRewardItemType.Random || p.itemType == SpinRewardItemType.Empty);
	}

	[Theory]
	[InlineData("OnShopItemClicked", "fd2_coin_2", 3200)]
	[InlineData("OnRemoveAdAndUnlimitedClicked", "no_ads_unlimited_lives", 500)]
	public void ShopPurchaseAnsweredPaid(string handler, string sku, int coins)
	{
		Android.UnityPlayerActivity.PayPurchases = true;
		Load("Chapters");
		Press("CoinGroup");
		RectTransform costGroup = (RectTransform)Get(Top<ShopDialog>(), "costGroup");
		float y = costGroup.anchoredPosition.y;
		// The sku is passed as the handler's argument; the no-ads purchase moves the cost group up
		// by 240 units.
		Press(handler, sku);
		Run(0.5f);
		Assert.Equal(sku.StartsWith("no_ads") ? y + 240 : y, costGroup.anchoredPosition.y, 1);
		// A reward dialog may open after the purchase; closing it leaves the shop for the final
		// checks.
		Find<RewardDialog>()?.Close();
		Run(2f);
		Assert.Equal(coins, Wallet.Coins);
		Assert.Equal(sku.StartsWith("no_ads"), Wallet.HeartsInfinite);
	}
}
