/*
 * Confirms leaving a level for one heart, then goes to the level list or, for any other target,
 * home; closing it raises the resume event.
 */
using UnityEngine;

public class QuitGameDialog : Dialog<QuitGameDialogContext>
{
    public void OnQuitGameClick()
    {
        WalletManager.Instance.ConsumeHeart();
        if (dialogContext.TargetAction == QuitGameTargetType.GoToList)
        {
            SceneNavigator.GotoLevelList();
            return;
        }
        SceneNavigator.GoHome();
    }

    public override void Close()
    {
        base.Close(() =>
        {
            GameEvents.GameResumeEvent.Invoke();
        });
    }
}
