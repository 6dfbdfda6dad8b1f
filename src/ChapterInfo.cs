/*
 * Builds one chapter from a JSON entry by resolving its level ids against already-parsed LevelInfo
 * objects.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ChapterInfo
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public int StoryId { get; set; }

    public LevelInfo[] LevelList { get; set; }


    /// <summary>
    /// The chapter Id is the 1-based position in the chapters array (index 0 becomes 1), not a
    /// value read from the JSON.
    /// </summary>
    public static ChapterInfo ParseChapterInfo(Dictionary<int, LevelInfo> levelInfos, JSONNode jsonNode, int index)
    {
        int order = index + 1;
        string title = jsonNode["title"];
        string description = jsonNode["description"];
        int storyId = 0;
        // StoryId stays 0 unless "story" holds a number.
        if (jsonNode["story"].IsNumber)
        {
            storyId = jsonNode["story"].AsInt;
        }

        JSONArray levelIds = jsonNode["levels"].AsArray;
        LevelInfo[] levelList = null;
        if (levelIds != null)
        {
            levelList = new LevelInfo[levelIds.Count];
            for (int i = 0; i < levelIds.Count; i++)
            {
                int levelId = levelIds[i].AsInt;
                // Every id listed must already be a key in levelInfos, or the Dictionary indexer
                // throws KeyNotFoundException.
                levelList[i] = levelInfos[levelId];
                // The shared LevelInfo is mutated, so if a level sits in several chapters, the
                // chapter parsed last decides its Order.
                levelList[i].Order = i + 1;
            }
        }

        ChapterInfo info = new ChapterInfo();
        info.Id = order;
        info.Title = title;
        info.Description = description;
        info.StoryId = storyId;
        info.LevelList = levelList;

        return info;
    }
}
