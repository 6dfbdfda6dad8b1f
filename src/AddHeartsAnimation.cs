/*
 * Plays a heart icon burst that flies from a point to the heart counter, then adds the hearts to
 * the wallet. The two static AddHearts entry points load the prefab, assign the main camera to its
 * Canvas, choose how many icons to show and hand off to PlayHeartsAnimation. That method nests one
 * DOTween sequence per icon inside a parent sequence. Finished icons destroy themselves, and the
 * parent's OnKill callback is the only place the wallet changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class AddHeartsAnimation : MonoBehaviour
{
    [SerializeField] private GameObject heartImagePrefab;
    [SerializeField] private Transform heartAnimContainer;
    [SerializeField] private Image hearGroupImage;

    /// <summary>
    /// Icons start at 0.05 scale, jittered up to ±0.6 units on x, then scale to 1 in 0.3 s while
    /// moving along the path to hearGroupImage in 0.8 s. Icon i is delayed by i * 0.05 s.
    /// </summary>
    void PlayHeartsAnimation(int hearts, Vector3 from, int numAnimHearts)
    {
        Sequence seq = DOTween.Sequence();
        // When numAnimHearts is 0 this interval is the sequence's only content, so it still ends
        // and adds the hearts.
        seq.AppendInterval(0.01f);
        for (int i = 0; i < numAnimHearts; i++)
        {
            GameObject heartAnimObj = GameObject.Instantiate(heartImagePrefab);
            heartAnimObj.transform.position = from;
            heartAnimObj.transform.SetParent(heartAnimContainer);
            heartAnimObj.SetActive(true);
            heartAnimObj.transform.localScale = Vector3.one * 0.05f;
            Vector3 targetFrom = heartAnimObj.transform.position;
            float x = targetFrom.x + UnityEngine.Random.Range(-0.6f, 0.6f);
            float y = targetFrom.y;
            float z = targetFrom.z;
            heartAnimObj.transform.position = new Vector3(x,y,z);
            Vector3 to = hearGroupImage.transform.position;
            Vector3[] path = GetMovePath.GetDiamondMovePath(heartAnimObj.transform.position, to, ParticleMoveType.LeftUp).ToArray();

            Sequence seqOne = DOTween.Sequence();
            seqOne.Append(heartAnimObj.transform.DOScale(Vector3.one, 0.3f));
            seqOne.Join(heartAnimObj.transform.DOPath(path, 0.8f, PathType.Linear, PathMode.Full3D, 10));
            seqOne.OnComplete(() =>
            {
                GameObject.Destroy(heartAnimObj);
            });
            if (i == 0)
            {
                seq.Join(seqOne);
            }
            else
            {
                seq.Join(seqOne.SetDelay(i * 0.05f));
            }
        }
        seq.OnKill(() =>
        {
            // Adds the requested hearts regardless of how many icons were shown, and only once the
            // parent sequence is killed.
            WalletManager.Instance.AddHearts(hearts);
        });
        // Uses unscaled time so the animation plays during a paused game.
        seq.SetUpdate(true);
    }
    
    public static void AddHearts(int hearts, Vector3 from, bool calcHeartNum = true)
    {
        AddHeartsAnimation prefab = Resources.Load<AddHeartsAnimation>("Dialogs/AddHeartsAnimation");
        AddHeartsAnimation anim = Instantiate(prefab);
        anim.GetComponent<Canvas>().worldCamera = Camera.main;
        // With calcHeartNum false the raw amount sets the icon count, so big amounts spawn one
        // object per heart.
        int numAnimHearts = calcHeartNum ? CalculateAnimHearts(hearts) : hearts;
        anim.PlayHeartsAnimation(hearts, from, numAnimHearts);
    }

    public static void AddHearts(int hearts, Vector3 from, int heartMultiplier)
    {
        AddHeartsAnimation prefab = Resources.Load<AddHeartsAnimation>("Dialogs/AddHeartsAnimation");
        AddHeartsAnimation anim = Instantiate(prefab);
        anim.GetComponent<Canvas>().worldCamera = Camera.main;
        // The icon count is scaled, not the reward: with 200 hearts and multiplier 2, 8 icons fly
        // but 200 hearts are added.
        int numAnimHearts = CalculateAnimHearts(hearts) * heartMultiplier;
        anim.PlayHeartsAnimation(hearts, from, numAnimHearts);
    }

    /// <summary>
    /// Computes hearts / 50 and clamps it to 3..20, so 40 gives 3, 500 gives 10 and 2000 gives 20.
    /// </summary>
    private static int CalculateAnimHearts(int hearts)
    {
        return Mathf.Max(Mathf.Min(hearts / 50, 20), 3);
    }

}
