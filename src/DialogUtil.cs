/*
 * Loads dialog prefabs by name from the Resources folder Dialogs, instantiates them and shows
 * them, optionally with a typed context. CreateDialog returns null for an empty name or a missing
 * prefab, and the show methods then return null without showing anything. The context variant also
 * shows nothing when the instance is not a Dialog<T>.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public static class DialogUtil
{
    
    public static Dialog ShowDialog(string dialogName)
    {
        Dialog dialog = CreateDialog(dialogName);
        if( null != dialog )
        {
            dialog.Show();
        }
        return dialog;
    }

    
    public static Dialog ShowDialogWithContext<T>(string dialogName, T context) where T : DialogContext
    {
        Dialog<T> dialog = CreateDialog(dialogName) as Dialog<T>;
        if( null != dialog )
        {
            dialog.ShowWithContext(context);
        }
        return dialog;
    }

    
    public static Dialog CreateDialog(string dialogName)
    {
        if( string.IsNullOrEmpty(dialogName) )
        {
            return null;
        }
        
        Dialog prefab = Resources.Load<Dialog>("Dialogs/" + dialogName);
        if(prefab != null)
        {
            return UnityEngine.Object.Instantiate(prefab);
        }
        
        return null;
    }
}
