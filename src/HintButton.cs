/*
 * Drives a looping attention animation with DOTween: the light fades in and out twice, then the
 * hint icon wobbles, with pauses in between, repeating until StopAnim kills it.
 */
using UnityEngine;
using DG.Tweening;

public partial class HintButton : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image light;
    [SerializeField] private UnityEngine.UI.Image hintImage;

    private Sequence seq;

    private void Start()
    {
        light.gameObject.SetActive(false);
    }

    public void PlayAnim()
    {
        // While a sequence is running, further calls return at once, so loops never stack.
        if (seq != null)
            return;
        light.gameObject.SetActive(true);
        UnityUtil.SetAlpha(light, 0f);
        Sequence alphaSeq = DOTween.Sequence();
        alphaSeq.Append(light.DOFade(1f, 0.6f));
        alphaSeq.AppendInterval(0.5f);
        alphaSeq.Append(light.DOFade(0f, 0.6f));
        alphaSeq.AppendInterval(0.2f);
        alphaSeq.Append(light.DOFade(1f, 0.6f));
        alphaSeq.AppendInterval(0.5f);
        alphaSeq.Append(light.DOFade(0f, 0.6f));

        Sequence rotationSeq = DOTween.Sequence();
        // The swings shrink through 30, -24, 18, -12 and 0 degrees, 0.1 s each, so the wobble
        // settles back at rest.
        rotationSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 30f), 0.1f));
        rotationSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -24f), 0.1f));
        rotationSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 18f), 0.1f));
        rotationSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -12f), 0.1f));
        rotationSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 0f), 0.1f));

        seq = DOTween.Sequence();
        seq.Append(alphaSeq);
        seq.AppendInterval(0.5f);
        seq.Append(rotationSeq);
        seq.AppendInterval(1f);
        // -1 loops forever; SetUpdate(true) runs it independently of timeScale, so it keeps
        // playing while the game is paused.
        seq.SetLoops(-1);
        seq.SetUpdate(true);
    }

    public void StopAnim()
    {
        if (seq != null)
        {
            // Kill(false) stops the sequence without jumping to its end state.
            seq.Kill(false);
            light.gameObject.SetActive(false);
            seq = null;
        }
    }
}
