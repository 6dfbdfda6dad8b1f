/*
 * Shows one level button with its order number, locks it by chapter and level progress, and loads
 * that level when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LevelCell : MonoBehaviour
{    
    [SerializeField] private Text levelText;
    [SerializeField] private Button cellButton;
    [SerializeField] private GameObject lockedMask;

    private int chapter;
    private LevelInfo levelInfo;

	public void SetLevelInfo(int chapter, LevelInfo levelInfo)
    {
        this.chapter = chapter;
        this.levelInfo = levelInfo;
        levelText.text = string.Format("{0}",levelInfo.Order);

        bool isLocked = true;
        int passedChapter = LevelManager.Instance.PassedChapter;
        int passedLevel = LevelManager.Instance.PassedLevel;
        // Every level of a passed chapter is open. In the next chapter, levels up to passedLevel +
        // 1 are open, and any later chapter is locked. With passedChapter 2 and passedLevel 4,
        // chapter 3 levels 1 to 5 are open, level 6 is locked and chapter 4 is fully locked.
        if (chapter <= passedChapter)
        {
            isLocked = false;
        }
        else if (chapter == passedChapter + 1)
        {
            if (levelInfo.Order <= passedLevel)
            {
                isLocked = false;
            }
            else if (levelInfo.Order == passedLevel + 1)
            {
                isLocked = false;
            }
        }
        cellButton.interactable = !isLocked;
        lockedMask.SetActive(isLocked);
    }

    public void OnClick()
    {
        SceneNavigator.GotoLevel(chapter, levelInfo.Order);
    }
}
