/*
 * Quit confirmation: Show wires the quit button to Application.Quit and the back button to Close,
 * and OnDestroy removes both listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class QuitDialog : Dialog
{
    [SerializeField] private Button btnQuit;
    [SerializeField] private Button btnBack;

    public override void Show()
    {
        base.Show();
        btnQuit.onClick.AddListener(OnQuitClick);
        btnBack.onClick.AddListener(OnBackClick);
    }

    private void OnDestroy()
    {
        btnQuit.onClick.RemoveListener(OnQuitClick);
        btnBack.onClick.RemoveListener(OnBackClick);
    }

    private void OnQuitClick()
    {
        Application.Quit();
    }

    private void OnBackClick()
    {
        Close();
    }
}
