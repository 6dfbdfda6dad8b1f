/*
 * Shows one chapter in a list with its title and cover, locks it until the chapter before it is
 * passed, and opens that chapter's level list when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ChapterCell : MonoBehaviour
{    
    [SerializeField] private Text chapterText;
    [SerializeField] private RawImage coverImage;
    [SerializeField] private Image frameImage;
    [SerializeField] private Button cellButton;
    [SerializeField] private GameObject lockedMask;

    private ChapterInfo chapterInfo;

	public void SetChapterInfo(ChapterInfo chapterInfo, Texture2D cover)
    {
        this.chapterInfo = chapterInfo;
        chapterText.text = chapterInfo.Title;

        bool isLocked = true;
        // A chapter is open when its Id is at most one past PassedChapter. With PassedChapter 2,
        // chapters 1 to 3 are open and chapter 4 is locked.
        if (LevelManager.Instance.PassedChapter + 1 >= chapterInfo.Id)
        {
            isLocked = false;
        }

        coverImage.texture = cover;
        cellButton.interactable = !isLocked;
        lockedMask.SetActive(isLocked);
    }

    public void SetChapterFrame(Sprite frameSprite)
    {
        frameImage.sprite = frameSprite;
    }

    public void OnClick()
    {
        // Relies on SetChapterInfo having run first to set chapterInfo.
        SceneNavigator.GotoLevelList(chapterInfo.Id);
    }

}
