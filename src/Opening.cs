/*
 * Plays a chapter's intro. The static Show loads the chapter's prefab, instantiates it and fills
 * in the title and description. Start fades in the scene image, then shows the characters one
 * after another, each starting when the previous one finishes. After that the title drops in and
 * the dialog box unfolds, holding for 3 s. PlayOutAnim then hides everything, fades the group,
 * destroys the object and calls onComplete; OnSkip jumps straight to that exit.
 */
using UnityEngine;

using DG.Tweening;

public partial class Opening : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Text title;
    [SerializeField] private RectTransform titleRectT;
    [SerializeField] private UnityEngine.UI.Text dialogTxt;
    [SerializeField] private RectTransform dialog;
    [SerializeField] private UnityEngine.UI.Image sceneImg;
    [SerializeField] private OpeningCharacter[] characters;
    [SerializeField] private GameObject telescopePrefab;

    private ChapterInfo chapterInfo;
    private System.Action onComplete;
    private float titleInitPosY;
    // Starts before the first character; ShowCharacters advances it before each one.
    private int showCharacterIndex = -1;
    private OpeningCharacter currentCharacter;
    private bool isPlayingOutAnim;
    private bool isSkiped;

    /// <summary>
    /// Returns false and creates nothing when the chapter has no description; for example, story id
    /// 7 loads Prefabs/Opening/C007.
    /// </summary>
    public static bool Show(Transform parent, int chapter, int level, System.Action onComplete)
    {
        var chapterInfo = LevelManager.Instance.GetChapter(chapter);
        if (!string.IsNullOrEmpty(chapterInfo.Description))
        {
            var prefab = Resources.Load<GameObject>(string.Format("Prefabs/Opening/C{0:000}", chapterInfo.StoryId));
            var go = GameObject.Instantiate<GameObject>(prefab, parent);
            var opening = go.GetComponent<Opening>();
            return opening.Show(chapterInfo, level, onComplete);
        }
        return false;
    }


    private void Start()
    {
        // The title's laid-out Y is saved before PlayAnim moves it away, so DialogAnim can slide
        // it back.
        titleInitPosY = titleRectT.anchoredPosition.y;

        PlayAnim();

        if (telescopePrefab)
        {
            OpeningTelescope.Show(telescopePrefab, () => { });
        }
    }

    public bool Show(ChapterInfo chapterInfo, int level, System.Action onComplete)
    {
        this.chapterInfo = chapterInfo;
        this.onComplete = onComplete;

        title.text = chapterInfo.Title;
        dialogTxt.text = chapterInfo.Description;

        return true;
    }


    private void PlayAnim()
    {
        UnityUtil.SetAlpha(sceneImg, 0f);

        titleRectT.anchoredPosition = new Vector2(titleRectT.anchoredPosition.x, titleRectT.sizeDelta.y);
        var dialogTxtRectT = dialogTxt.GetComponent<RectTransform>();
        float dialogTextPadding = 210f;
        // After 0.1 s the box height becomes the text height plus 210; for example, text 300 tall
        // gives a box 510 tall.
        Timer.Schedule(0.1f, () =>
        {
            dialog.sizeDelta = new Vector2(dialog.sizeDelta.x, dialogTxtRectT.sizeDelta.y + dialogTextPadding);
        }, this);
        // The dialog starts collapsed vertically; DialogAnim scales it back to 1.
        dialog.localScale = new Vector2(dialog.localScale.x, 0f);

        Sequence seq = DOTween.Sequence();
        seq.Append(sceneImg.DOFade(1f, .35f));
        seq.AppendCallback(() => { ShowCharacters(DialogAnim); });
    }

    private void DialogAnim()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(titleRectT.DOAnchorPosY(titleInitPosY, .3f).SetEase(Ease.OutBack));
        seq.Append(dialog.DOScaleY(1f, .25f).SetEase(Ease.OutCubic));
        seq.AppendInterval(3f);
        seq.OnComplete(PlayOutAnim);
    }

    private void PlayOutAnim()
    {
        // Stops a second run, for example when the 3 s dialog timer ends after OnSkip has already
        // started the exit.
        if (isPlayingOutAnim)
            return;
        isPlayingOutAnim = true;

        GameEvents.OpeningOutEvent.Invoke();

        Sequence seq = DOTween.Sequence();
        seq.Append(dialog.DOScaleY(0f, .25f).SetEase(Ease.InCubic));
        seq.AppendInterval(0.1f);
        seq.Append(titleRectT.DOAnchorPosY(titleRectT.rect.height, .3f).SetEase(Ease.Flash).SetEase(Ease.InBack));
        seq.AppendCallback(HideCharacters);
        seq.AppendInterval(.65f);
        seq.Append(gameObject.DoGroupFade(0f, .8f));
        // The object is destroyed only when onComplete is set, and destruction is requested before
        // the callback runs.
        seq.OnComplete(() => {
            if (onComplete != null)
            {
                Destroy(gameObject);
                onComplete();
            }
        });
    }

    public void OnSkip()
    {
        if (isSkiped || isPlayingOutAnim)
            return;

        isSkiped = true;
        PlayOutAnim();
    }

    private void ShowCharacters(System.Action onComplete)
    {
        // After a skip the chain stops here, so DialogAnim is never reached.
        if (isSkiped)
            return;

        // Each character's completion callback re-enters here, so characters show strictly one at
        // a time; with an empty array onComplete runs at once.
        showCharacterIndex++;
        if (showCharacterIndex < characters.Length)
        {
            currentCharacter = characters[showCharacterIndex];
            currentCharacter.Show(showCharacterIndex, () => {
                ShowCharacters(onComplete);
            });
        }
        else
        {
            if (onComplete != null)
                onComplete();
        }
    }

    private void HideCharacters()
    {
        foreach (var chara in characters)
        {
            chara.PlayOutAnim(null);
        }
    }
}
