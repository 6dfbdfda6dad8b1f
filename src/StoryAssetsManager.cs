/*
 * Looks up story and level assets by numeric id. Level prefabs and images come from Resources
 * paths with the id padded to three digits, and story covers come from a serialized array. Images
 * are stored as TextAssets of raw bytes, which LoadTexture2D decodes into new textures.
 */
using UnityEngine;

public partial class StoryAssetsManager : MonoSingleton<StoryAssetsManager>
{
    // One cover per story, by story id - 1.
    [SerializeField] private Texture2D[] storyCovers = new Texture2D[3];

    public PictureArea GetPictureAreaPrefab(int levelId)
    {
        // For example, level 12 loads Levels/Level_012.
        var path = string.Format("Levels/Level_{0:000}", levelId);
        var prefab = Resources.Load<PictureArea>(path);
        return prefab;
    }

    public Texture2D GetLevelPicture(int levelId)
    {
        var path = string.Format("Pictures/Pic_{0:000}", levelId);
        return LoadTexture2D(path);
    }

    public Texture2D GetStoryCover(int storyId)
    {
        // Story ids start at 1; ids outside 1 to storyCovers.Length return null.
        var index = storyId - 1;
        if (index < storyCovers.Length && index >= 0)
        {
            return storyCovers[index];
        }
        return null;
    }

    public Texture2D GetStoryClueCharacter(int storyId)
    {
        var path = string.Format("StoryUI/clue_{0:000}", storyId);
        return LoadTexture2D(path);
    }

    public Texture2D GetStoryFailCharacter(int storyId)
    {
        var path = string.Format("StoryUI/fail_{0:000}", storyId);
        return LoadTexture2D(path);
    }

    public Texture2D GetStoryWinCharacter(int storyId, bool isEndingLevel)
    {
        string path = null;
        if (isEndingLevel)
        {
            path = string.Format("Characters/Ending_{0:000}_w", storyId);
        }
        else
        {
            path = string.Format("Characters/Ending_{0:000}", storyId);
        }
        return LoadTexture2D(path);
    }

    private Texture2D LoadTexture2D(string path)
    {
        var textAsset = Resources.Load<TextAsset>(path);
        // LoadImage replaces the 2x2 placeholder size with the decoded image's size; each call
        // creates a new texture.
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(textAsset.bytes);
        return tex;
    }

}
