using UnityEngine;
using static Reg;

#if UNITY_EDITOR


#elif UNITY_ANDROID

public partial class PaymentController : MonoSingleton<PaymentController>
{
    private Vector3 fromPosition;

    public void PurchaseCoins(string sku, Vector3 fromPosition)
    {
        LoadingDialog.StartLoading();

        this.fromPosition = fromPosition;

        PlatformUtils.PurchaseCoins(sku);
    }

    public void PurchaseItem(string sku, Vector3 fromPosition)
    {
        LoadingDialog.StartLoading();

        this.fromPosition = fromPosition;

        PlatformUtils.PurchaseItem(sku);
    }

    private void PaymentSuccess(string sku)
    {
        LoadingDialog.EndLoading();
        EventDispatcher.DispatchEventWith("payment_successed", sku);
    }

    private void PaymentFailure(string msg)
    {
        AndroidAdBridge.Instance.logMsg("PaymentFailure msg:" + msg);
        LoadingDialog.EndLoading();
        EventDispatcher.DispatchEvent("payment_failed");
    }

    private void PaymentCheating(string msg)
    {
        AndroidAdBridge.Instance.logMsg("PaymentCheating msg:" + msg);
        LoadingDialog.EndLoading();
        EventDispatcher.DispatchEvent("payment_failed");
    }
}


#endif
