/*
 * Holds the author credit and source URL for one level, read from one JSON entry, and derives a
 * license page link from that URL.
 */
using UnityEngine;
using SimpleJSON;
using System;

public class AuthorInfo
{
    public int LevelId { get; private set; }
    public string Author { get; private set; }
    public string Url { get; private set; }

    /// <summary>
    /// Returns null when Url is null or empty; a URL with the Pexels prefix maps to the Pexels
    /// license page, and any other URL maps to the Creative Commons Attribution 2.0 page.
    /// </summary>
    public string CCUrl
    {
        get
        {
            if (string.IsNullOrEmpty(Url))
            {
                return null;
            }

            if (Url.StartsWith("https://www.pexels.com"))
            {
                return "https://www.pexels.com/creative-commons-images/";
            }
            else
            {
                return "https://creativecommons.org/licenses/by/2.0/";
            }
        }
    }

    public static AuthorInfo Parse(JSONNode node)
    {
        int levelId = node["level"].AsInt;
        string author = node["author"];
        string url = node["url"];

        AuthorInfo info = new AuthorInfo();
        info.LevelId = levelId;
        info.Author = author;
        info.Url = url;

        return info;
    }
    public AuthorInfo()
    {
    }
}
