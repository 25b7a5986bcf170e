/*
 * Keeps at most one registered closable panel; registering a new one first closes and forgets the
 * previous one.
 */
using UnityEngine;

public class MenuCloserManager : Singleton<MenuCloserManager>
{
    private static IClosablePanel _currentPanel;

    public static void RegisterPanel(IClosablePanel panel)
    {
        CloseCurrentPanel();
        _currentPanel = panel;
    }

    public static void CloseCurrentPanel()
    {
        if (_currentPanel != null)
        {
            _currentPanel.CloseClosablePanel();
            _currentPanel = null;
        }
    }
}
