/*
 * Lazily created singleton that loads the author, level and chapter tables from JSON resources and
 * tracks the player's progress through chapters and levels. On construction it loads the
 * configuration first and then restores progress from PlayerPrefs. Win advances the current level
 * or chapter and records how far the player has passed. The SetCurrent methods are used for direct
 * jumps. Chapters are keyed by their 1-based order, and levels are addressed within a chapter by
 * their 1-based order. The lookup helpers turn those numbers into ChapterInfo and LevelInfo
 * objects and GameSession instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class LevelManager
{
    private static LevelManager instance;

    /// <summary>
    /// levelInfos is keyed by level id; chapterInfos is keyed by chapter order starting at 1, as
    /// assigned in ChapterInfo.ParseChapterInfo.
    /// </summary>
    public Dictionary<int, LevelInfo> levelInfos = new Dictionary<int, LevelInfo>();
    public Dictionary<int, ChapterInfo> chapterInfos = new Dictionary<int, ChapterInfo>();

    public int LevelCount { get; private set; }

    public int PassedLevel { get; private set; }

    public int CurrentLevel { get; private set; }

    public int ChapterCount { get; set; }

    public int CurrentChapter { get; private set; }

    public int PassedChapter { get; private set; }

    private string[] failureTitles;
    private string[] winTitles;

    /// <summary>
    /// Built on first access and kept for the life of the manager; WinTitles follows the same
    /// pattern.
    /// </summary>
    private string[] FailureTitles {
        get {
            if (failureTitles == null) {
                failureTitles = new string[] {
                    "Why don't you believe me?",
                    "I’m concentrated on our love. OK?",
                    "How can I fall in love with others?",
                    "Is our love so fragile?",
                    "We're gonna be together forever!",
                    "You do me wrong.",
                    "I am so upset!",
                    "You should apologize to me!",
                    "I can't betray our feelings.",
                    "Leave me alone!"
                };
            }
            return failureTitles;
        }
    }

    private string[] WinTitles {
        get {
            if (winTitles == null) {
                winTitles = new string[] {
                    "I wouldn't lie to you again!",
                    "Please forgive me!",
                    "I am so sorry.",
                    "It's all my fault.",
                    "My darling, I’m wrong.",
                    "I feel very guilty.",
                    "Sorry, I hurt your heart.",
                    "Take a chance on me!",
                    "Give me one more chance.",
                    "Can we be as close as ever?",
                    "I won't betray our love again.",
                    "All explanations are pale.",
                    "I didn't do it on pupose.",
                    "Don't get angry, please!",
                    "I sincerely apologize to you!"
                };
            }
            return winTitles;
        }
    }

    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Progress defaults are current chapter 1, level 1, with nothing passed when no saved keys
    /// exist.
    /// </summary>
    private LevelManager()
    {

        LoadLevelConfig();

        PassedLevel = PlayerPrefs.GetInt("passed_lvl");
        CurrentLevel = PlayerPrefs.GetInt("current_lvl", 1);

        PassedChapter = PlayerPrefs.GetInt("passed_chapter");
        CurrentChapter = PlayerPrefs.GetInt("current_chapter", 1);

    }

    /// <summary>
    /// The order matters: authors must load before levels so they can be attached, and levels
    /// before chapters because chapters look levels up by id.
    /// </summary>
    public void LoadLevelConfig()
    {
        Dictionary<int, AuthorInfo> authors = new Dictionary<int, AuthorInfo>();
        TextAsset jsonAuthors = Resources.Load<TextAsset>("authors");
        JSONNode jsonAuthorsRoot = JSON.Parse(jsonAuthors.text).AsArray;
        for (int i = 0; i < jsonAuthorsRoot.Count; i++)
        {
            JSONNode jsonNode = jsonAuthorsRoot[i];
            AuthorInfo info = AuthorInfo.Parse(jsonNode);
            // A later entry with the same level id replaces an earlier one.
            authors[info.LevelId] = info;
        }

        // The JSON key "levels" holds the level entries.
        TextAsset jsonLevels = Resources.Load<TextAsset>("levels");
        JSONNode jsonLevelRoot = JSON.Parse(jsonLevels.text);
        JSONArray jsonLevelList = jsonLevelRoot["levels"].AsArray;
        for (int i = 0; i < jsonLevelList.Count; i++)
        {
            JSONNode jsonLevel = jsonLevelList[i];
            LevelInfo info = LevelInfo.Parse(jsonLevel);
            if (info != null)
            {
                levelInfos[info.Id] = info;
                if (authors.ContainsKey(info.Id))
                {
                    info.Author = authors[info.Id];
                }
            }
        }

        // LevelCount counts distinct level ids, so duplicate ids in the JSON are counted once.
        this.LevelCount = levelInfos.Count;


        TextAsset jsonChapter = Resources.Load<TextAsset>("chapters");
        JSONNode jsonChapterRoot = JSON.Parse(jsonChapter.text);
        JSONArray jsonChapterList = jsonChapterRoot["chapters"].AsArray;
        for (int i = 0; i < jsonChapterList.Count; i++)
        {
            JSONNode jsonChapterNode = jsonChapterList[i];
            ChapterInfo chapterInfo = ChapterInfo.ParseChapterInfo(levelInfos, jsonChapterNode, i);
            if (chapterInfo != null)
            {
                chapterInfos[chapterInfo.Id] = chapterInfo;
            }
        }
        this.ChapterCount = chapterInfos.Count;
    }

    public string GetRandomFailureTitle()
    {
        // Random.Range with int arguments excludes the maximum, so every index from 0 to Length-1
        // can come out.
        int index = UnityEngine.Random.Range(0, FailureTitles.Length);
        return FailureTitles[index];
    }

    public string GetRandomWinTitle()
    {
        int index = UnityEngine.Random.Range(0, WinTitles.Length);
        return WinTitles[index];
    }

    public void Win()
    {
        // Passed progress only moves forward while the player is on the first unfinished chapter,
        // so replaying an earlier chapter leaves it unchanged.
        if (CurrentChapter == PassedChapter + 1 && PassedLevel < CurrentLevel)
        {
            PassedLevel = CurrentLevel;
        }

        // Example with 10 levels in chapter 1: winning level 10 with PassedChapter 0 sets
        // PassedChapter to 1, PassedLevel to 0, CurrentChapter to 2 and CurrentLevel to 1.
        if (CurrentLevel < chapterInfos[CurrentChapter].LevelList.Length)
        {
            CurrentLevel += 1;
        }
        else if (CurrentLevel == chapterInfos[CurrentChapter].LevelList.Length)
        {
            if (PassedChapter < CurrentChapter)
            {
                PassedChapter = CurrentChapter;
                PassedLevel = 0;
            }
            CurrentChapter += 1;
            // Winning the last level of the last chapter wraps play back to chapter 1.
            if (CurrentChapter > ChapterCount)
            {
                CurrentChapter = 1;
            }
            CurrentLevel = 1;
        }

        // All four progress keys are rewritten and flushed on every win.
        PlayerPrefs.SetInt("current_lvl", CurrentLevel);
        PlayerPrefs.SetInt("current_chapter", CurrentChapter);
        PlayerPrefs.SetInt("passed_lvl", PassedLevel);
        PlayerPrefs.SetInt("passed_chapter", PassedChapter);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// The chapter is applied first; each value is only written and saved when it changed.
    /// </summary>
    public void SetCurrentLevel(int chapterOrder, int levelOrder)
    {
        SetCurrentChapter(chapterOrder);

        if (CurrentLevel != levelOrder)
        {
            CurrentLevel = levelOrder;
            PlayerPrefs.SetInt("current_lvl", CurrentLevel);
            PlayerPrefs.Save();
        }
    }

    public void SetCurrentChapter(int chapterOrder)
    {
        if (CurrentChapter != chapterOrder)
        {
            CurrentChapter = chapterOrder;

            PlayerPrefs.SetInt("current_chapter", CurrentChapter);

            PlayerPrefs.Save();
        }
    }

    public GameLevel GetLevel(ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        return GameLevel.LoadLevel(chapterInfo, levelInfo);
    }

    public GameSession CreateSession(ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        return new GameSession(GetLevel(chapterInfo, levelInfo));
    }

    public ChapterInfo GetCurrentChapter()
    {
        return GetChapter(CurrentChapter);
    }

    public ChapterInfo GetChapter(int chapter)
    {
        if (chapterInfos.ContainsKey(chapter))
        {
            return chapterInfos[chapter];
        }
        return null;
    }

    /// <summary>
    /// levelOrder is 1-based, so order 1 returns LevelList[0]; anything outside 1 to Length returns
    /// null.
    /// </summary>
    public LevelInfo GetLevelInfo(ChapterInfo chapterInfo, int levelOrder)
    {
        if (levelOrder > 0 && levelOrder <= chapterInfo.LevelList.Length)
        {
            return chapterInfo.LevelList[levelOrder - 1];
        }
        return null;
    }

    public LevelInfo GetCurrentLevelInfo()
    {
        return GetLevelInfo(GetChapter(CurrentChapter), CurrentLevel);
    }

    public int GetDisplayLevel()
    {
        // Uses a stride of 10 per chapter: chapter 2, level 3 gives 13.
        return (Instance.CurrentChapter - 1) * 10 + Instance.CurrentLevel;
    }
}
