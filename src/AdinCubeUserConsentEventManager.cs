using UnityEngine;

public class AdinCubeUserConsentEventManager : MonoBehaviour
{

    public delegate void OnAcceptedDelegate();
    public delegate void OnDeclinedDelegate();
    public delegate void OnErrorDelegate(string errorCode);
    /// <summary>
    /// The events are static, so subscribers need no reference to this component.
    /// </summary>
    public static event OnAcceptedDelegate OnAccepted;
    public static event OnDeclinedDelegate OnDeclined;
    public static event OnErrorDelegate OnError;

    public void OnAcceptedCallback()
    {
        // The null check avoids an exception when nothing has subscribed.
        if (OnAccepted != null)
            OnAccepted();
    }
    public void OnDeclinedCallback()
    {
        if (OnDeclined != null)
            OnDeclined();
    }
    public void OnErrorCallback(string errorCode)
    {
        if (OnError != null)
            OnError(errorCode);
    }

}
