/*
 * Connects PlayerInput callbacks from the Unity Input System to the rest of the game. It tracks
 * whether a gamepad or a mouse is in use, keeps a virtual mouse device paired with the player for
 * gamepad cursor control, and turns button presses into static events. It also stores the move and
 * zoom values so other code can poll them. SetIsInMenu and control-scheme changes both end in
 * RefreshMenuActions, which switches the UI module between pointer clicks and gamepad navigation.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.XInput;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.Switch;
using UnityEngine.InputSystem.Users;

/// <summary>
/// Reads inputs coming from controllers.
/// </summary>
public class InputsManager : Singleton<InputsManager>
{
    /// <summary>
    /// These strings are compared with PlayerInput.currentControlScheme, so they must match the
    /// scheme names in the input actions asset.
    /// </summary>
    public const string SCHEME_GAMEPAD = "Gamepad";
    public const string SCHEME_MOUSE = "Keyboard&Mouse";
    public const string SCHEME_TOUCH = "Touch";

    public delegate void InputStatusEventHandler();
    /// <summary>
    /// Raised only by OnControlsChanged, and only when the tracked scheme actually changes.
    /// </summary>
    public static InputStatusEventHandler ControllerChangedEvent;

    /// <summary>
    /// Raised on every SetIsInMenu call, even when the status stays the same.
    /// </summary>
    public static InputStatusEventHandler IsInMenuChangedEvent;

    public delegate void UIShortcutTriggeredEventHandler(EUIShortcut shortcut);
    public static UIShortcutTriggeredEventHandler ShortcutTriggeredEvent;

    public delegate void InputActionTriggeredEventHandler();
    /// <summary>
    /// The down and up events are told apart by the button value during the performed phase.
    /// </summary>
    public static InputActionTriggeredEventHandler MouseClickDownEvent;
    public static InputActionTriggeredEventHandler MouseClickUpEvent;
    public static InputActionTriggeredEventHandler MouseRightClickDownEvent;
    public static InputActionTriggeredEventHandler MouseRightClickUpEvent;

    [SerializeField] PlayerInput _playerInput = null;

    /// <summary>
    /// The UI module's original point and left-click actions, kept so they can be put back after
    /// gamepad menus have cleared them.
    /// </summary>
    InputActionReference _pointReference = null;
    InputActionReference _clickReference = null;

    /// <summary>
    /// Created once and reused across disable and enable, so code that holds a reference to it
    /// keeps pointing at the same device.
    /// </summary>
    Mouse _virtualMouse = null;
    Mouse _trueMouse = null;

    /// <summary>
    /// Only Mouse or Gamepad is ever assigned here; the Touch scheme is treated as Mouse.
    /// </summary>
    EControlScheme _currentScheme;
    bool _isInMenu = false;

    /// <summary>
    /// Remembered so that switching to a gamepad can select this object again.
    /// </summary>
    GameObject _defaultSelectedObject = null;

    /// <summary>
    /// Overwritten by each callback, so readers get the latest value by polling.
    /// </summary>
    Vector2 _playerMoveValue = Vector2.zero;
    float _playerZoomValue = 0f;

    #region Props

    /// <summary>
    /// Virtual mouse used with gamepad.
    /// </summary>
    public static Mouse VirtualMouse
    {
        get { return _instance._virtualMouse; }
    }

    /// <summary>
    /// Mouse used with mouse&keyboard.
    /// </summary>
    public static Mouse TrueMouse
    {
        get { return _instance._trueMouse; }
    }
    
    /// <summary>
    /// Mouse currently used
    /// </summary>
    public static Mouse CurrentMouse
    {
        get
        {
            switch (_instance._currentScheme)
            {
                case EControlScheme.Mouse: return TrueMouse;
                case EControlScheme.Gamepad: return VirtualMouse;
                // Returns null for any scheme other than Mouse or Gamepad.
                default: return null;
            }
        }
    }

    public static EControlScheme CurrentScheme
    {
        get { return _instance._currentScheme; }
    }

    /// <summary>
    /// SteamManager is initialized and game is running on Steam Deck.
    /// </summary>
    public static bool IsOnSteamDeck
    {
        // The && stops the Steam API from being queried before SteamManager is initialized.
        get { return SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck(); }
    }
    
    public static bool IsInMenu
    {
        get { return _instance._isInMenu; }
    }
    
    public static bool IsInMenuWithGamepad
    {
        get { return _instance._isInMenu && _instance._currentScheme == EControlScheme.Gamepad; }
    }

    /// <summary>
    /// Current value for the Player/Move input action
    /// </summary>
    public static Vector2 PlayerMoveValue
    {
        get { return _instance._playerMoveValue; }
    }

    /// <summary>
    /// Current value for the Player/Zoom input action
    /// </summary>
    public static float PlayerZoomValue
    {
        get { return _instance._playerZoomValue; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Get the Gamepad type of current gamepad.
    /// </summary>
    public static EGamepadType GetCurrentGamepadType()
    {
        Gamepad currentGamepad = Gamepad.current;

        // Steam Deck is checked first, so it wins even when no gamepad is current or a known pad
        // is connected.
        if (SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
        {
            return EGamepadType.SteamDeck;
        }
        else if (currentGamepad == null)
        {
            return EGamepadType.None;
        }
        else if (currentGamepad is XInputController)
        {
            return EGamepadType.XBox;
        }
        else if (currentGamepad is DualShockGamepad)
        {
            return EGamepadType.Playstation;
        }
        else if (currentGamepad is SwitchProControllerHID)
        {
            return EGamepadType.Switch;
        }

        // Any other gamepad type falls back to None.
        return EGamepadType.None;
    }

    #endregion

    void OnEnable()
    {
        // On Steam Deck the gamepad scheme is forced. Otherwise only the Gamepad scheme counts as
        // gamepad, and every other scheme, Touch included, starts as Mouse.
        _currentScheme = IsOnSteamDeck || _playerInput.currentControlScheme == SCHEME_GAMEPAD ? EControlScheme.Gamepad : EControlScheme.Mouse;
        _trueMouse = Mouse.current;

        if (_virtualMouse == null)
        {
            // Created on first enable from the "VirtualMouse" layout name; on later enables the
            // same device is added back if OnDisable removed it.
            _virtualMouse = (Mouse)InputSystem.AddDevice("VirtualMouse");
        }
        else if(!_virtualMouse.added)
        {
            InputSystem.AddDevice(_virtualMouse);
        }

        // Pairing puts the virtual mouse under the player's user, so its input reaches this
        // PlayerInput's actions.
        InputUser.PerformPairingWithDevice(_virtualMouse, _playerInput.user);

        // Applies the menu bindings that match the scheme just worked out.
        RefreshMenuActions();
    }

    void OnDisable()
    {
        if (_virtualMouse != null && _virtualMouse.added)
        {
            // The device is unpaired before it is removed; the `added` check skips both when the
            // device is already gone.
            _playerInput.user.UnpairDevice(_virtualMouse);
            InputSystem.RemoveDevice(_virtualMouse);
        }
    }
    
    /// <summary>
    /// Sets whether the player is currently in a menu or not.
    /// </summary>
    /// <param name="status"></param>
    public static void SetIsInMenu(bool status)
    {
        _instance._isInMenu = status;
        // Handlers run before RefreshMenuActions, so they see the new status while the UI module
        // still has its old bindings.
        IsInMenuChangedEvent?.Invoke();

        _instance.RefreshMenuActions();
    }

    /// <summary>
    /// Configures Player Input menu actions depending on current mode.
    /// </summary>
    void RefreshMenuActions()
    {
        // Captured only while both references are unset. After gamepad menus set the module's
        // actions to null, those nulls are never taken as the originals.
        if (_pointReference == null && _clickReference == null)
        {
            _pointReference = _playerInput.uiInputModule.point;
            _clickReference = _playerInput.uiInputModule.leftClick;
        }

        // In a menu with a gamepad, pointer and click are removed so the UI is driven only by
        // navigation events. In every other case the pointer is restored and navigation events are
        // turned off.
        if (_isInMenu && _currentScheme == EControlScheme.Gamepad)
        {
            _playerInput.uiInputModule.point = null;
            _playerInput.uiInputModule.leftClick = null;
            if (EventSystem.current != null)
            {
                EventSystem.current.sendNavigationEvents = true;
            }
        }
        else
        {
            _playerInput.uiInputModule.point = _pointReference;
            _playerInput.uiInputModule.leftClick = _clickReference;
            if (EventSystem.current != null)
            {
                EventSystem.current.sendNavigationEvents = false;
            }
        }
    }

    /// <summary>
    /// Sets which object should be selected by default.
    /// </summary>
    /// <param name="selectableObject"></param>
    public static void SetDefaultSelectedObject(GameObject selectableObject)
    {
        _instance._defaultSelectedObject = selectableObject;

        // With a mouse the object is only stored, then selected later in OnControlsChanged if the
        // player switches to a gamepad.
        if (_instance._currentScheme == EControlScheme.Gamepad)
        {
            EventSystem.current.SetSelectedGameObject(selectableObject);
        }
    }

    /// <summary>
    /// Gets called when the controller changes.
    /// </summary>
    public void OnControlsChanged(PlayerInput input)
    {
        // Mouse and Touch both map to Mouse; ControllerChangedEvent fires only on an actual
        // change.
        if (_playerInput.currentControlScheme == SCHEME_MOUSE || _playerInput.currentControlScheme == SCHEME_TOUCH)
        {
            if (_currentScheme != EControlScheme.Mouse)
            {
                _currentScheme = EControlScheme.Mouse;
                ControllerChangedEvent?.Invoke();
            }
        }
        else if (_playerInput.currentControlScheme == SCHEME_GAMEPAD)
        {
            if (_currentScheme != EControlScheme.Gamepad)
            {
                _currentScheme = EControlScheme.Gamepad;
                ControllerChangedEvent?.Invoke();

                // EventSystem ignores a request to select the object that is already selected, so
                // clearing first makes the default object go through selection again.
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(_defaultSelectedObject);
            }            
        }

        // Runs on every controls change, even when the tracked scheme did not change.
        RefreshMenuActions();
    }

    // Left mouse click
    public void OnUIMouseClick(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            // A pressed value raises the down event; any other performed value raises the up
            // event.
            if (context.ReadValueAsButton())
            {
                MouseClickDownEvent?.Invoke();
            }
            else
            {
                MouseClickUpEvent?.Invoke();
            }
        }
    }

    // Right mouse click
    public void OnUIMouseRightClick(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            if (context.ReadValueAsButton())
            {
                MouseRightClickDownEvent?.Invoke();
            }
            else
            {
                MouseRightClickUpEvent?.Invoke();
            }
        }
    }

    // Submit
    public void OnUISubmit(InputAction.CallbackContext context)
    {
    }

    // Cancel
    public void OnUICancel(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            // Cancel fires on the performed phase without checking the button value.
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.Cancel);
        }
    }
    
    // Player Move
    public void OnPlayerMove(InputAction.CallbackContext context)
    {
        _playerMoveValue = context.ReadValue<Vector2>();
    }

    // Player Zoom
    public void OnPlayerZoom(InputAction.CallbackContext context)
    {
        _playerZoomValue = context.ReadValue<float>();
    }

    // Player Shortcut A
    public void OnPlayerShortcutA(InputAction.CallbackContext context)
    {
        // Requires a pressed value, so the shortcut fires once per press.
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.A);
        }
    }

    // Player Shortcut B
    public void OnPlayerShortcutB(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.B);
        }
    }

    // Player Shortcut X
    public void OnPlayerShortcutX(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.X);
        }
    }

    // Player Shortcut Y
    public void OnPlayerShortcutY(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.Y);
        }
    }

    // Player Shortcut L
    public void OnPlayerShortcutL(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.L);
        }
    }

    // Player Shortcut R
    public void OnPlayerShortcutR(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.R);
        }
    }

    // Player Shortcut Start
    public void OnPlayerShortcutStart(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.Start);
        }
    }

    // Player Shortcut Select
    public void OnPlayerShortcutSelect(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.Select);
        }
    }

    // Player Shortcut ZL
    public void OnPlayerShortcutZL(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.ZL);
        }
    }

    // Player Shortcut ZR
    public void OnPlayerShortcutZR(InputAction.CallbackContext context)
    {
        if (context.performed && context.ReadValueAsButton())
        {
            ShortcutTriggeredEvent?.Invoke(EUIShortcut.ZR);
        }
    }

    // Player Shortcut DpadDown
    public void OnPlayerShortcutDpadDown(InputAction.CallbackContext context)
    {
        // Toggles the HUD under the same conditions as the P key in KeyboardInputsManager: the
        // scene name is "GameScene" and a day is ongoing.
        if (context.performed && context.ReadValueAsButton() && SceneTransitionManager.GetCurrentSceneName() == "GameScene" && DaytimeManager.IsDayOngoing)
        {
            HUDManager.SwitchUIActive();
        }
    }
}
