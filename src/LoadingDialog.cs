/*
 * Shows the "LoadingPanel" dialog in two ways: ShowDialog opens a fresh instance that closes
 * itself after a delay, while StartLoading and EndLoading share one instance held in a static
 * field, so that pair keeps at most one panel open at a time.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class LoadingDialog : Dialog
{
    /// <summary>
    /// Holds the panel opened by StartLoading; it is null when none is open, which lets the next
    /// StartLoading show it again.
    /// </summary>
    private static LoadingDialog loadingPanel;

    public static void ShowDialog(float dismissTime, Action dismissCallback)
    {
        LoadingDialog dialog = (LoadingDialog)DialogUtil.ShowDialog("LoadingPanel");
        dialog.StartAutoDismiss(dismissTime, dismissCallback);
    }

    public static void StartLoading()
    {
        if (loadingPanel != null)
        {
            return;
        }
        loadingPanel = (LoadingDialog)DialogUtil.ShowDialog("LoadingPanel");
    }

    public static void EndLoading()
    {
        if (loadingPanel != null)
        {
            loadingPanel.Close();
            loadingPanel = null;
        }
    }

    protected override bool HandleBackEvent()
    {
        return true;
    }

    private void StartAutoDismiss(float dismissTime, Action dismissCallback)
    {
        StartCoroutine(AutoDismiss(dismissTime, dismissCallback));
    }

    private IEnumerator AutoDismiss(float dismissTime, Action dismissCallback)
    {
        yield return new WaitForSeconds(dismissTime);
        Debug.Log("Load Home Scene");
        if (dismissCallback != null)
        {
            dismissCallback();
        }
        Close();
    }
}
