/*
 * Parses one level entry and its clues from JSON; Order and Author are filled in later by other
 * loaders.
 */
using SimpleJSON;

public class LevelInfo
{
    public int Id { get; private set; }
    public int Order { get; set; }
    public Clue[] Clues { get; private set; }
    public AuthorInfo Author { get; set; }

    public LevelInfo()
    {
    }

    /// <summary>
    /// Clues stay in JSON array order and are not sorted by their own "order" field; a missing
    /// "clues" array would fail at Count.
    /// </summary>
    public static LevelInfo Parse(JSONNode node)
    {
        int levelId = node["id"].AsInt;

        // ChapterInfo.ParseChapterInfo assigns Order and LevelManager.LoadLevelConfig assigns
        // Author after this returns.
        JSONArray jsonClues = node["clues"].AsArray;
        Clue[] cluesList = new Clue[jsonClues.Count];
        for (int i = 0; i < jsonClues.Count; i++)
        {
            JSONNode jsonClue = jsonClues[i];
            cluesList[i] = Clue.ParseClue(jsonClue);
        }

        LevelInfo info = new LevelInfo();
        info.Id = levelId;
        info.Clues = cluesList;

        return info;
    }
}
