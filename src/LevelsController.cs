/*
 * Shows the levels of one chapter. Awake reads the chapter order from SceneNavigator so that Start
 * can fetch that chapter, set the title and instantiate one LevelCell per level under the content
 * transform, in LevelList order. Back and the back key both return to the chapter list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class LevelsController : BaseController
{
    [SerializeField] private LevelCell cellPrefab;
    [SerializeField] private Transform contentTransform;
    [SerializeField] private UnityEngine.UI.Text titleText;

    private int chapter;
    private ChapterInfo chapterInfo;
    /// <summary>
    /// Holds the spawned cells in creation order; each load starts a new list.
    /// </summary>
    private List<LevelCell> cells;

    public LevelsController()
    {
    }

    private void Awake()
    {
        this.chapter = SceneNavigator.ChapterOrder;
    }

    private void Start()
    {
        this.chapterInfo = LevelManager.Instance.GetChapter(this.chapter);
        this.titleText.text = this.chapterInfo.Title;
        this.LoadLevelCells();
    }

    private void LoadLevelCells()
    {
        this.cells = new List<LevelCell>();
        foreach (LevelInfo levelInfo in this.chapterInfo.LevelList)
        {
            LevelCell levelCell = UnityEngine.Object.Instantiate<LevelCell>(this.cellPrefab, this.contentTransform);
            levelCell.SetLevelInfo(this.chapter, levelInfo);
            this.cells.Add(levelCell);
        }
    }

    protected override bool HandleBackEvent()
    {
        this.OnBackClicked();
        return true;
    }

    public void OnBackClicked()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoChapterList();
    }
}
