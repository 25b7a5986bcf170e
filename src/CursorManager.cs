/*
 * Draws a software cursor on a UI canvas and keeps it on either the real mouse pointer or a
 * virtual mouse device that the gamepad's left stick moves. After each input system update,
 * UpdatePostInput moves the virtual mouse when the gamepad scheme is active outside menus, anchors
 * the cursor image to the resulting screen point, and runs a 2D physics point test there to drive
 * the hover animation. When the control scheme or the menu state changes, the cursor is
 * repositioned and shown or hidden. The static helpers all reach the object through the shared
 * singleton instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Processors;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.OnScreen;
using UnityEngine.InputSystem;

public class CursorManager : SingletonMultiScene<CursorManager>
{
    private const string ANIMATOR_BOOL_HOVERING = "IsHovering";
    private const string ANIMATOR_TRIGGER_PETCAT = "PetCat";

    /// <summary>
    /// Gamepad speed is multiplied by Screen.height / 1080, so the cursor covers the same fraction
    /// of the screen at any resolution: at a height of 2160 it moves twice as many pixels per
    /// second.
    /// </summary>
    public const float REFERENCE_SCREEN_HEIGHT = 1080f;

    /// <summary>
    /// Pixels per second at full stick deflection, measured at the 1080 reference height.
    /// </summary>
    [SerializeField] float _gamepadCursorSpeed = 1000f;
    [SerializeField] float _gamepadCursorSpeedHoverMultiplier = 0.7f;
    [SerializeField] float _petAnimationTime = 1f;
    [SerializeField] Vector3 _normalScale = new Vector3(1, 1, 1);
    [SerializeField] Vector3 _bigScale = new Vector3(2.5f, 2.5f, 2.5f);

    [Header("References")]
    [SerializeField] GameObject _cursorObject;
    [SerializeField] RectTransform _cursorTransform;
    [SerializeField] RectTransform _canvasTransform;
    [SerializeField] Animator _animator;

    /// <summary>
    /// A shared buffer for RaycastNonAlloc; hits beyond the 20th are dropped, which does not matter
    /// because only whether the hit count is above zero is used.
    /// </summary>
    static RaycastHit2D[] _raycastHits = new RaycastHit2D[20];

    bool _isHoveringClickable;
    bool _isHoveringButton;
    float _cursorSpeedMultiplier = 1f;

    /// <summary>
    /// This is the RectTransform's position, which UpdatePostInput passes to ScreenToWorldPoint as
    /// a screen point.
    /// </summary>
    public static Vector2 CursorPosition => SingletonMultiScene<CursorManager>._instance._cursorTransform.position;

    /// <summary>
    /// Affects only gamepad movement, and the value stays in effect until it is set again.
    /// </summary>
    public static void SetCursorSpeedMultiplier(float value)
    {
        SingletonMultiScene<CursorManager>._instance._cursorSpeedMultiplier = value;
    }
    private void Start()
    {
        Cursor.visible = false;
        RefreshCursorSize();
        // Starts the virtual mouse at the screen centre; integer division truncates, so a width of
        // 1919 gives x = 959.
        InputState.Change(InputsManager.VirtualMouse.position, new Vector2(Screen.width / 2, Screen.height / 2));
    }
    private void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus shows the OS cursor and hides the drawn one; regaining focus reverses both.
        Cursor.visible = !hasFocus;
        SetCursorObjectActive(hasFocus);
    }
    private void OnEnable()
    {
        // Hooking onAfterUpdate means the cursor reads this update's input, and OnDisable removes
        // every handler so a disabled object receives no calls.
        InputSystem.onAfterUpdate += UpdatePostInput;
        InputsManager.ControllerChangedEvent += OnControllerChanged;
        InputsManager.IsInMenuChangedEvent += OnControllerChanged;
    }

    private void OnDisable()
    {
        InputSystem.onAfterUpdate -= UpdatePostInput;
        InputsManager.ControllerChangedEvent -= OnControllerChanged;
        InputsManager.IsInMenuChangedEvent -= OnControllerChanged;
    }

    void UpdatePostInput()
    {
        
        // With the mouse, the image follows the OS pointer directly, and _isHoveringButton is not
        // updated in this branch.
        if (InputsManager.CurrentScheme == EControlScheme.Mouse)
        {
            AnchorCursor(Input.mousePosition);
        }
        else if (InputsManager.CurrentScheme == EControlScheme.Gamepad && !InputsManager.IsInMenu)
        {
            // Returning here also skips the hover test below for this update.
            if (InputsManager.VirtualMouse == null || Gamepad.current == null)
                return;

            Vector2 inputDelta = Gamepad.current.leftStick.ReadValue();

            float hoverMultiplier = _isHoveringClickable || _isHoveringButton ? _gamepadCursorSpeedHoverMultiplier : 1f;

            // Example: full right stick (1, 0), speed 1000, speed multiplier 1, hovering (0.7), dt
            // 0.016 s and height 1080 give a move of 11.2 pixels.
            inputDelta *= _gamepadCursorSpeed * _cursorSpeedMultiplier * hoverMultiplier * Time.unscaledDeltaTime * (Screen.height / REFERENCE_SCREEN_HEIGHT);

            Vector2 newPosition = (InputsManager.VirtualMouse.position).ReadValue() + inputDelta;
            newPosition.x = Mathf.Clamp(newPosition.x, 0, Screen.width);
            newPosition.y = Mathf.Clamp(newPosition.y, 0, Screen.height);
            // Writing both position and delta into the device state makes the UI input module see
            // the movement as a real mouse move.
            InputState.Change(InputsManager.VirtualMouse.position, newPosition);
            InputState.Change(InputsManager.VirtualMouse.delta, inputDelta);

            AnchorCursor(newPosition);

            if (Singleton<InputsManager>.HasInstance && EventSystem.current != null && EventSystem.current.currentInputModule != null && InputsManager.VirtualMouse != null)
            {
                // The current input module must be an InputSystemUIInputModule for this cast to
                // work; its last raycast for the virtual mouse tells whether a UI element is under
                // the cursor.
                RaycastResult raycastResult = ((InputSystemUIInputModule)EventSystem.current.currentInputModule).GetLastRaycastResult(InputsManager.VirtualMouse.deviceId);

                _isHoveringButton = raycastResult.isValid && (raycastResult.gameObject.GetComponentInParent<Button>() || raycastResult.gameObject.GetComponentInParent<Toggle>());
            }
        }

        // A zero direction makes this a point test, so only colliders under the cursor count; the
        // test runs under every scheme, including a gamepad in menus.
        int hitCount = Physics2D.RaycastNonAlloc(Camera.main.ScreenToWorldPoint(CursorPosition), Vector3.zero, _raycastHits);
        _isHoveringClickable = hitCount > 0;

        // The animation reflects only world colliders, not UI buttons.
        _animator.SetBool(ANIMATOR_BOOL_HOVERING, _isHoveringClickable);
    }

    private void AnchorCursor(Vector2 position)
    {
        // A null camera is the value Unity expects for a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasTransform, position, null, out Vector2 anchoredPosition);
        _cursorTransform.anchoredPosition = anchoredPosition;
    }

    void OnControllerChanged()
    {
        if (InputsManager.CurrentScheme == EControlScheme.Mouse)
        {
            SetCursorObjectActive(true);

            AnchorCursor(InputsManager.TrueMouse.position.ReadValue());
        }
        else if (InputsManager.CurrentScheme == EControlScheme.Gamepad)
        {
            // Seeding the virtual mouse with the real pointer's position keeps the cursor from
            // jumping when the player switches to the gamepad.
            InputState.Change(InputsManager.VirtualMouse.position, InputsManager.TrueMouse.position.ReadValue());

            // In menus the gamepad does not drive the cursor (see UpdatePostInput), so the cursor
            // is hidden there.
            SetCursorObjectActive(!InputsManager.IsInMenu);

            AnchorCursor(InputsManager.VirtualMouse.position.ReadValue());
        }
    }

    public static void PetCat()
    {
        // Stopping every coroutine on the instance restarts the pet animation timing when it is
        // called repeatedly.
        SingletonMultiScene<CursorManager>._instance.StopAllCoroutines();
        SingletonMultiScene<CursorManager>._instance.StartCoroutine(PetCatCoroutine());
    }

    public static IEnumerator PetCatCoroutine()
    {
        SingletonMultiScene<CursorManager>._instance._animator.SetTrigger(ANIMATOR_TRIGGER_PETCAT);
        yield return new WaitForSecondsRealtime(SingletonMultiScene<CursorManager>._instance._petAnimationTime);
    }

    public static void SetCursorObjectActive(bool status)
    {
        SingletonMultiScene<CursorManager>._instance._cursorObject.SetActive(status);
    }

    public static void RefreshCursorSize()
    {
        // Reads the setting only when called, so it must be called again after the setting
        // changes.
        SingletonMultiScene<CursorManager>._instance._cursorTransform.localScale = SettingsManager.IsBigCursor ? SingletonMultiScene<CursorManager>._instance._bigScale : SingletonMultiScene<CursorManager>._instance._normalScale;
    }
}
