/*
 * Spawns a fireworks effect at a world position and flies it along a diamond-shaped path to the
 * target over 1.5 seconds, then destroys it and runs the callback. The object stays hidden for the
 * first 0.4 seconds of the flight.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ClueFireworksAnim: MonoBehaviour
{
    public static void Show(Vector3 from, Vector3 to, Action onComplete)
    {
        var prefab = Resources.Load<GameObject>("Prefabs/Effects/ClueFireworks");
        prefab = Instantiate(prefab);
        prefab.transform.position = from;
        var fireworks = prefab.GetComponent<ClueFireworksAnim>();
        fireworks.PlayAnim(from, to, onComplete);
    }

    public void PlayAnim(Vector2 from, Vector2 to, Action onComplete)
    {
        gameObject.SetActive(false);
        // Integer Range(0, 2) yields 0 or 1, so each move type is picked half the time.
        var particleMoveType = UnityEngine.Random.Range(0, 2) == 1 ? ParticleMoveType.RightFirst : ParticleMoveType.UpFirst;
        // The path starts at transform.position, which Show has set, not at the from argument.
        var path = GetMovePath.GetDiamondMovePath(transform.position, to, particleMoveType).ToArray();
        var seq = DOTween.Sequence();
        seq.Append(transform.DOPath(path, 1.5f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.OutCubic));
        seq.InsertCallback(0.4f, () =>
        {
            gameObject.SetActive(true);
        });
        // Adds a 0.15 s pause after arrival before the destroy and callback.
        seq.AppendInterval(0.15f);
        seq.OnComplete(() =>
        {
            Destroy(gameObject);
            if(onComplete != null)
                onComplete();
        });
    }
}
