/*
 * Builds the chapter list on Start by creating one cell per chapter under the content transform.
 * Each cell gets its chapter info and story cover when the chapter exists, and the current
 * chapter's cell gets the highlighted frame. Back, from Escape or the button, plays the click
 * sound and returns home.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ChaptersController: BaseController
{
    [SerializeField] private ChapterCell cellPrefab;
    [SerializeField] private Transform contentTransform;
    [SerializeField] private Sprite highlightedFrame;

    private List<ChapterCell> cells;

    void Start()
    {
        LoadCells();
    }

    void LoadCells()
    {
        cells = new List<ChapterCell>();
        for (int i = 0; i < LevelManager.Instance.ChapterCount; i++)
        {
            var cell = Object.Instantiate(cellPrefab, contentTransform);
            // Chapters are numbered from 1, so loop index 0 is chapter 1; CurrentChapter is
            // compared in the same 1-based numbering.
            var chapterOrder = i + 1;
            var chapter = LevelManager.Instance.GetChapter(chapterOrder);
            // A missing chapter still gets a cell, left with the prefab's defaults.
            if (chapter != null)
            {
                var cover = StoryAssetsManager.Instance.GetStoryCover(chapter.StoryId);
                cell.SetChapterInfo(chapter, cover);
            }
            if (chapterOrder == LevelManager.Instance.CurrentChapter)
            {
                cell.SetChapterFrame(highlightedFrame);
            }
            cells.Add(cell);
        }
    }

    protected override bool HandleBackEvent()
    {
        OnBackClicked();
        // Returning true reports the back event as handled.
        return true;
    }

    public void OnBackClicked()
    {
        SoundManager.ClickSound();
        SceneNavigator.GoHome();
    }
}
