// Stand-in for the Input System package's devices: InputSystem (device list, onAfterUpdate), controls, Mouse,
// Gamepad and the gamepad kinds, InputState, InputUser. No hardware: the host adds devices and sets control values.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
    public class InputControl<TValue> where TValue : struct
    {
        internal TValue _value;
        public TValue ReadValue() => _value;
    }

    public class Vector2Control : InputControl<Vector2> { }
    public class StickControl : Vector2Control { }

    public class InputDevice
    {
        static int _nextId;
        public string name { get; internal set; }
        public int deviceId { get; } = ++_nextId;
        public bool added { get; internal set; }
        internal virtual void MakeCurrent() { }
        internal virtual void OnRemoved() { }
    }

    public class Mouse : InputDevice
    {
        static Mouse _current;
        /// <summary>The last mouse added; at first (and after a reset) the system mouse that follows Input.mousePosition.</summary>
        public static Mouse current { get => _current ??= InputSystem.AddSystemMouse(); internal set => _current = value; }
        public Vector2Control position { get; } = new Vector2Control();
        public Vector2Control delta { get; } = new Vector2Control();
        internal override void MakeCurrent() => _current = this;
        internal override void OnRemoved() { if (_current == this) _current = InputSystem._systemMouse; }
    }

    public class Gamepad : InputDevice
    {
        /// <summary>Null until the host adds a gamepad (InputSystem.AddDevice&lt;XInputController&gt;() etc.).</summary>
        public static Gamepad current { get; internal set; }
        public StickControl leftStick { get; } = new StickControl();
        /// <summary>Motor speeds last set (0 after ResetHaptics), for the host to read.</summary>
        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }
        public void SetMotorSpeeds(float lowFrequency, float highFrequency) { lowFrequencyMotorSpeed = lowFrequency; highFrequencyMotorSpeed = highFrequency; }
        public void ResetHaptics() => SetMotorSpeeds(0f, 0f);
        internal override void MakeCurrent() => current = this;
        internal override void OnRemoved()
        {
            if (current != this) return;
            current = null;
            foreach (var d in InputSystem._devices) if (d is Gamepad g) current = g;
        }
    }

    public static class InputSystem
    {
        internal static readonly List<InputDevice> _devices = new List<InputDevice>();
        internal static Mouse _systemMouse;

        /// <summary>Raised by Update, after the devices have taken this frame's state.</summary>
        public static event Action onAfterUpdate;

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var device = new TDevice { name = name ?? typeof(TDevice).Name };
            AddDevice(device);
            return device;
        }

        /// <summary>Adds a device of a layout by name ("VirtualMouse", "Mouse", "Gamepad", "XInputController"...).</summary>
        public static InputDevice AddDevice(string layout, string name = null, string variants = null)
        {
            InputDevice device = layout switch
            {
                _ when layout.EndsWith("Mouse") => new Mouse(),
                _ when layout.StartsWith("XInput") => new XInput.XInputController(),
                _ when layout.StartsWith("DualShock") => new DualShock.DualShockGamepad(),
                _ when layout.StartsWith("SwitchPro") => new Switch.SwitchProControllerHID(),
                _ when layout.EndsWith("Gamepad") => new Gamepad(),
                _ => throw new ArgumentException($"Cannot find layout '{layout}'", nameof(layout))
            };
            device.name = name ?? layout;
            AddDevice(device);
            return device;
        }

        /// <summary>Adding makes the device the current one of its kind, as in the package.</summary>
        public static void AddDevice(InputDevice device)
        {
            if (device.added) return;
            _devices.Add(device);
            device.added = true;
            device.MakeCurrent();
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (!_devices.Remove(device)) return;
            device.added = false;
            device.OnRemoved();
        }

        internal static Mouse AddSystemMouse()
        {
            _systemMouse = new Mouse { name = "Mouse" };
            AddDevice(_systemMouse);
            return _systemMouse;
        }

        /// <summary>One input update (the engine runs it at the start of each frame): the system mouse takes
        /// Input.mousePosition, then onAfterUpdate is raised.</summary>
        public static void Update()
        {
            if (_systemMouse != null)
            {
                Vector2 p = Input.mousePosition;
                _systemMouse.delta._value = p - _systemMouse.position._value;
                _systemMouse.position._value = p;
            }
            onAfterUpdate?.Invoke();
        }

        /// <summary>Forgets every device and handler (EngineHost.Reset).</summary>
        internal static void HostReset()
        {
            _devices.Clear();
            _systemMouse = null;
            Mouse.current = null;
            Gamepad.current = null;
            onAfterUpdate = null;
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public static class InputState
    {
        /// <summary>Sets the control's value at once (the host, or the game moving its virtual mouse).</summary>
        public static void Change<TValue>(InputControl<TValue> control, TValue state) where TValue : struct => control._value = state;
    }
}

namespace UnityEngine.InputSystem.Users
{
    public struct InputUser
    {
        List<InputDevice> _devices;
        public bool valid => _devices != null;
        public IReadOnlyList<InputDevice> pairedDevices => _devices ?? new List<InputDevice>();

        internal static InputUser Create() => new InputUser { _devices = new List<InputDevice>() };

        /// <summary>Pairs the device with the user (a new user when none is given) and returns the user.</summary>
        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = default)
        {
            if (!user.valid) user = Create();
            if (!user._devices.Contains(device)) user._devices.Add(device);
            return user;
        }

        public void UnpairDevice(InputDevice device) => _devices?.Remove(device);
    }
}

namespace UnityEngine.InputSystem.XInput { public class XInputController : Gamepad { } }
namespace UnityEngine.InputSystem.DualShock { public class DualShockGamepad : Gamepad { } }
namespace UnityEngine.InputSystem.Switch { public class SwitchProControllerHID : Gamepad { } }

// The code imports these namespaces without using any of their types; one type each makes the namespace exist.
namespace UnityEngine.InputSystem.Layouts { public class InputControlLayout { } }
namespace UnityEngine.InputSystem.Processors { public class StickDeadzoneProcessor { } }
namespace UnityEngine.InputSystem.OnScreen { public class OnScreenStick : MonoBehaviour { } }
