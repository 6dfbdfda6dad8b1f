using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes scenes. Lives on a kept object with the other managers, so the cover and the level
/// transition stay on screen while the scene beneath them is replaced.
/// </summary>
public class TransitionHelper : MonoSingleton<TransitionHelper>
{
    /// <summary>
    /// How long the cover takes to fade off a newly loaded page.
    /// </summary>
    public const float PageTransitionDuration = 0.5f;

    [SerializeField] private CanvasGroup fader;
    [SerializeField] private LevelTransition levelTransitionPrefab;

    protected override void Awake()
    {
        base.Awake();
        fader.alpha = 0f;
        fader.blocksRaycasts = false;
    }

    /// <summary>
    /// Loads the scene at once. With fade the new page starts covered and the cover fades away
    /// over PageTransitionDuration, taking taps until it is gone.
    /// </summary>
    public void DoTransition(string sceneName, bool fade)
    {
        // Every dialog goes with the old scene.
        Dialog.ClearAllDialogs();
        SceneManager.LoadScene(sceneName);
        if (fade)
        {
            fader.alpha = 1f;
            fader.blocksRaycasts = true;
            fader.DOFade(0f, PageTransitionDuration).SetUpdate(true).OnComplete(() =>
            {
                fader.blocksRaycasts = false;
            });
        }
    }

    /// <summary>
    /// Shows the level transition first, loads the scene beneath it once it is up, then lets it
    /// play its gone animation and removes it.
    /// </summary>
    public void DoTransitionForLevel(string sceneName, bool fade)
    {
        LevelTransition transition = Instantiate(levelTransitionPrefab, transform);
        Timer.ScheduleRealtime(PageTransitionDuration, () =>
        {
            DoTransition(sceneName, fade);
            transition.PlayGoneAnim(() =>
            {
                Destroy(transition.gameObject);
            });
        }, transition);
    }
}
