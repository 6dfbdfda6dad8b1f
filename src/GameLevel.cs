public partial class GameLevel
{
    public PictureArea PicturePrefab { get; private set; }

    public int Id { get; private set; }

    public int LevelOrder { get; private set; }

    public GameLevel()
    {
    }

    /// <summary>
    /// Copies the id and the 1-based in-chapter order from levelInfo, then fetches the picture
    /// prefab for that level id from the StoryAssetsManager singleton.
    /// </summary>
    public static GameLevel LoadLevel(ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        GameLevel rawLevel = new GameLevel();
        rawLevel.Id = levelInfo.Id;
        rawLevel.LevelOrder = levelInfo.Order;
        rawLevel.PicturePrefab = MonoSingleton<StoryAssetsManager>.Instance.GetPictureAreaPrefab(levelInfo.Id);
        return rawLevel;
    }
}
