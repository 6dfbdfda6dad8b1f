/*
 * Spawns a telescope prefab, moves it to target, zooms it to fill the camera view, then destroys
 * it and calls back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class OpeningTelescope : MonoBehaviour
{
    [SerializeField] private Transform telescope;
    // Where the telescope moves to before it zooms.
    [SerializeField] private Transform target;

    public static void Show(GameObject prefab, System.Action onComplete) {
        var tele = Instantiate(prefab);
        if(tele) {
            // The prefab must carry an OpeningTelescope component.
            var openingTelescope = tele.GetComponent<OpeningTelescope>();
            openingTelescope.PlayAnim(onComplete);
        }
    }

    public void PlayAnim(System.Action onComplete) {
        var camHeight = Camera.main.orthographicSize * 2;
        var camlWidth = camHeight / Screen.height * Screen.width;
        // The scale is one sixth of the longer world side. Example: orthographic size 9.6 in
        // portrait gives a height of 19.2 and a scale of 3.2.
        var targetScale = Screen.height > Screen.width 
            ? (camHeight / 12 * 2) 
            : (camlWidth / 12 * 2);
        // The whole sequence lasts 3.2 s before onComplete runs.
        DOTween.Sequence()
            .AppendInterval(0.5f)
            .Append(telescope.DOLocalMove(target.localPosition, 1.2f, false).SetEase(Ease.OutBack))
            .AppendInterval(0.35f)
            .Append(telescope.DOScale(targetScale, 0.65f).SetEase(Ease.InCirc))
            .AppendInterval(0.5f)
            .OnComplete(() => {
                Destroy(gameObject);
                if(onComplete != null) {
                    onComplete();
                }
            });
    }
}
