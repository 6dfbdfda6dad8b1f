/*
 * Opens the tip by scaling its height from 0 to 1 in 0.25 s, holds it three seconds, collapses it
 * in 0.25 s, then destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class HintTipAnim: MonoBehaviour
{
    private void Start()
    {
        gameObject.transform.localScale = new Vector3(1, 0, 1);
        gameObject.transform.DOScale(Vector3.one, 0.25f);
        gameObject.transform.DOScale(new Vector3(1,0,1), 0.25f).SetDelay(3).OnComplete(() =>
        {
            // Skips Destroy when the object is already gone.
            if(gameObject)
                Destroy(gameObject);
        });
    }
}
