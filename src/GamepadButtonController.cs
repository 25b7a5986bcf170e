/*
 * Shows a gamepad button glyph on a UI button and clicks the button when InputsManager reports the
 * matching shortcut. The glyph sprite and color come from UIParameters at Start and again on each
 * controller change. The indicator is visible only while the gamepad scheme is active and either a
 * shortcut is assigned or the button is selected. Shortcut events are subscribed in OnEnable and
 * removed in OnDisable under the same condition, so each subscription has a matching removal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static InputsManager;

public class GamepadButtonController : MonoBehaviour
{
    [SerializeField] private EUIShortcut _shortcut = EUIShortcut.None;
    [Header("References")]
    [SerializeField] private Image _controlSprite;
    [SerializeField] private GameObject _controlIndicator;
    [SerializeField] private Button _button;

    void Start()
    {
        // OnControllerChanged repeats these steps so the glyph follows the current controller.
        var shortcutIcon = UIParameters.GetGamepadShortcutInfo(_shortcut);
        _controlSprite.sprite = shortcutIcon.Icon;
        _controlSprite.color = shortcutIcon.IconColor;

        RefreshIndicator();
    }

    private void OnEnable()
    {
        RefreshIndicator();

        // With no shortcut there is nothing to react to, so the event is not subscribed; OnDisable
        // checks the same field before removing.
        if (_shortcut != EUIShortcut.None)
            InputsManager.ShortcutTriggeredEvent += OnShortcutTriggered;

        InputsManager.ControllerChangedEvent += OnControllerChanged;
    }

    private void OnDisable()
    {
        if (_shortcut != EUIShortcut.None)
            InputsManager.ShortcutTriggeredEvent -= OnShortcutTriggered;
        
        InputsManager.ControllerChangedEvent -= OnControllerChanged;
    }

    private void RefreshIndicator(bool forceActive = false)
    {
        // Skips the update when no InputsManager exists yet, since CurrentScheme is read from it.
        if (Singleton<InputsManager>.HasInstance)
            _controlIndicator.SetActive(
                InputsManager.CurrentScheme == EControlScheme.Gamepad
                && (_shortcut != EUIShortcut.None || forceActive)
            );
    }

    private void OnControllerChanged()
    {
        var shortcutIcon = UIParameters.GetGamepadShortcutInfo(_shortcut);
        _controlSprite.sprite = shortcutIcon.Icon;
        _controlSprite.color = shortcutIcon.IconColor;

        RefreshIndicator();
    }

    private void OnShortcutTriggered(EUIShortcut shortcut)
    {
        // A click is raised only for this button's own shortcut and only while the button is
        // interactable.
        if (shortcut == _shortcut && _button != null && _button.IsInteractable())
        {
            // When the selection sits inside an expanded TMP dropdown, Cancel is ignored here, so
            // the open dropdown can take it instead of the button firing.
            if (shortcut == EUIShortcut.Cancel)
            {
                GameObject currentSelected = EventSystem.current.currentSelectedGameObject;

                if (currentSelected != null && currentSelected.GetComponentInParent<TMPro.TMP_Dropdown>() != null
                    && currentSelected.GetComponentInParent<TMPro.TMP_Dropdown>().IsExpanded)
                {
                    return;
                }
            }

            // The ?. operator skips the invoke if onClick is null.
            _button.onClick?.Invoke();
        }
    }

    public void OnSelect()
    {
        // With a gamepad in a menu, selection shows the indicator even without a shortcut;
        // otherwise the selection is cleared.
        if (InputsManager.IsInMenuWithGamepad)
        {
            RefreshIndicator(true);
        }
        else
            StartCoroutine(WaitAndDeselect());
    }

    public void OnDeselect()
    {
        RefreshIndicator();
    }

    private IEnumerator WaitAndDeselect()
    {
        // The wait lets the EventSystem finish this frame's selection handling before the
        // selection is set to null.
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);
    }
}
