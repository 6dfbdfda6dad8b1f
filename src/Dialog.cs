/*
 * Implements modal UI dialogs for a Unity game: a base class keeps every shown dialog on one
 * static stack, plays DOTween slide-and-fade animations on open and close, and answers back-button
 * and pause queries from the top of that stack. Show pushes the dialog and then animates it in.
 * Close animates it out, then pops the stack down to and including this dialog, runs the callback
 * and destroys the object. A generic subclass stores a context object before Show runs, so
 * overrides can read it. The concrete dialogs build on this for case info, energy refills, level
 * failure, gift reminders and a coin offer.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class Dialog : MonoBehaviour
{
	/// <summary>
	/// Shared by every dialog instance. Entries whose GameObject was destroyed compare equal to
	/// null under Unity rules, so the queries below pop those first.
	/// </summary>
	private static Stack<Dialog> dialogs = new Stack<Dialog>();

	[SerializeField] protected Image background;

	[SerializeField] protected GameObject panel;

	/// <summary>
	/// Off: the panel stays in place and only the background fades.
	/// </summary>
	[SerializeField] private bool IsWithAnim = true;

	/// <summary>
	/// Cached slide distance. Zero means not yet computed, see CalculateMoveHeight.
	/// </summary>
	private float moveHeight;

	/// <summary>
	/// Returns false only when no live dialog is open. If the top dialog's HandleBackEvent returns
	/// true, the event counts as handled and the dialog stays on the stack. Otherwise the dialog is
	/// popped here before Close, so Close's own pop loop finds nothing to remove.
	/// </summary>
	public static bool TryCloseDialog()
	{
		while (dialogs.Count > 0 && dialogs.Peek() == null)
		{
			dialogs.Pop();
		}
		if (dialogs.Count == 0)
		{
			return false;
		}
		Dialog dialog = dialogs.Peek();
		if (null != dialog)
		{
			if (dialog.HandleBackEvent())
			{
				return true;
			}
			dialogs.Pop();
			dialog.Close();
		}
		return true;
	}

	/// <summary>
	/// Only the top live dialog decides. A pausing dialog lower in the stack does not count.
	/// </summary>
	public static bool GamePausedByDialog()
	{
		while (dialogs.Count > 0 && dialogs.Peek() == null)
		{
			dialogs.Pop();
		}
		if (dialogs.Count == 0)
		{
			return false;
		}
		Dialog dialog = dialogs.Peek();
		if (dialog && dialog.ShouldPauseGame())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Destroyed entries are not purged here, so they still count as showing.
	/// </summary>
	public static bool HasDialogShowing()
	{
		if (dialogs == null || dialogs.Count == 0)
		{
			return false;
		}
		return dialogs.Count > 0;
	}

	public static void ClearAllDialogs()
	{
		dialogs.Clear();
	}

	protected virtual bool ShouldPauseGame()
	{
		return false;
	}

	public virtual void Show()
	{
		Show(null);
	}

	public virtual void Show(Action onComplete)
	{
		Show(onComplete, 0f);
	}

	/// <summary>
	/// Expects a Canvas on the same GameObject. The push happens before the animation starts, so
	/// the dialog is already top of stack during any delay.
	/// </summary>
	public virtual void Show(Action onComplete, float delay)
	{
		SoundManager.ClickSound();
		Canvas canvas = GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;
		canvas.sortingLayerName = "UI";
		dialogs.Push(this);
		PlayStartAnim(onComplete, delay);
	}

	public virtual void Close()
	{
		Close(null);
	}

	/// <summary>
	/// Pops from the top until this dialog comes off, so any dialogs stacked above it are dropped
	/// from the stack too. onComplete runs before Destroy is requested, while the object is still
	/// intact.
	/// </summary>
	public virtual void Close(Action onComplete)
	{
		SoundManager.ClickSound();
		PlayCloseAnim(delegate
		{
			while (dialogs.Count > 0 && dialogs.Contains(this))
			{
				Dialog dialog = dialogs.Pop();
				if (dialog == this)
				{
					break;
				}
			}
			if (onComplete != null)
			{
				onComplete();
			}
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}

	protected virtual bool HandleBackEvent()
	{
		return false;
	}

	/// <summary>
	/// The panel is first shifted down off screen by the full slide distance, then SlideUpPanel
	/// moves it back by the same amount. When IsWithAnim is off, moveHeight stays 0, but it goes
	/// unused because the move tween is not added.
	/// </summary>
	private void PlayStartAnim(Action onComplete, float delay)
	{
		UnityUtil.SetAlpha(background, 0f);
		if (IsWithAnim)
		{
			float slideHeight = CalculateMoveHeight();
			RectTransform rectTransform = panel.GetComponent<RectTransform>();
			rectTransform.anchoredPosition -= new Vector2(0f, slideHeight);
		}
		if (delay <= 0f)
		{
			SlideUpPanel(moveHeight, onComplete);
		}
		else
		{
			Timer.ScheduleRealtime(delay, delegate
			{
				SlideUpPanel(moveHeight, onComplete);
			}, this);
		}
	}

	private void PlayCloseAnim(Action onComplete)
	{
		float slideHeight = CalculateMoveHeight();
		SlideDownPanel(0f - slideHeight, onComplete);
	}

	/// <summary>
	/// Computed once and then cached. With a canvas height of 1920 and a panel height of 800, the
	/// result is 960 + 400 + 100 = 1460. For a centred panel, that moves it fully past the screen
	/// edge with a 100-unit margin.
	/// </summary>
	private float CalculateMoveHeight()
	{
		if (moveHeight == 0f)
		{
			RectTransform rectTransform = panel.GetComponent<RectTransform>();
			float panelHeight = rectTransform.rect.height;
			float height = ScreenSize.GetHeight(base.gameObject.GetComponent<CanvasScaler>());
			moveHeight = height / 2f + panelHeight / 2f + 100f;
		}
		return moveHeight;
	}

	private void SlideUpPanel(float moveHeight, Action onComplete)
	{
		RectTransform rectTransform = panel.GetComponent<RectTransform>();
		Sequence sequence = DOTween.Sequence();
		// SetUpdate(true) makes the tween ignore Time.timeScale, so dialogs still animate while
		// the game is paused, for example by GetCoinsDialog.
		sequence.SetUpdate(true);
		sequence.Append(background.DOFade(GetBackgroundAlpha(), 0.6f));
		if (IsWithAnim)
		{
			// Joined, so it runs in parallel with the 0.6s fade. onComplete therefore fires after
			// the longer fade, not after the 0.5s move.
			sequence.Join(rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + moveHeight, 0.5f).SetEase(Ease.OutBack));
		}
		if (onComplete != null)
		{
			sequence.OnComplete(delegate
			{
				onComplete();
			});
		}
	}

	protected virtual float GetBackgroundAlpha()
	{
		return 0.86f;
	}

	private void SlideDownPanel(float moveHeight, Action onComplete)
	{
		RectTransform rectTransform = panel.GetComponent<RectTransform>();
		Sequence sequence = DOTween.Sequence();
		sequence.SetUpdate(true);
		sequence.Append(background.DOFade(0f, 0.6f));
		if (IsWithAnim)
		{
			// The caller passes a negative height, so the panel moves down by the slide distance
			// while the background fades to 0.
			sequence.Join(rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + moveHeight, 0.36f).SetEase(Ease.InBack));
		}
		if (onComplete != null)
		{
			sequence.OnComplete(delegate
			{
				onComplete();
			});
		}
	}
}
public partial class Dialog<T> : Dialog where T : DialogContext
{
	protected T dialogContext;

	/// <summary>
	/// The context is stored before Show, because the virtual Show() overrides in subclasses read
	/// dialogContext.
	/// </summary>
	public void ShowWithContext(T context)
	{
		SetContext(context);
		Show();
	}

	protected void SetContext(T context)
	{
		dialogContext = context;
	}
}
public partial class GiftRemindDialog : Dialog<GiftRemindDialogContext>
{
	[SerializeField] private Text messageText;

	public override void Show()
	{
		base.Show();
		// A null context is treated the same as isShowDesc being false: the message is hidden.
		if (dialogContext != null && dialogContext.isShowDesc)
		{
			messageText.text = "Limit: 5 mins";
		}
		else
		{
			messageText.gameObject.SetActive(false);
		}
	}
}
public partial class CaseInfoDialog : Dialog<CaseInfoDialogContext>
{
	[SerializeField] private GameObject mission;

	[SerializeField] private Image caseClosed;

	[SerializeField] private Image topBanner;

	[SerializeField] private Image fileCover;

	[SerializeField] private Sprite doneBackgroundSprite;

	[SerializeField] private Image passed;

	[SerializeField] private Text tile;

	[SerializeField] private Image[] cluesImages = new Image[5];

	/// <summary>
	/// [0] for an empty slot at the start of a case, [1] at its end.
	/// </summary>
	[SerializeField] private Sprite[] clueEmptySprites = new Sprite[2];

	[SerializeField] private Button continueButton;

	private ChapterInfo chapterInfo;

	/// <summary>
	/// Builds the context and opens the prefab by name. The instance's Show() override then runs
	/// with that context.
	/// </summary>
	public static void Show(int chapter, bool isStart, float delay, InHouseAdLargeImg inHouseAdLargeImg)
	{
		CaseInfoDialogContext dialogContext = new CaseInfoDialogContext(chapter, isStart, delay, inHouseAdLargeImg);
		DialogUtil.ShowDialogWithContext("CaseInfoDialog", dialogContext);
	}

	public override void Show()
	{
		// OnShowAnimEnd is the completion callback and PlayDelay is the start delay. Init and
		// SetContent run right after in the same call, before the animation ends.
		Show(delegate
		{
			OnShowAnimEnd();
		}, dialogContext.PlayDelay);
		Init();
		SetContent();
	}

	private void SetContent()
	{
		if (dialogContext.IsStart)
		{
			mission.SetActive(true);
			caseClosed.gameObject.SetActive(false);
			topBanner.gameObject.SetActive(false);
		}
		else
		{
			mission.SetActive(false);
			caseClosed.gameObject.SetActive(true);
			topBanner.gameObject.SetActive(true);
			fileCover.sprite = doneBackgroundSprite;
			// The passed stamp is already active from Init, so this only matters if something
			// hides it within 2 seconds.
			Timer.Schedule(2f, delegate
			{
				passed.gameObject.SetActive(true);
			}, this);
		}
		chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
		// With no chapter info, the title and clue images keep their prefab values.
		if (chapterInfo == null)
		{
			return;
		}
		tile.text = chapterInfo.Title.ToUpper();
		// Worked example with 5 images and levels of 2, 2 and 3 clues: slots 0–1 and 2–3 are
		// filled, then slot 4 takes the third level's first clue. The loop then stops, and the
		// return below skips the placeholders.
		int slot = 0;
		for (int i = 0; i < chapterInfo.LevelList.Length; i++)
		{
			LevelInfo levelInfo = chapterInfo.LevelList[i];
			// slot counts clue slots across all levels and stops at the number of clue images.
			// Extra clues are not shown.
			for (int j = 0; j < levelInfo.Clues.Length && slot < cluesImages.Length; slot++, j++)
			{
				cluesImages[slot].sprite = levelInfo.Clues[j].GetSprite();
				// At the start of a case, every found clue is passed black and 0.67 through
				// UnityUtil.SetColor.
				if (dialogContext.IsStart)
				{
					UnityUtil.SetColor(cluesImages[slot], Color.black, 0.67f);
				}
			}
		}
		// When every slot is filled there is no slot left for the empty placeholder.
		if (slot >= cluesImages.Length)
		{
			return;
		}
		// Each remaining slot gets a placeholder sprite and grows by 70×50. With 1 + 2 clues,
		// slots 3 and 4 are changed.
		for (int k = slot; k < cluesImages.Length; k++)
		{
			cluesImages[k].sprite = ((!dialogContext.IsStart) ? clueEmptySprites[1] : clueEmptySprites[0]);
			RectTransform rectTransform = cluesImages[k].GetComponent<RectTransform>();
			rectTransform.sizeDelta += new Vector2(70f, 50f);
		}
	}

	/// <summary>
	/// Runs after base Show, so the start branch overrides the zero background alpha that
	/// PlayStartAnim set. The end branch prepares the stamp at scale 3 and invisible for the
	/// punch-in in OnShowAnimEnd.
	/// </summary>
	public void Init()
	{
		if (dialogContext.IsStart)
		{
			UnityUtil.SetAlpha(background, 1f);
			return;
		}
		passed.gameObject.SetActive(true);
		UnityUtil.SetAlpha(passed, 0f);
		passed.transform.localScale = new Vector2(3f, 3f);
	}

	private void OnShowAnimEnd()
	{
		if (!dialogContext.IsStart)
		{
			Sequence sequence = DOTween.Sequence();
			sequence.Append(passed.transform.DOScale(1f, 0.1f).SetEase(Ease.Flash));
			sequence.Join(passed.DOFade(1f, 0.01f).SetEase(Ease.Flash));
		}
		BlinkContinueButton();
	}

	/// <summary>
	/// Expects a CanvasGroup on the button. One loop lasts 2.4s: fade in 1s, hold 0.2s, fade to 0.1
	/// over 1s, hold 0.2s. It repeats forever and ignores timeScale.
	/// </summary>
	private void BlinkContinueButton()
	{
		CanvasGroup btnCanvas = continueButton.GetComponent<CanvasGroup>();
		Sequence sequence = DOTween.Sequence();
		sequence.Append(btnCanvas.DOFade(1f, 1f));
		sequence.AppendInterval(0.2f);
		sequence.Append(btnCanvas.DOFade(0.1f, 1f));
		sequence.AppendInterval(0.2f);
		sequence.SetLoops(-1);
		sequence.SetUpdate(true);
	}

	public void OnContinueClick()
	{
		// The next step runs only after the close animation. At the end of a case it opens
		// WinDialog with this chapter's id and level count. At the start it resumes the game.
		Close(delegate
		{
			if (!dialogContext.IsStart)
			{
				DialogUtil.ShowDialogWithContext("WinDialog", new WinDialogContext(chapterInfo.Id, chapterInfo.LevelList.Length, null, true, dialogContext.InHouseAdLargeImg));
			}
			else
			{
				GameEvents.GameResumeEvent.Invoke();
			}
		});
	}

	/// <summary>
	/// Returning true stops TryCloseDialog from popping or closing this dialog. Back leaves for the
	/// level list instead.
	/// </summary>
	protected override bool HandleBackEvent()
	{
		OnLevelListClicked();
		return true;
	}

	public void OnLevelListClicked()
	{
		SceneNavigator.GotoLevelList();
		SoundManager.ClickSound();
	}
}
public partial class EnergyDialog : Dialog
{
	[SerializeField] private RectTransform normalPanel;

	[SerializeField] private RectTransform normalPanelBg;

	[SerializeField] private RectTransform unlimitePanel;

	[SerializeField] private RectTransform buttonsGroup;

	[SerializeField] private Text countDownText;

	[SerializeField] private Text descText;

	[SerializeField] private Text energyText;

	[SerializeField] private Text fillCountText;

	[SerializeField] private Text fillCostText;

	[SerializeField] private Text tipText;

	[SerializeField] private Button coinButton;

	[SerializeField] private Button videoButton;

	[SerializeField] private Button closeButton;

	[SerializeField] private RewardedAdButton adButton;

	private float deltaHeight;

	private bool isInfinteLives;

	private float time;

	private bool isRewarded;

	private bool isClickVideoBtn;

	public EnergyDialog()
	{
		// Used by SetHeightOnLivesIsFull: the background shrinks by 500 and each half-step is 250.
		deltaHeight = 500f;
	}

	/// <summary>
	/// Runs only during timed infinite lives. When the remaining time reaches 0 or less, countdown
	/// updates stop.
	/// </summary>
	private void Update()
	{
		if (isInfinteLives)
		{
			Debug.Log(time);
			time = UserStrategy.GetInfiniteLifeEndTime() - Utils.TimeUtil.GetCurentUnixTimeStamp();
			countDownText.text = Utils.TimeUtil.TimeFormatInMinSec((int)time);
			if (time <= 0f)
			{
				isInfinteLives = false;
			}
		}
	}

	/// <summary>
	/// Three display states are possible: permanent infinite lives, timed infinite lives with a
	/// countdown, or the normal refill panel. In the normal panel, a count strictly between 0 and
	/// the maximum leaves buttonsGroup as the prefab set it.
	/// </summary>
	public override void Show()
	{
		base.Show();
		if (WalletManager.Instance.HeartsInfinite)
		{
			normalPanel.gameObject.SetActive(false);
			unlimitePanel.gameObject.SetActive(true);
			countDownText.gameObject.SetActive(false);
			descText.text = "You have unlimited lives";
		}
		else if (UserStrategy.IsInfiniteLifeTime())
		{
			normalPanel.gameObject.SetActive(false);
			unlimitePanel.gameObject.SetActive(true);
			countDownText.gameObject.SetActive(true);
			descText.text = "You have unlimited lives for";
			isInfinteLives = true;
		}
		else
		{
			normalPanel.gameObject.SetActive(true);
			unlimitePanel.gameObject.SetActive(false);
			if (WalletManager.Instance.Hearts <= 0)
			{
				buttonsGroup.gameObject.SetActive(true);
			}
			else if (WalletManager.Instance.Hearts >= WalletManager.MaxHeartCount)
			{
				buttonsGroup.gameObject.SetActive(false);
				SetHeightOnLivesIsFull();
			}
		}
		// These listeners are removed in OnDestroy. Each Show call adds another registration.
		Reg.EventDispatcher.AddEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
		Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
		Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
		GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);
		UpdateEnergyCount(WalletManager.Instance.Hearts);
		// Until the relive ad is ready, the button shows a loading state and a load is requested.
		// OnVideoLoaded clears the loading state.
		if (AppRewardAd.Relive.IsLoadedWhenShow())
		{
			adButton.ShowLoading(false);
		}
		else
		{
			adButton.ShowLoading(true);
			AppRewardAd.Relive.LoadAd();
		}
	}

	private void OnDestroy()
	{
		Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
		GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
	}

	private void UpdateEnergyCount(int energy)
	{
		energyText.text = energy.ToString();
		// The fill count and cost read the wallet's current hearts, not the energy argument. With
		// 2 of 5 hearts, it shows +3 and a cost of three times EnergyCost.
		fillCountText.text = $"+{WalletManager.MaxHeartCount - WalletManager.Instance.Hearts}";
		fillCostText.text = GetCurrentCost().ToString();
		if (energy == WalletManager.MaxHeartCount)
		{
			tipText.text = "LIVES ARE FULL";
			coinButton.gameObject.SetActive(false);
			videoButton.gameObject.SetActive(false);
			closeButton.gameObject.SetActive(true);
		}
	}

	private int GetCurrentCost()
	{
		return WalletManager.EnergyCost * (WalletManager.MaxHeartCount - WalletManager.Instance.Hearts);
	}

	private void OnVideoReward(AppEvent<string> evt)
	{
		isRewarded = true;
	}

	private void OnVideoLoaded(AppEvent evt)
	{
		adButton.ShowLoading(false);
	}

	/// <summary>
	/// The reward event only sets a flag. Granting waits for the ad to close, and then it adds a
	/// heart, restarts the current level and closes this dialog. isClickVideoBtn is reset on every
	/// close so the button can be used again.
	/// </summary>
	private void OnVideoClosed(AppEvent evt)
	{
		if (isRewarded)
		{
			isRewarded = false;
			WalletManager.Instance.AddHearts(1);
			SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
			Close();
		}
		isClickVideoBtn = false;
		adButton.ShowLoading(!AppRewardAd.Relive.IsLoaded());
	}

	public void OnVideoAdClicked()
	{
		// The flag blocks a second ShowAd call while an ad is already playing.
		if (!isClickVideoBtn && AppRewardAd.Relive.IsLoadedWhenShow())
		{
			isClickVideoBtn = true;
			AppRewardAd.Relive.ShowAd();
		}
	}

	/// <summary>
	/// Does nothing when hearts are full. When coins are short, ShopDialog opens on top and this
	/// dialog stays open. Coins are consumed before hearts are refilled.
	/// </summary>
	public void OnRefillClicked()
	{
		if (!WalletManager.Instance.IsHeartsFull())
		{
			if (WalletManager.Instance.Coins < GetCurrentCost())
			{
				DialogUtil.ShowDialog("ShopDialog");
				return;
			}
			WalletManager.Instance.ConsumeCoins(GetCurrentCost());
			WalletManager.Instance.RefillHearts();
		}
	}

	/// <summary>
	/// The background shrinks by deltaHeight and moves up by half of it, while the panel moves down
	/// by half, to fill the space of the hidden buttons.
	/// </summary>
	public void SetHeightOnLivesIsFull()
	{
		normalPanelBg.sizeDelta = new Vector2(normalPanelBg.sizeDelta.x, normalPanelBg.sizeDelta.y - deltaHeight);
		Vector2 bgPosition = normalPanelBg.anchoredPosition;
		normalPanelBg.anchoredPosition = new Vector2(bgPosition.x, bgPosition.y + deltaHeight / 2f);
		Vector2 panelPosition = normalPanel.anchoredPosition;
		normalPanel.anchoredPosition = new Vector2(panelPosition.x, panelPosition.y - deltaHeight / 2f);
	}
}
public partial class FailureDialog : Dialog<FailureDialogContext>
{
	[SerializeField] private Text titleText;

	[SerializeField] private RawImage panelImage;

	[SerializeField] private Text energyCount;

	[SerializeField] private Text energyCountAnim;

	[SerializeField] private Image energyImg;

	[SerializeField] private Image infiniteImg;

	[SerializeField] private CanvasGroup heartGroup;

	[SerializeField] private Button btn1;

	[SerializeField] private Button addTimeButton;

	[SerializeField] private Image addTimeLoading;

	[SerializeField] private Image addTimeVideo;

	private bool isRewarded;

	private bool isClickVideoBtn;

	public override void Show()
	{
		base.Show();
		if (AdinCube.Interstitial.IsReady())
		{
			AdinCube.Interstitial.Show();
		}
		// The listener is registered before ConsumeHeart below, so any EnergyChangeEvent raised by
		// that call reaches OnEnergyChange.
		RegEvents();
		// This is an exact float comparison: a 1024×768 screen gives exactly 0.75 and gets the
		// smaller, shifted panel.
		if ((float)Screen.width / (float)Screen.height == 0.75f)
		{
			panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(panel.GetComponent<RectTransform>().anchoredPosition.x, 195f);
			panel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		}
		energyCount.text = $"{WalletManager.Instance.Hearts}";
		bool isAdLoaded = AppRewardAd.MoreTime.IsLoadedWhenShow();
		addTimeButton.interactable = isAdLoaded;
		addTimeLoading.gameObject.SetActive(!isAdLoaded);
		addTimeVideo.gameObject.SetActive(isAdLoaded);
		infiniteImg.gameObject.SetActive(WalletManager.Instance.IsHeartsInfinite());
		// Hearts fade in over 1s. The first button starts invisible and fades in over 0.3s after a
		// 0.8s delay.
		CustomUtil.SetGroupAlpha(heartGroup.gameObject, 0f);
		CustomUtil.DoGroupFade(heartGroup.gameObject, 1f, 1f);
		CustomUtil.SetGroupAlpha(btn1.gameObject, 0f);
		Timer.Schedule(0.8f, delegate
		{
			CustomUtil.DoGroupFade(btn1.gameObject, 1f, 0.3f);
		}, this);
		Animator animator = energyImg.GetComponent<Animator>();
		if (animator && WalletManager.Instance.IsHeartsInfinite())
		{
			animator.enabled = false;
		}
		// Every time this dialog is shown, a heart is consumed. When ConsumeHeart returns 0 and
		// lives are not infinite, EnergyDialog opens on top of this one.
		if (WalletManager.Instance.ConsumeHeart() == 0 && !WalletManager.Instance.IsHeartsInfinite())
		{
			DialogUtil.ShowDialog("EnergyDialog");
		}
		if (dialogContext.StoryId > 0)
		{
			ShowFailCharacter();
		}
		titleText.text = LevelManager.Instance.GetRandomFailureTitle();
	}

	private void ShowFailCharacter()
	{
		panelImage.texture = StoryAssetsManager.Instance.GetStoryFailCharacter(dialogContext.StoryId);
		panelImage.SetNativeSize();
	}

	private void OnDestroy()
	{
		UnRegEvents();
	}

	protected override bool HandleBackEvent()
	{
		OnLevelListClicked();
		return true;
	}

	public void OnLevelListClicked()
	{
		SceneNavigator.GotoLevelList();
		SoundManager.ClickSound();
	}

	public void OnTryAgain()
	{
		SoundManager.ClickSound();
		// Without hearts and without infinite lives, the player is sent to EnergyDialog instead of
		// restarting the level.
		if (WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite())
		{
			DialogUtil.ShowDialog("EnergyDialog");
		}
		else
		{
			SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
		}
	}

	public void OnEnergyChange(int energy)
	{
		// After 0.6s, the old count moves to the animation label, which drops to y -160 and fades
		// out over 1s. The new count fades in from 0.3s for 0.6s.
		Timer.Schedule(0.6f, delegate
		{
			energyCountAnim.text = energyCount.text;
			energyCountAnim.gameObject.SetActive(true);
			energyCount.text = $"{energy}";
			UnityUtil.SetAlpha(energyCount, 0f);
			DOTween.Sequence().Append(energyCountAnim.GetComponent<RectTransform>().DOAnchorPosY(-160f, 1f).SetEase(Ease.OutCirc))
				.Join(energyCountAnim.DOFade(0f, 1f).SetEase(Ease.OutCirc))
				.Insert(0.3f, energyCount.DOFade(1f, 0.6f));
		}, this);
		if (WalletManager.Instance.IsHeartsInfinite())
		{
			infiniteImg.gameObject.SetActive(true);
		}
	}

	public void OnExtraTimeBtnClick()
	{
		VideoController.Instance.TryLookVideo(AppRewardAd.MoreTime);
	}

	private void RegEvents()
	{
		GameEvents.EnergyChangeEvent.AddListener(OnEnergyChange);
	}

	private void UnRegEvents()
	{
		GameEvents.EnergyChangeEvent.RemoveListener(OnEnergyChange);
	}

	private void OnVideoReward(AppEvent<string> evt)
	{
		isRewarded = true;
	}

	private void OnVideoLoaded(AppEvent evt)
	{
		if (!isClickVideoBtn && !isRewarded)
		{
			addTimeButton.interactable = true;
		}
	}

	private void OnVideoClosed(AppEvent evt)
	{
		if (isRewarded)
		{
			isRewarded = false;
			Close();
			WalletManager.Instance.AddHearts(1);
			GameEvents.GameAddTimeEvent.Invoke(60f);
		}
	}
}
public partial class GetCoinsDialog : Dialog
{
	[SerializeField] private GameObject checkedObject;

	private bool isChecked;

	public GetCoinsDialog()
	{
		// The "don't show again" option starts checked.
		isChecked = true;
	}

	public override void Show()
	{
		base.Show();
		// This pauses gameplay. The base dialog tweens still run because they ignore timeScale.
		Time.timeScale = 0f;
	}

	public void OnWatchClicked()
	{
		AppRewardAd.Hint.ShowAd();
		Close();
		// The preference is saved only when the box is still checked at the time Watch is clicked.
		if (isChecked)
		{
			ConfigController.SetGetCoinsDontShowAgain();
		}
	}

	public void OnCheckClicked()
	{
		isChecked = !isChecked;
		checkedObject.SetActive(isChecked);
	}

	/// <summary>
	/// The back-button path in TryCloseDialog also reaches this override, because Close() is
	/// virtual. timeScale is restored before the close animation, and the resume event fires only
	/// after it.
	/// </summary>
	public override void Close()
	{
		Time.timeScale = 1f;
		base.Close(delegate
		{
			GameEvents.GameResumeEvent.Invoke();
		});
	}
}
