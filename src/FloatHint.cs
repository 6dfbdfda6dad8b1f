/*
 * Spawns a hint icon from a prefab on the given canvas and flies it along a curved path to an
 * answer's position, then destroys it and reports completion.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FloatHint : MonoBehaviour
{
    public static void Show(Canvas canvas, Vector2 from, AnswerPosition answerPosition, Action onComplete)
    {
        var floatHint = Resources.Load<GameObject>("Prefabs/Hint/FloatHint");
        floatHint = Instantiate(floatHint, canvas.transform);
        floatHint.transform.position = from;

        var floatComponent = floatHint.GetComponent<FloatHint>();
        floatComponent.PlayAnim(answerPosition.Position, onComplete);
    }

    public void PlayAnim(Vector2 to, Action onComplete)
    {
        Vector3[] pathPoints = GetMovePath.GetDiamondMovePath(transform.position, to, ParticleMoveType.LeftUpSmall).ToArray();
        Image image = GetComponent<Image>();

        Sequence sequence = DOTween.Sequence();
        // The path and the shrink to 0.8 run together for 1.5s, then come a 0.15s pause and a
        // 0.35s fade, so onComplete fires about 2s after Show.
        sequence.Append(transform.DOPath(pathPoints, 1.5f, PathType.Linear, PathMode.Full3D, 10)
            .SetEase(Ease.OutCubic));
        sequence.Join(transform.DOScale(0.8f, 1.5f).SetEase(Ease.OutCubic));
        sequence.AppendInterval(0.15f);
        sequence.Append(image.DOFade(0f, 0.35f));
        sequence.OnComplete(() =>
        {
            Destroy(gameObject);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
