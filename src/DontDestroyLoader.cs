/*
 * Instantiates the configured prefabs once per process and keeps them across scene loads; the
 * static flag makes every later loader do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class DontDestroyLoader : MonoBehaviour
{
    private static bool isLoaded;

    [SerializeField] private GameObject[] prefabs;

    void Awake()
    {
        if (isLoaded)
            return;

        isLoaded = true;

        if (prefabs == null)
            return;

        foreach (GameObject prefab in prefabs)
        {
            var go = Instantiate(prefab);
            DontDestroyOnLoad(go);
        }
    }

}
