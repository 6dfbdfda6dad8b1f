/*
 * Flies a burst of coin icons from a given point to the coin counter and credits the wallet once
 * the burst is over. Each static AddCoins overload loads the prefab from Resources, points its
 * Canvas at the main camera, picks an icon count and calls PlayCoinsAnimation. That method builds
 * one parent DOTween sequence with a child sequence per icon. Each child destroys its own icon
 * when it completes, and the wallet is credited only when the parent is killed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class AddCoinsAnimation : MonoBehaviour
{
    [SerializeField] private GameObject coinImagePrefab;
    [SerializeField] private Transform coinAnimContainer;
    [SerializeField] private Image coinGroupImage;

    /// <summary>
    /// Each icon spawns at 5% scale, shifted up to 0.6 units left or right of from. It then grows
    /// to full size in 0.3 s while following a linear path to coinGroupImage over 0.8 s. Icon i
    /// gets a delay of i * 0.05 s, so the icons arrive one after another.
    /// </summary>
    void PlayCoinsAnimation(int coins, Vector3 from, int numAnimCoins)
    {
        Sequence seq = DOTween.Sequence();
        // With numAnimCoins 0 the loop adds nothing, and this interval is all the sequence holds
        // before it ends and credits the coins.
        seq.AppendInterval(0.01f);
        for (int i = 0; i < numAnimCoins; i++)
        {
            GameObject coinAnimObj = GameObject.Instantiate(coinImagePrefab);
            coinAnimObj.transform.position = from;
            coinAnimObj.transform.SetParent(coinAnimContainer);
            coinAnimObj.SetActive(true);
            coinAnimObj.transform.localScale = Vector3.one * 0.05f;
            Vector3 targetFrom = coinAnimObj.transform.position;
            float x = targetFrom.x + UnityEngine.Random.Range(-0.6f, 0.6f);
            float y = targetFrom.y;
            float z = targetFrom.z;
            coinAnimObj.transform.position = new Vector3(x,y,z);
            Vector3 to = coinGroupImage.transform.position;
            Vector3[] path = GetMovePath.GetDiamondMovePath(coinAnimObj.transform.position, to, ParticleMoveType.LeftUp).ToArray();

            Sequence seqOne = DOTween.Sequence();
            seqOne.Append(coinAnimObj.transform.DOScale(Vector3.one, 0.3f));
            seqOne.Join(coinAnimObj.transform.DOPath(path, 0.8f, PathType.Linear, PathMode.Full3D, 10));
            seqOne.OnComplete(() =>
               {
                   GameObject.Destroy(coinAnimObj);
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
            // Credits the full coins amount, not the icon count, after the sequence is killed
            // (DOTween's default on completion).
            WalletManager.Instance.AddCoins(coins);
        });
        // Runs on unscaled time, so the burst still plays while Time.timeScale is 0.
        seq.SetUpdate(true);
    }
    
    public static void AddCoins(int coins, Vector3 from, bool caclCoinNum = true)
    {
        AddCoinsAnimation prefab = Resources.Load<AddCoinsAnimation>("Dialogs/AddCoinsAnimation");
        AddCoinsAnimation anim = Instantiate(prefab);
        anim.GetComponent<Canvas>().worldCamera = Camera.main;
        int numAnimCoins = caclCoinNum ? CalculateAnimCoins(coins) : coins;
        anim.PlayCoinsAnimation(coins, from, numAnimCoins);
    }

    public static void AddCoins(int coins, Vector3 from, int coinMultiplier) {
        AddCoinsAnimation prefab = Resources.Load<AddCoinsAnimation>("Dialogs/AddCoinsAnimation");
        AddCoinsAnimation anim = Instantiate(prefab);
        anim.GetComponent<Canvas>().worldCamera = Camera.main;
        int numAnimCoins = CalculateAnimCoins(coins) * coinMultiplier;
        anim.PlayCoinsAnimation(coins, from, numAnimCoins);
    }

    /// <summary>
    /// Divides by 50 and clamps to 3..20: 100 gives 3, 600 gives 12 and 5000 gives 20.
    /// </summary>
    private static int CalculateAnimCoins(int coins)
    {
        return Mathf.Max(Mathf.Min(coins / 50, 20), 3);
    }

}
