/*
 * Static helpers that switch scenes through TransitionHelper, and gate entry into a level on the
 * player's hearts.
 */
using UnityEngine;

public class SceneNavigator
{
    /// <summary>
    /// Holds the chapter order the Levels scene should show; it is set just before that transition.
    /// </summary>
    public static int ChapterOrder { get; set; }

    public static void GoHome()
    {
        TransitionHelper.Instance.DoTransition("Home", true);
    }

    public static void GotoChapterList()
    {
        TransitionHelper.Instance.DoTransition("Chapters", true);
    }

    public static void GotoLevelList()
    {
        GotoLevelList(LevelManager.Instance.CurrentChapter);
    }

    public static void GotoLevelList(int chapterOrder)
    {
        ChapterOrder = chapterOrder;
        TransitionHelper.Instance.DoTransition("Levels", true);
    }

    /// <summary>
    /// Returns false and shows the energy dialog when no hearts are left and no infinite-hearts
    /// state is active. Otherwise it records the chapter and level before the scene change, so the
    /// Game scene reads the new current level. It does not spend a heart.
    /// </summary>
    public static bool GotoLevel(int chapter, int level)
    {
        if (WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite())
        {
            DialogUtil.ShowDialog("EnergyDialog");
            return false;
        }
        string sceneName = "Game";
        LevelManager.Instance.SetCurrentLevel(chapter, level);
        // Level 1 uses the plain transition and every later level uses DoTransitionForLevel.
        if (level == 1)
        {
            TransitionHelper.Instance.DoTransition(sceneName, true);
        }
        else  //其他关卡(非第一关)
        {
            TransitionHelper.Instance.DoTransitionForLevel(sceneName, true);
        }
        return true;
    }
}
