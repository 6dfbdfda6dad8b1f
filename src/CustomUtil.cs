/*
 * Extension helpers for Unity UI: swapping the sprite on a button's child named Image, and setting
 * or DOTween-fading the alpha of a GameObject's CanvasGroup. Each assumes that child or component
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static class CustomUtil
{
    public static void SetButtonImg(this Button button, Sprite sprite)
    {
        button.transform.Find("Image").GetComponent<Image>().sprite = sprite;
    }

    public static void SetGroupAlpha(this GameObject gameObject, float alpha)
    {
        CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
        canvasGroup.alpha = alpha;
    }

    public static Tweener DoGroupFade(this GameObject gameObject, float alpha, float duration)
    {
        CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
        return ShortcutExtensions46.DOFade(canvasGroup, alpha, duration);
    }
}
