using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Starts the Facebook SDK and reports the app's activation, which is what app-install and
/// retention analytics count.
/// </summary>
public class facebook_analytics : MonoBehaviour
{
    private void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
}
