/*
 * Places a magnifier icon at a point in a picture, fades it in and keeps it circling around that
 * point until Hide is called or, with autoHide, until it fades out and destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class HintMagnifier : MonoBehaviour
{
    [SerializeField] private Image magnifier;
    // On: the magnifier hides itself after a while; off: it stays until Hide.
    [SerializeField] private bool autoHide = false;
    // Radians per second around the circle.
    [SerializeField] private float speed = 3f;
    [SerializeField] private float moveCircleWidth = 10f;
    [SerializeField] private float moveCircleHeight = 10f;
    [SerializeField] private float offsetX = 0f;
    [SerializeField] private float offsetY = 0f;

    private float timeCounter;

    public static HintMagnifier Zoom(Transform parent, Vector2 position)
    {
        var magnifier = Resources.Load<GameObject>("Prefabs/Hint/HintMagnifier");
        magnifier = Instantiate(magnifier, parent);
        var magnifierComponent = magnifier.GetComponent<HintMagnifier>();
        magnifierComponent.GetComponent<RectTransform>().anchoredPosition = position;
        return magnifierComponent;
    }

    private void Start()
    {
        Color color = magnifier.color;
        color.a = 0;
        magnifier.color = color;
        // The fade-in starts after 1s with autoHide or 0.1s without; with autoHide the icon then
        // stays 6s and fades for 0.5s, so it is destroyed about 8s after Start.
        var sequence = DOTween.Sequence().AppendInterval(autoHide ? 1f : 0.1f).Append(magnifier.DOFade(1, 0.5f));
        if (autoHide)
        {
            sequence.AppendInterval(6f).Append(magnifier.DOFade(0, 0.5f)).OnComplete(() => Destroy(gameObject));
        }
    }

    private void Update()
    {
        // With speed 3 one lap takes 2π/3 ≈ 2.1s of scaled time, and the circling stops while the
        // time scale is 0.
        timeCounter += speed * Time.deltaTime;
        PlayAnim(magnifier.GetComponent<RectTransform>(), timeCounter, moveCircleWidth, moveCircleHeight);
    }

    private void PlayAnim(RectTransform transform, float timeCounter, float circleWidth, float circleHeight)
    {
        float x = Mathf.Cos(timeCounter) * circleWidth;
        float y = Mathf.Sin(timeCounter) * circleHeight;
        // At timeCounter 0 the icon sits at (moveCircleWidth + offsetX, offsetY), then moves
        // counterclockwise on an ellipse.
        transform.anchoredPosition = new Vector2(x + offsetX, y + offsetY);
    }

    public void Hide()
    {
        magnifier.DOFade(0, 0.3f).OnComplete(() => Destroy(gameObject));
    }
}
