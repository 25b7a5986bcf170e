// Stand-in for the Input System package's actions: InputAction and its CallbackContext, InputActionReference, PlayerInput
// (Unity-events behaviour: the builder wires handlers by action name, the host triggers actions and switches schemes)
// and InputSystemUIInputModule.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        internal readonly List<Action<CallbackContext>> _handlers = new List<Action<CallbackContext>>();
        public InputAction(string name = null) { this.name = name; }
        public string name { get; }

        public struct CallbackContext
        {
            readonly object _value;
            internal CallbackContext(InputAction action, InputActionPhase phase, object value) { this.action = action; this.phase = phase; _value = value; }
            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            /// <summary>The value the host passed (a bool or number for a button, a Vector2 for a stick); none gives default.</summary>
            public TValue ReadValue<TValue>() where TValue : struct
                => _value is TValue v ? v : _value == null || _value is Vector2 ? default : (TValue)Convert.ChangeType(_value, typeof(TValue));
            /// <summary>Pressed at 0.5 and over, as the default press point.</summary>
            public bool ReadValueAsButton() => _value is bool b ? b : _value is Vector2 v ? v.magnitude >= 0.5f : _value != null && Convert.ToSingle(_value) >= 0.5f;
        }
    }

    public class InputActionReference
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }

    public class PlayerInput : MonoBehaviour
    {
        readonly Dictionary<string, InputAction> _actions = new Dictionary<string, InputAction>();
        readonly List<Action<PlayerInput>> _controlsChanged = new List<Action<PlayerInput>>();
        InputUser _user;
        [SerializeField] InputSystemUIInputModule m_UIInputModule;

        public string currentControlScheme { get; private set; } = "Keyboard&Mouse";
        public InputUser user { get { if (!_user.valid) _user = InputUser.PerformPairingWithDevice(Mouse.current); return _user; } }
        /// <summary>The UI module set on it, else the scene's one.</summary>
        public InputSystemUIInputModule uiInputModule
        {
            get => m_UIInputModule != null ? m_UIInputModule : (m_UIInputModule = FindObjectOfType<InputSystemUIInputModule>());
            set => m_UIInputModule = value;
        }

        /// <summary>Builder side: the handler is called for the action named (e.g. "UI/Click"), as a Unity event of PlayerInput would.</summary>
        public void AddActionHandler(string action, Action<InputAction.CallbackContext> handler)
        {
            if (!_actions.TryGetValue(action, out var a)) _actions[action] = a = new InputAction(action);
            a._handlers.Add(handler);
        }

        /// <summary>Host side: the action happens with this value (performed unless another phase is given).</summary>
        public void Trigger(string action, object value, InputActionPhase phase = InputActionPhase.Performed)
        {
            if (!_actions.TryGetValue(action, out var a)) { Debug.LogWarning($"PlayerInput: no handler for action '{action}'"); return; }
            var context = new InputAction.CallbackContext(a, phase, value);
            foreach (var h in a._handlers.ToArray()) h(context);
        }

        /// <summary>Builder side: called when the control scheme changes (the OnControlsChanged event of PlayerInput).</summary>
        public void AddControlsChangedHandler(Action<PlayerInput> handler) => _controlsChanged.Add(handler);

        /// <summary>Host side: the player switches to another scheme ("Keyboard&amp;Mouse", "Gamepad"...); handlers run if it changed.</summary>
        public void SwitchControlScheme(string scheme)
        {
            if (scheme == currentControlScheme) return;
            currentControlScheme = scheme;
            foreach (var h in _controlsChanged.ToArray()) h(this);
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        public InputActionReference point { get; set; } = InputActionReference.Create(new InputAction("UI/Point"));
        public InputActionReference leftClick { get; set; } = InputActionReference.Create(new InputAction("UI/Click"));

        /// <summary>What the pointer is over (the object the host last hovered), whatever the pointer id.</summary>
        public RaycastResult GetLastRaycastResult(int pointerOrTouchId) => EventSystem.PointerRaycast();
    }
}
