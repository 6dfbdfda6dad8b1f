/*
 * Starts a play session for a level, with one answer slot for each difference in the level's
 * picture.
 */
using UnityEngine;
using System;

public class GameSession
{
    public GameLevel RawLevel {
        get;
        private set;
    }
    public PictureAnswer[] Answers {
        get;
        private set;
    }

    public GameSession(GameLevel level)
    {
        RawLevel = level;

        // Answers keep the order of diffItems, and each starts unmatched at that item's anchored
        // position.
        Answers = Array.ConvertAll(level.PicturePrefab.diffItems, x => new PictureAnswer(x.gameObject.GetComponent<RectTransform>().anchoredPosition));
    }

}
