/*
 * Base for screen controllers: Escape first tries to close an open dialog, and only when none was
 * closed does it call the overridable HandleBackEvent.
 */
using UnityEngine;

public class BaseController: MonoBehaviour
{
    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    private void OnBackPressed()
    {
        if (Dialog.TryCloseDialog())
        {
            return;
        }

        HandleBackEvent();
    }

    protected virtual bool HandleBackEvent()
    {
        return false;
    }
}
