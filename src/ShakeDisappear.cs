/*
 * Wobbles the object to +12 and -12 degrees about z, 0.1 s each, then destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class ShakeDisappear: MonoBehaviour
{
    private void Start()
    {
        var seq = DOTween.Sequence();
        seq.Append(transform.DOLocalRotate(new Vector3(0,0,12), 0.1f));
        seq.Append(transform.DOLocalRotate(new Vector3(0,0,-12), 0.1f));
        // Two loops give four swings, 0.4 s in total.
        seq.SetLoops(2);
        seq.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
