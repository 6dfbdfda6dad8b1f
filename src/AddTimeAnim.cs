/*
 * Pops up a "+Ns" label under the given parent, slides it 300 units down over one second, fades it
 * out over a second, then destroys it and runs the callback. Show loads and instantiates the
 * prefab and hands it to Play, which builds the tween sequence.
 */
using System;
using DG.Tweening;
using UnityEngine;

public partial class AddTimeAnim: MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Text addTimeText;

    public static void Show(Transform parent, float extraTime, Action onComplete)
    {
        var prefab = Resources.Load<GameObject>("Prefabs/AddTime");
        prefab = Instantiate(prefab, parent);
        var addTimeUi = prefab.GetComponent<AddTimeAnim>();
        addTimeUi.Play(extraTime, onComplete);
    }

    private void Play(float extraTime, Action onComplete)
    {
        // An extraTime of 5 shows "+5s"; 2.5 shows "+2.5s".
        addTimeText.text = string.Format("+{0}s", extraTime);
        CustomUtil.SetGroupAlpha(gameObject, 1);
        var rectTransform = GetComponent<RectTransform>();
        var originY = rectTransform.anchoredPosition.y;
        // This writes back the same y, so the drop starts from the prefab's own laid-out position
        // and ends 300 units below it.
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, originY);
        var seq = DOTween.Sequence();
        seq.Append(rectTransform.DOAnchorPosY(originY - 300, 1));
        seq.Append(CustomUtil.DoGroupFade(gameObject, 0, 1));
        // The callback runs after Destroy is requested.
        seq.OnComplete(() =>
        {
            Destroy(gameObject);
            if(onComplete != null)
                onComplete();
        });
    }
}
