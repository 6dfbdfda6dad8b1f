/*
 * A prize wheel dialog: nine item slots are built from a weighted, shuffled prize list with an
 * empty entry fixed at the centre, and a highlight steps around the eight outer slots until it
 * stops on a randomly drawn target. Show builds the items, zeroes Time.timeScale and starts the
 * first spin, so Update measures its steps with realtimeSinceStartup. When the highlight stops,
 * OnSpinStopped schedules GetReward, which pays out the prize and gives it zero chance.
 * AfterGetReward then offers one more spin, an OK button or an immediate close. A second spin runs
 * only after a "doubleVideoRewarded" event followed by "doubleVideoClosed".
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class SpinRewardDialog : Dialog<SpinRewardDialogContext>
{
    /// <summary>
    /// Parent of the whole dialog; Show scales it from zero when PopupWithAnimation is set.
    /// </summary>
    [SerializeField] private Transform dialogContainer;
    [SerializeField] private Transform contentTransform;
    [SerializeField] private SpinRewardItem itemPrefab;
    [SerializeField] private Button spinButton;
    [SerializeField] private Button spinOK;
    [SerializeField] private Image loadingImage;
    [SerializeField] private Image videoIconImage;

    /// <summary>
    /// Nine entries once GenerateItemValues has run, with index i describing items[i]; GetReward
    /// zeroes an entry's chance after paying it.
    /// </summary>
    private List<SpinRewardItemValue> itemValues;
    private List<SpinRewardItem> items;
    /// <summary>
    /// Maps step positions to item indices so the highlight walks around the border and never lands
    /// on CenterIndex.
    /// </summary>
    private List<int> indexSortList;
    private int selectedItemIndex;
    /// <summary>
    /// Position in indexSortList; selectedItemIndex is the item index it maps to.
    /// </summary>
    private int selectedSortItemIndex;
    private int spinTargetIndex;
    /// <summary>
    /// Highlight steps taken in the current spin; Update uses it to slow the wheel and to decide
    /// when it may stop.
    /// </summary>
    private int switchCount;
    /// <summary>
    /// Completed spins for this dialog; GetReward offers another spin only while it is below 2.
    /// </summary>
    private int spinTimes;
    private float switchDuration;
    private float lastTime;
    private bool isSpinning;
    private bool isRewarded;

    public override void Show()
    {
        base.Show();

        GenerateItemValues();
        GenerateItems();

        if (dialogContext.PopupWithAnimation)
        {
            // Vector3.forward is (0, 0, 1), so the panel starts with zero width and height and
            // OutBack grows it past full size before settling.
            dialogContainer.localScale = Vector3.forward;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
            // Update independence is required because timeScale is set to 0 below, which would
            // otherwise freeze the tween.
            sequence.SetUpdate(true);
        }

        // Seeding lastTime here makes Update wait one full switchDuration before the first step.
        lastTime = Time.realtimeSinceStartup;
        Time.timeScale = 0;
        Spin();

        // Ad listeners are added only when another spin may be offered; OnDestroy checks the same
        // condition before removing them.
        if (dialogContext != null && !dialogContext.DisableSpinAgain)
        {
            Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
            Reg.EventDispatcher.AddEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
            Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
        }
    }

    private void OnDestroy()
    {
        if (dialogContext != null && !dialogContext.DisableSpinAgain)
        {
            Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
            Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
            Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
        }
    }

    /// <summary>
    /// Starting wait between highlight steps, in real-time seconds; SpinToItem restores it at the
    /// start of every spin.
    /// </summary>
    static float DURATION = 0.08F;
    static int CenterIndex = 4;

    public SpinRewardDialog()
    {
        // Starting at -1 means the first SelectItem(selectedSortItemIndex + 1) call lands on sort
        // position 0, which is item 0.
        selectedItemIndex = -1;
        selectedSortItemIndex = -1;
        switchDuration = DURATION;
        // Read as a 3-by-3 grid in row order: top row left to right, then the right column, the
        // bottom row right to left and the left column, leaving out the centre index 4.
        indexSortList = new List<int>
        {
            0, 1, 2,
            5,
            8, 7, 6,
            3
        };
    }

    void Update()
    {
        if (isSpinning)
        {
            float now = Time.realtimeSinceStartup;
            float elapsed = now - lastTime;
            // Each step waits switchDuration seconds. Steps 0 to 25 follow 0.08 s waits. From step
            // 25 on, each step adds 0.025 s to the next wait, so the wait after step 35 is 0.355
            // s.
            if (elapsed >= switchDuration)
            {
                SelectItem(selectedSortItemIndex + 1);
                lastTime = Time.realtimeSinceStartup;

                if (switchCount > 24)
                {
                    switchDuration += 0.025F;
                }

                // The wheel may stop only after step 35, and then only on the target, so it keeps
                // circling, slowing each step, until the highlight reaches spinTargetIndex.
                if (switchCount > 34 && selectedItemIndex == spinTargetIndex)
                {
                    isSpinning = false;
                    OnSpinStopped();
                }

                switchCount++;
            }
        }
        else
        {
            // Keeping lastTime current while idle means the next spin measures its first step from
            // when it started.
            lastTime = Time.realtimeSinceStartup;
        }
    }

    void GenerateItemValues()
    {
        // Coin weights add up to 50; with all three heart entries allowed the total is 100. The
        // Random entry weighs 0, so Spin never draws it.
        itemValues = new List<SpinRewardItemValue>
        {
            new SpinRewardItemValue { itemType = SpinRewardItemType.Coin, itemValue = 100, chance = 10f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Coin, itemValue = 200, chance = 33f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Coin, itemValue = 300, chance = 5f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Coin, itemValue = 500, chance = 2f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Heart, itemValue = 1, chance = GetHeartChance(1) },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Heart, itemValue = 2, chance = GetHeartChance(2) },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Heart, itemValue = -1, chance = GetHeartChance(-1) },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Random, itemValue = 0, chance = 0f }
        };

        itemValues.Shuffle();

        // insert empty item to center
        var empty = new SpinRewardItemValue { itemType = SpinRewardItemType.Empty, itemValue = 0, chance = 0 };
        // Inserting after the shuffle puts the empty entry at index 4 every time and shifts the
        // later entries up by one, so the list matches the nine slots.
        itemValues.Insert(CenterIndex, empty);
    }

    private float GetHeartChance(int addHeart)
    {
        // infinite
        if (WalletManager.Instance.IsHeartsInfinite())
        {
            return 0f;
        }

        // hearts can't exceed 5
        int hearts = WalletManager.Instance.Hearts;
        // Only gains are capped: with 4 hearts and a maximum of 5, adding 2 gives 6 and zero
        // chance, while the -1 entry still gets 10.
        if (addHeart > 0 && hearts + addHeart > WalletManager.MaxHeartCount)
        {
            return 0f;
        }

        switch (addHeart)
        {
            case 1: return 30f;
            case 2: return 10f;
            case -1: return 10f;
        }

        return 0f;
    }

    void GenerateItems()
    {
        items = new List<SpinRewardItem>();

        // Items are created in list order, so items[i] always shows itemValues[i].
        for (int i = 0; i < itemValues.Count; ++i)
        {
            SpinRewardItemValue itemValue = itemValues[i];
            SpinRewardItem item = Instantiate(itemPrefab, contentTransform);
            item.SetItemValue(itemValue);
            items.Add(item);
        }
    }

    void SelectItem(int index)
    {
        // The modulo wraps the walk: position 7 (item 3) is followed by position 8 % 8 = 0, which
        // is item 0 again.
        selectedSortItemIndex = index % indexSortList.Count;
        selectedItemIndex = indexSortList[selectedSortItemIndex];

        for (int i = 0; i < items.Count; i++)
        {
            // The centre item is never highlighted or unhighlighted.
            if (i == CenterIndex)
            {
                continue;
            }
            items[i].SetHilightShowing(i == selectedItemIndex);
        }

        SoundManager.SpinSound();
    }

    void SpinToItem(int index)
    {
        switchCount = 0;
        spinTargetIndex = index;
        switchDuration = DURATION;
        isSpinning = true;
    }

    void OnSpinStopped()
    {
        items[selectedItemIndex].SetSelected();
        // The reward is paid half a second of real time after the stop; a timer running on scaled
        // time would stall while timeScale is 0.
        Timer.ScheduleRealtime(0.5f, GetReward, this);

        SoundManager.SpinFinishSound();
    }

    int GetItemTypeIndex()
    {
        return 0;
    }

    void Spin()
    {
        // The spin button stays hidden until AfterGetReward decides whether to offer another spin.
        spinButton.gameObject.SetActive(false);

        int targetIndex = 0;

        if (dialogContext.IsGuideSpin)
        {
            targetIndex = GetItemTypeIndex();
        }
        else
        {
            // This is a weighted draw. Walk the list and subtract each chance until the remaining
            // point falls inside one. Example: total 100, point 45, chances 10, 33, 5 in that
            // order: 45-10=35, 35-33=2, and 2 < 5 picks the third entry.
            float total = 0f;
            foreach (SpinRewardItemValue itemValue in itemValues)
                total += itemValue.chance;

            float randomPoint = Random.Range(0f, total);

            for (int i = 0; i < itemValues.Count; i++)
            {
                SpinRewardItemValue itemValue = itemValues[i];
                // The empty centre entry is skipped outright. A zero-chance entry can never be
                // picked, because the point is only reduced when it is at least the chance, so it
                // never goes below zero.
                if (itemValue.itemType == SpinRewardItemType.Empty)
                {
                    continue;
                }
                else if (randomPoint < itemValue.chance)
                {
                    targetIndex = i;
                    break;
                }
                else
                {
                    randomPoint -= itemValue.chance;
                }
            }
        }

        // Counted before spinning, so GetReward sees 1 after the first spin and 2 after the
        // second.
        spinTimes += 1;
        SpinToItem(targetIndex);
    }

    public void OnSpinClicked()
    {
        // The highlighted winner is reset before the ad. The new spin starts only when
        // OnVideoReward and then OnVideoClosed arrive.
        items[selectedItemIndex].Reset();
        VideoController.Instance.TryLookVideo(AppRewardAd.Double);
        PlatformUtils.ReportRealTimeEvent("winpage_reward", "spin_again", "click");
    }

    void GetReward()
    {
        // Guards the case where no item has been selected yet (index -1).
        if (selectedItemIndex < 0 || selectedItemIndex >= itemValues.Count)
        {
            return;
        }

        // Setting its chance to zero and writing it back keeps the next Spin from drawing the same
        // prize.
        SpinRewardItemValue itemValue = itemValues[selectedItemIndex];
        // make it can't be selected again
        itemValue.chance = 0f;
        itemValues[selectedItemIndex] = itemValue;

        // Another spin is offered only when the context allows it and only one spin has run so
        // far. Otherwise a coin prize leaves an OK button to close with, while a heart prize
        // closes the dialog at once.
        bool isDelayClose = false;

        // if video is failed, it can't spin again
        bool isSpinAgain = !dialogContext.DisableSpinAgain && spinTimes < 2;

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1f);

        {
            switch (itemValue.itemType)
            {
                case SpinRewardItemType.Coin:
                    {
                        // Without a further spin, a coin win keeps the dialog open so it stays
                        // visible while coins are added.
                        if (!isSpinAgain)
                        {
                            isDelayClose = true;
                        }

                        AddCoinsAnimation.AddCoins(itemValue.itemValue, items[selectedItemIndex].transform.position, true);
                        AfterGetReward(isSpinAgain, isDelayClose);
                        break;
                    }
                case SpinRewardItemType.Heart:
                    {
                        // The -1 heart entry grants infinite lives instead of hearts and opens the
                        // gift reminder dialog.
                        if (itemValue.itemValue == -1)
                        {
                            GiftRemindDialogContext context = new GiftRemindDialogContext(true);
                            DialogUtil.ShowDialogWithContext("GiftRemindDialog", context);
                            UserStrategy.AddInfiniteLifeEndTime();
                        }
                        else if (itemValue.itemType > 0) {
                            AddHeartsAnimation.AddHearts(itemValue.itemValue, items[selectedItemIndex].transform.position, false);
                        }

                        AfterGetReward(isSpinAgain, isDelayClose);
                        break;
                    }
                default:
                    break;
            }
        }
    }

    private void AfterGetReward(bool canSpinAgain, bool isDelayClose)
    {
        // The spin-again button stays disabled, with the loading image showing, until the Double
        // ad reports loaded; OnVideoLoaded then enables it.
        if (canSpinAgain)
        {
            spinButton.gameObject.SetActive(true);
            // Reads the current ad state so the button works at once when an ad is already loaded.
            bool loaded = AppRewardAd.Double.IsLoadedWhenShow();
            spinButton.interactable = loaded;
            loadingImage.gameObject.SetActive(!loaded);
            videoIconImage.gameObject.SetActive(loaded);
        }
        else if (isDelayClose)
        {
            spinOK.gameObject.SetActive(true);
        }
        else
        {
            Close();
        }
    }


    private void OnVideoLoaded(AppEvent evt)
    {
        // Load events that arrive while the button is hidden are ignored, so it is never enabled
        // before a prize has been paid.
        if (spinButton.gameObject.activeSelf)
        {
            spinButton.interactable = true;
            loadingImage.gameObject.SetActive(false);
            videoIconImage.gameObject.SetActive(true);
        }
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        // Only marks the reward; the spin waits until the ad closes so it does not run behind the
        // ad.
        isRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // The flag is cleared before spinning, so a close without a new reward event cannot start
        // another spin.
        if (isRewarded)
        {
            isRewarded = false;
            Spin();
        }
    }
}
