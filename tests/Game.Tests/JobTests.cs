/*
 * Plays the game end to end as a player would, one test per feature: scenes and their buttons, a
 * level with its timer, hints and zoom, dialogs for rewards, energy, the shop and settings, and
 * the ad and analytics output. Each test sets saved prefs or config first, then loads a scene and
 * acts through the GameTest helpers, checking screen texts, private fields, the wallet and the
 * captured console. Win and WaitFor are shared steps: Win finds every difference, and WaitFor
 * waits for a download from another thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

// One test per job of the game, started as the player starts it.
public class JobTests : GameTest
{
	static void Win(float seconds = 3f)
	{
		// A found clue opens a ClueCollection over the pictures; pressing its OnTap closes it,
		// because the next Tap fails when anything lies over the picture.
		foreach (Vector2 d in Differences())
		{
			Tap(true, d);
			if (Find<ClueCollection>() != null) Press("OnTap");
		}
		Run(seconds);
	}

	static void WaitFor(string file)
	{
		// Polls for up to about two seconds of real time, since the file is written off the test
		// thread.
		for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(20);
		Assert.True(File.Exists(file));
	}

	[Fact]
	public void StartAtHome()
	{
		Load("Home");
		// On the first launch the home screen opens a reward dialog.
		Assert.Equal("+300", ((Text)Get(Top<RewardDialog>(), "coinText")).text);
		Assert.True(Wallet.IsHeartsInfinite());
		Assert.True(((AudioSource)Get(SoundManager.Instance, "homeBGM")).isPlaying);
		Press("Close");
		Run(1f);
		Assert.Equal(500, Wallet.Coins);
		// After a restart on the same folder no reward dialog appears, so that reward is saved as
		// given.
		Restart();
		Load("Home");
		Assert.Empty(Dialogs());
	}

	[Fact]
	public void HomeButtons()
	{
		Prefs(("current_lvl", 2), ("passed_lvl", 1), ("LAST_GET_VIP_REWARD_COIN_TIME", TimeUtil.GetCurentUnixTimeStamp()));
		Load("Home");
		Press("OnSettingsClicked");
		Assert.NotNull(Top<SettingDialog>());
		Back();
		Press("CoinGroup");
		Assert.NotNull(Top<ShopDialog>());
		Back();
		// Runs only 0.1 s so the LevelTransition can be caught, then one large 3 s step and more
		// frames let it finish.
		Press("OnPlayButtonClicked", seconds: 0.1f);
		Assert.NotNull(Find<LevelTransition>());
		Engine.Step(3f);
		Run(1f);
		Assert.Null(Find<LevelTransition>());
		Assert.Equal(("Game", 2), (Scene, Levels.CurrentLevel));
		Load("Home");
		// Back on the bare home screen brings up what holds btnQuit.
		Back();
		Press("btnQuit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ChapterList()
	{
		// With chapter 1 passed and chapter 2 current, chapters 1 and 2 are open and 3 is locked,
		// and the current one has the highlighted frame.
		Prefs(("passed_chapter", 1), ("current_chapter", 2));
		Load("Chapters");
		List<MonoBehaviour> cells = Cells();
		Assert.Equal(new[] { "Chapter 1", "Chapter 2", "Chapter 3" }, cells.Select(c => ((Text)Get(c, "chapterText")).text));
		Assert.Equal(new[] { true, true, false }, cells.Select(Unlocked));
		Assert.Equal(Get(Find<ChaptersController>(), "highlightedFrame"), ((Image)Get(cells[1], "frameImage")).sprite);
		PressCell(1);
		Assert.Equal(("Levels", "Chapter 2"), (Scene, ((Text)Get(Find<LevelsController>(), "titleText")).text));
		Back();
		Assert.Equal("Chapters", Scene);
		Back();
		Assert.Equal("Home", Scene);
	}

	[Fact]
	public void LevelList()
	{
		// No hearts, and a countdown that starts now, so no heart comes back during the test.
		Prefs(("wm_hearts", 0), ("wm_cdt", TimeUtil.GetCurentUnixTimeStamp()));
		Load("Chapters");
		PressCell(0);
		Assert.Equal(new[] { true, false }, Cells().Take(2).Select(Unlocked));
		// Opening a level with no hearts shows the EnergyDialog instead; after one heart is added
		// the same cell starts the game.
		PressCell(0);
		Assert.NotNull(Top<EnergyDialog>());
		Wallet.AddHearts(1);
		Back();
		PressCell(0);
		Assert.Equal(("Game", 1, 1), (Scene, Levels.CurrentChapter, Levels.CurrentLevel));
		Load("Levels");
		Back();
		Assert.Equal("Chapters", Scene);
	}

	[Fact]
	public void PlayALevel()
	{
		StartLevel(1, 2);
		// "02:5" means between 2:50 and 2:59, just under the 180 s default level time.
		Assert.StartsWith("02:5", Clock);
		Assert.Contains("(0/5)", Texts());
		bool Another(DiffItem d) => ((Image)Get(d, "image")).sprite == (Sprite)Get(d, "anotherSprite");
		Assert.All(Enumerable.Range(0, 5), i => Assert.NotEqual(Another(Picture(true).diffItems[i]), Another(Picture(false).diffItems[i])));
		Vector2[] diffs = Differences();
		Tap(false, diffs[2]);
		Assert.Equal("An old key", ((Text)Get(Find<ClueCollection>(), "clueText")).text);
		// Long enough for the clue to close before the counter is read.
		Run(7f);
		Assert.Contains("(1/5)", Texts());
		// One find puts a single correct mark on each picture, not just on the tapped one.
		Assert.All(new[] { true, false }, top => Assert.Single(Picture(top).GetComponentsInChildren<Image>(), i => i.name.StartsWith("CorrectMark")));
		int before = Seconds;
		Tap(true, Nowhere());
		// A wrong tap costs the default 30 s; the 0.5 s of frames in Tap can tick one more second,
		// hence 31.
		Assert.InRange(before - Seconds, 30, 31);
		Assert.True(((Image)Get(Find<HintButton>(), "light")).gameObject.activeSelf);
		foreach (int i in new[] { 0, 1, 3, 4 }) Tap(true, diffs[i]);
		// Progress is saved at the last match, before the WinDialog shows 2.5 s later.
		Assert.Equal(2, PlayerPrefs.GetInt("passed_lvl"));
		Assert.Null(Top<WinDialog>());
		Run(2.5f);
		Assert.NotNull(Top<WinDialog>());
	}

	[Fact]
	public void LevelOpening()
	{
		StartLevel(1, 1);
		Opening opening = Find<Opening>();
		Assert.Equal("Chapter 1", ((Text)Get(opening, "title")).text);
		string paused = Clock;
		Run(2f);
		// The clock holds while the opening is shown and only runs after it is skipped.
		Assert.Equal(paused, Clock);
		Press("OnSkip");
		Run(3f);
		Assert.Null(Find<Opening>());
		Run(2f);
		Assert.NotEqual(paused, Clock);
	}

	[Fact]
	public void Tutorial()
	{
		StartLevel(1, 1);
		Press("OnSkip");
		Run(3f);
		HandGuide hand = Find<HandGuide>();
		Vector2 at = hand.GetComponent<RectTransform>().anchoredPosition;
		Assert.Contains(at, Differences());
		// Tapping where the hand points removes the hand and shows the pinch guide; the next find
		// removes that too.
		Tap(false, at);
		Assert.Null(Find<HandGuide>());
		Assert.NotNull(Get(Find<GameArea>(), "pinchObject") as GameObject);
		Tap(false, Differences().First(d => d != at));
		Assert.Null(Get(Find<GameArea>(), "pinchObject") as GameObject);
		Assert.Null(Find<HandGuide>());
	}

	[Fact]
	public void ZoomAndPan()
	{
		StartLevel(1, 2);
		PictureArea down = Picture(false);
		RectTransform image = ((RawImage)Get(down, "rawImage")).rectTransform;
		Vector2 c = ToScreen(down, Vector2.zero), d = new Vector2(100, 0);
		// A pinch out on the lower picture must zoom both pictures to the same scale, between 1.5
		// and 2.
		Gesture(down, new[] { c - d, c + d }, Vector2.zero, 60);
		Assert.InRange(image.localScale.x, 1.5f, 2f);
		Assert.Equal(image.localScale.x, ((RawImage)Get(Picture(true), "rawImage")).rectTransform.localScale.x);
		float scale = image.localScale.x;
		Vector2 up = ToScreen(Picture(true), Vector2.zero);
		// Spread 0 keeps both fingers in place, so the scale must not change.
		Gesture(Picture(true), new[] { up - d, up + d }, Vector2.zero, 0);
		Assert.Equal(scale, image.localScale.x);
		// A 5000-unit drag to the right is clamped so the image's left edge lands on its frame's
		// left edge, compared after rounding to whole units.
		Gesture(down, new[] { c }, new Vector2(5000, 0), 0);
		float frameLeft = image.parent.TransformPoint(new Vector3(-image.rect.width / 2, 0)).x;
		Assert.Equal(frameLeft, image.TransformPoint(new Vector3(-image.rect.width * image.pivot.x, 0)).x, 0);
		Assert.DoesNotContain("(1/5)", Texts());
		Assert.DoesNotContain(down.GetComponentsInChildren<Image>(), i => i.name.StartsWith("WrongMark"));
		// A tap still matches while zoomed, because ToScreen goes through the scaled transform.
		Tap(true, Differences()[4]);
		Assert.Contains("(1/5)", Texts());
	}

	[Fact]
	public void Hint()
	{
		StartLevel(1, 2);
		Press("OnHintClick");
		Press("OnCoinClicked");
		// With 200 coins the unlock fails, nothing is spent, and the shop opens.
		Assert.Equal(200, Wallet.Coins);
		Assert.NotNull(Top<ShopDialog>());
		Back();
		Wallet.AddCoins(400);
		Press("OnCoinClicked");
		// From 600 coins the hint costs 300; it zooms the upper picture to 2 and shows the
		// magnifier.
		Assert.Equal(300, Wallet.Coins);
		Assert.Null(Top<UnlockHintDialog>());
		Assert.Equal(2f, ((RawImage)Get(Picture(true), "rawImage")).rectTransform.localScale.x, 2);
		Assert.NotNull(Find<HintMagnifier>());
		Run(3f);
		Tap(true, Differences()[0]);
		Press("OnHintClick");
		Assert.Null(Top<UnlockHintDialog>());
		// Once unlocked, the next hint costs no coins and shows no unlock dialog.
		Assert.Equal(300, Wallet.Coins);
		Assert.NotNull(Find<HintMagnifier>());
	}

	[Fact]
	public void GetCoins()
	{
		StartLevel(1, 2);
		Press("OnGetCoinsClick");
		Assert.NotNull(Top<GetCoinsDialog>());
		Press("OnWatchClicked");
		Run(1f);
		Assert.Empty(Dialogs());
		// The watched ad adds 200; the second press adds 200 more with no dialog shown.
		Assert.Equal(400, Wallet.Coins);
		Press("OnGetCoinsClick");
		Run(1f);
		Assert.Empty(Dialogs());
		Assert.Equal(600, Wallet.Coins);
	}

	[Fact]
	public void Pause()
	{
		StartLevel(1, 2);
		// Steps of 0.5 s keep this long wait cheap.
		Run(31f, 0.5f);
		Press("OnPauseClick");
		string paused = Clock;
		Press("btnSound");
		Assert.True(CPlayerPrefs.GetBool("is_quiet_sound") && SoundManager.isQuiet);
		Run(2f);
		Assert.Equal(paused, Clock);
		Press("btnContinue");
		Run(2f);
		Assert.NotEqual(paused, Clock);
		// Back during play opens the PauseDialog.
		Back();
		Assert.NotNull(Top<PauseDialog>());
		Press("btnHome");
		Press("OnQuitGameClick");
		Run(1f);
		// Quitting a started level returns to Home with 4 hearts saved.
		Assert.Equal(("Home", 4), (Scene, PlayerPrefs.GetInt("wm_hearts")));
	}

	[Fact]
	public void TimeOutAndFail()
	{
		// An empty multiple list matches no level band, so no interstitial comes between the
		// dialogs checked here.
		Config("{\"level_time\": 31, \"interstial\": {\"multiple\": []}}");
		Prefs(("wm_hearts", 1), ("wm_cdt", TimeUtil.GetCurentUnixTimeStamp()));
		StartLevel(1, 2);
		Run(32f, 0.5f);
		Assert.NotNull(Top<TimeOutDialog>());
		Press("OnAddTime");
		Run(1f);
		// Buying more time spends the 200 coins the level starts with, as in Hint.
		Assert.Equal(0, Wallet.Coins);
		Assert.Empty(Dialogs());
		Run(61f, 0.5f);
		Assert.Empty(Dialogs());
		// The added time outlasts 61 s; the second timeout takes the last heart and shows a
		// FailureDialog with an EnergyDialog above it.
		Run(2.5f);
		Assert.Equal(0, Wallet.Hearts);
		Assert.NotNull(Top<EnergyDialog>());
		Assert.NotNull(Dialogs().OfType<FailureDialog>().FirstOrDefault());
	}

	[Fact]
	public void WonLevel()
	{
		StartLevel(1, 2);
		Win();
		WinDialog win = Top<WinDialog>();
		Assert.Equal("GOOD JOB!", ((Text)Get(win, "titleText")).text);
		// The win adds 24 to the starting 200, and the ad then adds 240 to reach 464.
		Assert.Equal(224, Wallet.Coins);
		// The first clue slot holds one found clue and the second holds none.
		Assert.Equal(new[] { 1, 0 }, ((GameObject[])Get(win, "clues")).Take(2).Select(c => c.transform.GetChild(0).childCount));
		Press("adButton");
		Run(2f);
		Assert.Equal(464, Wallet.Coins);
		Press("OnNextClick");
		Assert.Equal(("Game", 3), (Scene, Levels.CurrentLevel));
	}

	[Fact]
	public void SpinReward()
	{
		StartLevel(2, 2);
		// Reseeding after the level loads makes the win give a SpinReward.
		UnityEngine.Random.InitState(2);
		Win();
		Assert.Equal(GiftType.SpinReward, Get(Top<WinDialog>(), "mGiftType"));
		Press("OnRewardVideoClicked");
		SpinRewardDialog spin = Top<SpinRewardDialog>();
		int coins = Wallet.Coins;
		void Spun()
		{
			// 14 s lets the wheel stop, having switched more than 35 times.
			Run(14f);
			SpinRewardItemValue prize = ((List<SpinRewardItemValue>)Get(spin, "itemValues"))[(int)Get(spin, "selectedItemIndex")];
			Assert.True((int)Get(spin, "switchCount") > 35);
			// Only coin prizes change the wallet; a prize value of -1 instead opens a
			// GiftRemindDialog and makes hearts infinite.
			Assert.Equal(coins += prize.itemType == SpinRewardItemType.Coin ? prize.itemValue : 0, Wallet.Coins);
			Assert.Equal(prize.itemValue == -1, Find<GiftRemindDialog>() != null && Wallet.IsHeartsInfinite());
			Find<GiftRemindDialog>()?.Close();
			Run(1f);
		}
		Spun();
		Press("OnSpinClicked");
		Spun();
		Assert.Equal(2, (int)Get(spin, "spinTimes"));
	}

	[Fact]
	public void EnergyAndRefill()
	{
		Prefs(("wm_hearts", 2), ("wm_cdt", TimeUtil.GetCurentUnixTimeStamp()));
		Load("Chapters");
		Press("EnergyGroup");
		EnergyDialog energy = Top<EnergyDialog>();
		// With 2 hearts the refill offers +3, which brings the count to 5, for 600 coins.
		Assert.Equal(new[] { "2", "+3", "600" }, new[] { "energyText", "fillCountText", "fillCostText" }.Select(f => ((Text)Get(energy, f)).text));
		Assert.True(((Button)Get(energy, "coinButton")).gameObject.activeInHierarchy);
		Back();
		Wallet.ConsumeHeart();
		Wallet.ConsumeHeart();
		Press("EnergyGroup");
		Press("OnRefillClicked");
		Assert.NotNull(Top<ShopDialog>());
		Back();
		Press("OnVideoAdClicked");
		Run(1f);
		// The video ad gives one heart and starts the game.
		Assert.Equal(("Game", 1), (Scene, Wallet.Hearts));
	}

	[Fact]
	public void ShopPurchaseUnpaid()
	{
		var events = new List<string>();
		Prefs(("LAST_GET_VIP_REWARD_COIN_TIME", TimeUtil.GetCurentUnixTimeStamp()));
		Load("Home");
		int coins = Wallet.Coins;
		Press("CoinGroup");
		Reg.EventDispatcher.AddEventListener<AppEvent>("payment_failed", e => events.Add(e.type));
		// With purchases unpaid, a LoadingDialog shows at once, then the shop returns with a
		// payment_failed event and no coins added.
		Press("fd2_coin_1", null, 0f);
		Assert.IsType<LoadingDialog>(Top<Dialog>());
		Run(1f);
		Assert.IsType<ShopDialog>(Top<Dialog>());
		Assert.Equal(new[] { "payment_failed" }, events);
		Assert.Equal(coins, Wallet.Coins);
	}

	[Fact]
	public void SettingsAndRateUs()
	{
		Prefs(("LAST_GET_VIP_REWARD_COIN_TIME", TimeUtil.GetCurentUnixTimeStamp()));
		Load("Home");
		Press("OnSettingsClicked");
		Assert.True(((AudioSource)Get(SoundManager.Instance, "homeBGM")).isPlaying);
		Assert.False(((AudioSource)Get(SoundManager.Instance, "levelBGM")).isPlaying);
		Press("btnSound");
		Press("btnMusic");
		Assert.True(CPlayerPrefs.GetBool("is_quiet_sound") && CPlayerPrefs.GetBool("is_quiet_music") && SoundManager.isQuiet);
		Assert.False(((AudioSource)Get(SoundManager.Instance, "homeBGM")).isPlaying);
		Press("btnRateUs");
		RateUsDialog rate = Top<RateUsDialog>();
		// The third star is clicked last, so the rating is 3, and submitting opens feedback mail;
		// the five-star path opens the store page.
		Engine.Click(((Button[])Get(rate, "stars"))[4].gameObject);
		Engine.Click(((Button[])Get(rate, "stars"))[2].gameObject);
		Press("submit");
		Assert.Contains("feedback mail opened", Output.ToString());
		Run(1f);
		Press("btnRateUs");
		Press("RateUsFiveStar");
		Assert.Contains("store page opened", Output.ToString());
	}

	[Fact]
	public void WalletAndHearts()
	{
		int now = TimeUtil.GetCurentUnixTimeStamp();
		// 598 s into the countdown, the next heart is 2 s away.
		Prefs(("wm_hearts", 3), ("wm_cdt", now - 598));
		Load("Chapters");
		Text countDown = Find<EnergyCountDown>().GetComponent<Text>();
		Assert.StartsWith("NEXT IN 00:0", countDown.text);
		// Sleeps real time as well as frames, for up to about five seconds, since the hearts
		// follow the wall clock.
		for (int i = 0; i < 50 && Wallet.Hearts == 3; i++) { Thread.Sleep(100); Run(0.1f); }
		Assert.Equal(4, Wallet.Hearts);
		for (int i = 0; i < 30 && !countDown.text.Contains("09:"); i++) { Thread.Sleep(100); Run(0.1f); }
		// After the heart arrives the countdown restarts at 10 minutes and reads 09:59 or 09:58.
		Assert.Matches("NEXT IN 09:5[89]", countDown.text);
		Text coins = (Text)Get(Find<CoinGroup>(), "text");
		Wallet.AddCoins(500);
		Run(0.2f);
		// The coin text counts up over time, so midway it is between the old 200 and the new 700.
		Assert.InRange(int.Parse(coins.text), 201, 699);
		Run(0.5f);
		Assert.Equal("700", coins.text);
		Restart();
		Load("Chapters");
		// Both values survive a restart.
		Assert.Equal((700, 4), (Wallet.Coins, Wallet.Hearts));
	}

	[Fact]
	public void RewardedAndInterstitialAds()
	{
		var events = new List<string>();
		foreach (string e in new[] { "freeCoinVideoLoaded", "freeCoinVideoRewarded", "freeCoinVideoClosed" })
			Reg.EventDispatcher.AddEventListener<AppEvent>(e, x => events.Add(x.type));
		Prefs(("LAST_GET_VIP_REWARD_COIN_TIME", TimeUtil.GetCurentUnixTimeStamp()));
		Load("Home");
		Press("CoinGroup");
		Press("OnVideoAdClicked");
		Run(1f);
		// The ad sends loaded, rewarded and closed, then loads again for the next view.
		Assert.Equal(new[] { "freeCoinVideoLoaded", "freeCoinVideoRewarded", "freeCoinVideoClosed", "freeCoinVideoLoaded" }, events);
		Assert.Equal(400, Wallet.Coins);
		Back();
		// After the ad closes, game time runs at normal speed again.
		Assert.Equal(1f, Time.timeScale);
		Prefs(("current_lvl", 2));
		Press("OnPlayButtonClicked");
		Run(2f);
		Win();
		Assert.Contains("[adincube] interstitial shown", Output.ToString());
	}

	[Fact]
	public void FloatAndInHouseAds()
	{
		string video = Path.Combine(Dir, "ad.mp4"), image = Path.Combine(Dir, "ad.png");
		// A one-byte video file and a real picture file stand in for the offer's downloads,
		// reached through file URLs.
		File.WriteAllBytes(video, new byte[] { 1 });
		File.Copy(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Pictures", "Pic_001.bytes"), image);
		string offers = Path.Combine(Dir, "offers.json");
		File.WriteAllText(offers, "{\"offers\": [{\"appId\": 7, \"pkg\": \"x.y\", \"title\": \"Ad\", \"callToAction\": \"Play\", \"videoUrl\": \""
			+ new System.Uri(video).AbsoluteUri + "\", \"imgUrl\": \"" + new System.Uri(image).AbsoluteUri + "\"}]}");
		System.Environment.SetEnvironmentVariable("GAME_AD_OFFERS", offers);
		StartLevel(3, 3);
		// Waits for the video to be cached before the win that shows it.
		WaitFor(DownloadManager.GetLocalFile(new System.Uri(video).AbsoluteUri));
		Win();
		Assert.True(Find<FloatVideoAd>().transform.localScale.x > 0);
		Texture screen = ((RawImage)Get(Find<FloatVideoAd>(), "videoView")).texture;
		Load("Chapters");
		// Unity's == null is true for a destroyed texture, so leaving the scene releases the video
		// texture.
		Assert.True(screen == null);
		Restart();
		StartLevel(3, 10);
		WaitFor(DownloadManager.GetLocalFile(new System.Uri(image).AbsoluteUri));
		// The longer wait lets the in-house ad dialog follow the win.
		Win(6f);
		Assert.NotNull(Top<InHouseAdDialog>());
	}

	[Fact]
	public void Analytics()
	{
		StartLevel(1, 2);
		Win();
		Assert.Contains("[analytics] realtime level_finish,L002_002,0@0@", Output.ToString());
		Assert.Contains(Engine.LiveObjects().SelectMany(g => g.GetComponents<MonoBehaviour>()), m => m.GetType().Name == "AndroidFacebookGameObject");
	}
}
