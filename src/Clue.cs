/*
 * Holds one clue parsed from JSON and loads its sprite by key.
 */
using UnityEngine;
using Utils;
using SimpleJSON;

public class Clue
{
    public int Order { get; private set; }

    public string Key { get; private set; }

    public string Text { get; private set; }

    public Clue()
    {

    }

    public static Clue ParseClue(JSONNode node)
    {
        Clue clue = new Clue();
        clue.Order = node["order"].AsInt;
        clue.Key = node["key"];
        clue.Text = node["text"];
        return clue;
    }

    public Sprite GetSprite()
    {
        // Loads the resource at "Clues/<Key>"; Resources.Load returns null when no sprite exists
        // there.
        return Resources.Load<Sprite>(string.Format("Clues/{0}", Key));
    }

}
