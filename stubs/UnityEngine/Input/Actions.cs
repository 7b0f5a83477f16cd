// Stand-in for Unity's Input System package (UnityEngine.InputSystem, .Users, .UI): actions, maps, assets, PlayerInput, InputSystem.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem {
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }
    public enum InputActionChange { ActionEnabled, ActionDisabled, ActionMapEnabled, ActionMapDisabled, ActionStarted, ActionPerformed, ActionCanceled, BoundControlsAboutToChange, BoundControlsChanged }

    // No bindings are resolved: an action fires when the host calls InputSystem.Trigger with its name.
    public sealed class InputAction {
        internal static readonly List<InputAction> s_All = new List<InputAction>();
        private object m_Value, m_HeldValue;
        private int m_PerformedFrame = -1, m_CanceledFrame = -1;

        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null) {
            this.name = name ?? "";
            this.type = type;
            this.expectedControlType = expectedControlType;
            if (binding != null) m_Bindings.Add(binding);
            s_All.Add(this);
        }
        private readonly List<string> m_Bindings = new List<string>();
        public string name { get; }
        public InputActionType type { get; }
        public string expectedControlType { get; set; }
        public Guid id { get; } = Guid.NewGuid();
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public InputControl activeControl { get; private set; }
        public bool triggered => m_PerformedFrame == Time.frameCount;
        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() {
            if (enabled) return;
            enabled = true; phase = InputActionPhase.Waiting;
            InputSystem.RaiseActionChange(this, InputActionChange.ActionEnabled);
        }
        public void Disable() {
            if (!enabled) return;
            enabled = false; phase = InputActionPhase.Disabled;
            InputSystem.RaiseActionChange(this, InputActionChange.ActionDisabled);
        }
        public TValue ReadValue<TValue>() where TValue : struct => CallbackContext.Convert<TValue>(enabled ? (m_Value ?? m_HeldValue) : null);
        public object ReadValueAsObject() => m_Value ?? m_HeldValue;
        public bool IsPressed() => enabled && CallbackContext.Convert<float>(m_Value ?? m_HeldValue) >= 0.5f;
        public override string ToString() => actionMap != null ? actionMap.name + "/" + name : name;

        internal bool Matches(string fullOrPlainName) =>
            string.Equals(name, fullOrPlainName, StringComparison.OrdinalIgnoreCase) ||
            (actionMap != null && string.Equals(actionMap.name + "/" + name, fullOrPlainName, StringComparison.OrdinalIgnoreCase));
        internal void Hold(object value) => m_HeldValue = value;

        // started and performed as the button goes down, canceled as it comes up: in one go, as a button press and release
        // would, or (a hold) the press now and the release by a later call.
        internal void Fire(object value, InputControl control, bool press = true, bool release = true) {
            activeControl = control;
            if (press) {
                m_Value = value ?? 1f;
                Phase(InputActionPhase.Started, started, InputActionChange.ActionStarted);
                if (!enabled) { m_Value = null; return; }
                m_PerformedFrame = Time.frameCount;
                Phase(InputActionPhase.Performed, performed, InputActionChange.ActionPerformed);
            }
            if (!release) return;
            m_Value = null;
            m_CanceledFrame = Time.frameCount;
            Phase(InputActionPhase.Canceled, canceled, InputActionChange.ActionCanceled);
            phase = enabled ? InputActionPhase.Waiting : InputActionPhase.Disabled;
        }
        private void Phase(InputActionPhase p, Action<CallbackContext> handler, InputActionChange change) {
            phase = p;
            var ctx = new CallbackContext(this, p, p == InputActionPhase.Canceled ? null : m_Value);
            handler?.Invoke(ctx);
            actionMap?.RaiseTriggered(ctx);
            InputSystem.RaiseActionChange(this, change);
        }

        public struct CallbackContext {
            private readonly InputAction m_Action;
            private readonly InputActionPhase m_Phase;
            private readonly object m_Value;
            internal CallbackContext(InputAction action, InputActionPhase phase, object value) { m_Action = action; m_Phase = phase; m_Value = value; }
            public InputAction action => m_Action;
            public InputActionPhase phase => m_Phase;
            public bool started => m_Phase == InputActionPhase.Started;
            public bool performed => m_Phase == InputActionPhase.Performed;
            public bool canceled => m_Phase == InputActionPhase.Canceled;
            public InputControl control => m_Action?.activeControl;
            public double time => Time.realtimeSinceStartup;
            /// <summary>
            /// In this stub startTime equals time and duration is 0, whereas in Unity they come
            /// from when the interaction began and how long it has lasted.
            /// </summary>
            public double startTime => time;
            public double duration => 0;
            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(m_Value);
            public object ReadValueAsObject() => m_Value;
            public override string ToString() => "{ action=" + m_Action + " phase=" + m_Phase + " }";
            /// <summary>
            /// In this stub a value of another type is converted where it is IConvertible, and
            /// otherwise gives default, whereas Unity's ReadValue throws when the requested type
            /// does not match the control's value type.
            /// </summary>
            internal static T Convert<T>(object v) where T : struct {
                if (v is T t) return t;
                if (v is bool b) v = b ? 1f : 0f;
                if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)) && !typeof(T).IsEnum) {
                    try { return (T)System.Convert.ChangeType(v, typeof(T)); } catch (Exception) { }
                }
                return default;
            }
        }
    }

    public sealed class InputActionMap {
        private readonly List<InputAction> m_Actions = new List<InputAction>();
        public InputActionMap(string name = null) { this.name = name ?? ""; }
        public string name { get; }
        public Guid id { get; } = Guid.NewGuid();
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions => m_Actions;
        public bool enabled => m_Actions.Exists(a => a.enabled);
        public event Action<InputAction.CallbackContext> actionTriggered;
        internal void RaiseTriggered(InputAction.CallbackContext ctx) => actionTriggered?.Invoke(ctx);
        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId, true);
        public InputAction AddAction(string name, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string groups = null, string expectedControlLayout = null) {
            var a = new InputAction(name, type, binding, interactions, processors, expectedControlLayout) { actionMap = this };
            m_Actions.Add(a);
            return a;
        }
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false) {
            var a = m_Actions.Find(x => x.Matches(actionNameOrId) || x.id.ToString() == actionNameOrId);
            if (a == null && throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + name + "'");
            return a;
        }
        public void Enable() { foreach (var a in m_Actions) a.Enable(); InputSystem.RaiseActionChange(this, InputActionChange.ActionMapEnabled); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); InputSystem.RaiseActionChange(this, InputActionChange.ActionMapDisabled); }
        public override string ToString() => asset != null ? asset.name + ":" + name : name;
    }

    public class InputActionAsset : ScriptableObject {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();
        public IReadOnlyList<InputActionMap> actionMaps => m_Maps;
        public bool enabled => m_Maps.Exists(m => m.enabled);
        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId, true);
        public InputActionMap AddActionMap(string name) { var m = new InputActionMap(name); AddActionMap(m); return m; }
        public void AddActionMap(InputActionMap map) { map.asset = this; m_Maps.Add(map); }
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false) {
            var m = m_Maps.Find(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase) || x.id.ToString() == nameOrId);
            if (m == null && throwIfNotFound) throw new ArgumentException("No action map '" + nameOrId + "' in asset '" + name + "'");
            return m;
        }
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false) {
            int slash = actionNameOrId.IndexOf('/');
            InputAction a = null;
            if (slash >= 0) a = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            else foreach (var m in m_Maps) if ((a = m.FindAction(actionNameOrId)) != null) break;
            if (a == null && throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "' in asset '" + name + "'");
            return a;
        }
        public void Enable() { foreach (var m in m_Maps) m.Enable(); }
        public void Disable() { foreach (var m in m_Maps) m.Disable(); }
    }

    // A reference made without an action (e.g. a blank one filled in by the host) makes its own on first use, named after
    // the reference: "Map/Action" gives action "Action" in a map "Map", so both names reach it through InputSystem.Trigger.
    public class InputActionReference : ScriptableObject {
        private InputAction m_Action;
        public InputActionAsset asset => m_Action?.actionMap?.asset;
        public InputAction action {
            get {
                if (m_Action == null) {
                    string n = name ?? "";
                    int slash = n.IndexOf('/');
                    if (slash >= 0) m_Action = new InputActionMap(n.Substring(0, slash)).AddAction(n.Substring(slash + 1));
                    else m_Action = new InputAction(n);
                }
                return m_Action;
            }
        }
        public void Set(InputAction action) { m_Action = action; if (action != null && string.IsNullOrEmpty(name)) name = action.ToString(); }
        public void Set(InputActionAsset asset, string mapName, string actionName) => Set(asset.FindActionMap(mapName, true).FindAction(actionName, true));
        public static InputActionReference Create(InputAction action) {
            if (action == null) return null;
            var r = new InputActionReference();
            r.Set(action);
            return r;
        }
        public static implicit operator InputAction(InputActionReference reference) => reference?.action;
        public override string ToString() => m_Action != null ? m_Action.ToString() : name;
    }

    public static class InputSystem {
        private static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        private static int s_NextDeviceId = 1;
        public static IReadOnlyList<InputDevice> devices => s_Devices;
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;
        public static event Action<object, InputActionChange> onActionChange;
        public static event Action<InputEventPtr, InputDevice> onEvent;
        public static event Action onBeforeUpdate;
        public static event Action onAfterUpdate;
        public static string version => "1.7.0";

        internal static void RaiseActionChange(object actionOrMap, InputActionChange change) => onActionChange?.Invoke(actionOrMap, change);

        public static InputDevice AddDevice(string layout, string name = null, string variants = null) {
            string l = (layout ?? "").ToLowerInvariant();
            // A layout name is matched here by the words it contains, falling back to a plain
            // InputDevice, whereas Unity throws for a layout it cannot find.
            InputDevice d = l.Contains("mouse") ? new Mouse()
                : l.Contains("keyboard") ? new Keyboard()
                : l.Contains("xinput") ? new XInput.XInputController()
                : l.Contains("gamepad") || l.Contains("controller") || l.Contains("joystick") ? new Gamepad()
                : new InputDevice();
            d.layout = layout;
            d.name = d.displayName = name ?? layout;
            AddDevice(d);
            return d;
        }
        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new() {
            var d = new TDevice();
            if (name != null) d.name = d.displayName = name;
            AddDevice(d);
            return d;
        }
        public static void AddDevice(InputDevice device) {
            // A null device is ignored here, whereas Unity throws ArgumentNullException.
            if (device == null || device.added) return;
            device.added = true;
            device.deviceId = s_NextDeviceId++;
            s_Devices.Add(device);
            if (device is Gamepad g) g.OnAdded();
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
        }
        public static void RemoveDevice(InputDevice device) {
            if (device == null || !device.added) return;
            device.added = false;
            s_Devices.Remove(device);
            device.OnRemoved();
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }
        public static TDevice GetDevice<TDevice>() where TDevice : InputDevice {
            for (int i = s_Devices.Count - 1; i >= 0; i--) if (s_Devices[i] is TDevice d) return d;
            return null;
        }

        // ---- Stand-in only (host) ----
        // The host's frame loop may call this once per frame: it raises onBeforeUpdate and onAfterUpdate.
        public static void Update() { onBeforeUpdate?.Invoke(); onAfterUpdate?.Invoke(); }

        // Fires started, performed and canceled on every enabled action whose name is actionName ("Action" or "Map/Action",
        // case-insensitive), with the value (1f if null) readable in the callbacks, and makes triggered / WasPressedThisFrame
        // true for this frame. The active control is on the given device (the current keyboard by default). Returns how many fired.
        public static int Trigger(string actionName, object value = null, InputDevice device = null) => Fire(actionName, value, device, true);

        // A hold: the named actions pressed (started, performed) now, and released (canceled) by Release.
        public static int Press(string actionName) => Fire(actionName, null, null, false);
        public static void Release() {
            foreach (var a in s_Held) a.Fire(null, a.activeControl, false, true);
            s_Held.Clear();
        }
        private static readonly List<InputAction> s_Held = new List<InputAction>();

        private static int Fire(string actionName, object value, InputDevice device, bool release) {
            device ??= Keyboard.current;
            InputControl control = device is Gamepad g ? g.buttonSouth : device is Mouse m ? m.leftButton : device is Keyboard k ? k.anyKey : device;
            RaiseEvent(device);
            int n = 0;
            foreach (var a in InputAction.s_All.ToArray()) {
                if (!a.enabled || !a.Matches(actionName)) continue;
                a.Fire(value, control, true, release);
                if (!release) s_Held.Add(a);
                n++;
            }
            return n;
        }
        // An event of the device, as the Input System raises onEvent for each event it processes (e.g. the host's pointer).
        public static void RaiseEvent(InputDevice device) => onEvent?.Invoke(new InputEventPtr { deviceId = device.deviceId, time = Time.realtimeSinceStartup }, device);
        // Sets the value that ReadValue returns on the named actions until changed again (null clears it), e.g. a held stick.
        // Every action created so far, for the host's listing.
    }


    public class PlayerInput : MonoBehaviour {
        private static readonly List<PlayerInput> s_All = new List<PlayerInput>();
        public static IReadOnlyList<PlayerInput> all => s_All;
        [SerializeField] private InputActionAsset m_Actions;
        private InputActionMap m_CurrentMap;
        /// <summary>
        /// The scheme starts as this fixed name here, whereas in Unity it is chosen from the
        /// actions' control schemes and the paired devices.
        /// </summary>
        private string m_ControlScheme = "Keyboard&Mouse";
        private InputUser m_User;
        public InputActionAsset actions { get => m_Actions; set => m_Actions = value; }
        public InputActionMap currentActionMap {
            get => m_CurrentMap;
            set { m_CurrentMap?.Disable(); m_CurrentMap = value; m_CurrentMap?.Enable(); }
        }
        public string defaultActionMap { get; set; }
        public string currentControlScheme => m_ControlScheme;
        public Camera camera { get; set; }
        public InputUser user { get { if (!m_User.valid) m_User = InputUser.CreateUserWithoutPairedDevices(); return m_User; } }
        public IReadOnlyList<InputDevice> devices => user.pairedDevices;
        public event Action<PlayerInput> onControlsChanged;
        public event Action<InputAction.CallbackContext> onActionTriggered;

        private void OnEnable() {
            if (!s_All.Contains(this)) s_All.Add(this);
            if (m_CurrentMap == null && m_Actions != null) {
                var map = !string.IsNullOrEmpty(defaultActionMap) ? m_Actions.FindActionMap(defaultActionMap) : (m_Actions.actionMaps.Count > 0 ? m_Actions.actionMaps[0] : null);
                if (map != null) SwitchCurrentActionMap(map.name);
            }
        }
        private void OnDisable() { s_All.Remove(this); }

        public void SwitchCurrentActionMap(string mapNameOrId) {
            var map = m_Actions?.FindActionMap(mapNameOrId);
            if (map == null) { Debug.LogError("Cannot find action map '" + mapNameOrId + "' in actions '" + m_Actions + "'"); return; }
            if (m_CurrentMap != null) m_CurrentMap.actionTriggered -= RaiseActionTriggered;
            currentActionMap = map;
            map.actionTriggered += RaiseActionTriggered;
        }
        private void RaiseActionTriggered(InputAction.CallbackContext ctx) => onActionTriggered?.Invoke(ctx);
        /// <summary>
        /// Here the scheme is picked only by whether the first device is a Gamepad, and the call
        /// returns true, whereas Unity looks for a matching control scheme in the actions and
        /// returns false when none fits.
        /// </summary>
        public bool SwitchCurrentControlScheme(params InputDevice[] devices) =>
            SwitchCurrentControlScheme(devices.Length > 0 && devices[0] is Gamepad ? "Gamepad" : "Keyboard&Mouse", devices);
        // Stand-in host entry as well: switching the scheme raises onControlsChanged, as a device change would in Unity.
        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices) {
            // Here the devices are added to those already paired, whereas Unity unpairs the user's
            // current devices when it switches scheme.
            foreach (var d in devices) InputUser.PerformPairingWithDevice(d, user);
            if (m_ControlScheme == controlScheme) return true;
            m_ControlScheme = controlScheme;
            onControlsChanged?.Invoke(this);
            return true;
        }
    }
}

namespace UnityEngine.InputSystem.Users {
    [Flags] public enum InputUserPairingOptions { None = 0, ForcePlatformUserAccountSelection = 1, ForceNoPlatformUserAccountSelection = 2, UnpairCurrentDevicesFromUser = 8 }

    public struct InputUser : IEquatable<InputUser> {
        private static readonly Dictionary<uint, List<InputDevice>> s_Devices = new Dictionary<uint, List<InputDevice>>();
        private static uint s_NextId = 1;
        private readonly uint m_Id;
        private InputUser(uint id) { m_Id = id; }
        public uint id => m_Id;
        public bool valid => m_Id != 0;
        public int index => (int)m_Id - 1;
        public IReadOnlyList<InputDevice> pairedDevices => valid && s_Devices.TryGetValue(m_Id, out var l) ? l : new List<InputDevice>();
        public static InputUser CreateUserWithoutPairedDevices() { var u = new InputUser(s_NextId++); s_Devices[u.m_Id] = new List<InputDevice>(); return u; }
        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = default, InputUserPairingOptions options = InputUserPairingOptions.None) {
            if (!user.valid) user = CreateUserWithoutPairedDevices();
            var list = s_Devices[user.m_Id];
            if ((options & InputUserPairingOptions.UnpairCurrentDevicesFromUser) != 0) list.Clear();
            if (device != null && !list.Contains(device)) list.Add(device);
            return user;
        }
        public bool Equals(InputUser other) => m_Id == other.m_Id;
        public override bool Equals(object obj) => obj is InputUser u && Equals(u);
        public override int GetHashCode() => (int)m_Id;
        public static bool operator ==(InputUser a, InputUser b) => a.m_Id == b.m_Id;
        public static bool operator !=(InputUser a, InputUser b) => a.m_Id != b.m_Id;
    }
}

namespace UnityEngine.InputSystem.UI {
    public class InputSystemUIInputModule : BaseInputModule {
        public InputActionReference point { get; set; }
        public InputActionReference move { get; set; }
        public InputActionReference submit { get; set; }
        public InputActionReference cancel { get; set; }
        /// <summary>
        /// Process does nothing here, whereas Unity's module turns pointer, navigation, submit and
        /// cancel input into UI events.
        /// </summary>
        public override void Process() { }
    }

    // Owns a "VirtualMouse" device while enabled (made on first use if the component was never enabled).
    public class VirtualMouseInput : MonoBehaviour {
        public enum CursorMode { SoftwareCursor, HardwareCursorIfAvailable }
        private Mouse m_VirtualMouse;
        public Mouse virtualMouse { get { if (m_VirtualMouse == null || !m_VirtualMouse.added) OnEnable(); return m_VirtualMouse; } }
        public RectTransform cursorTransform { get; set; }
        public float cursorSpeed { get; set; } = 400;
        /// <summary>
        /// Only adds the device here, whereas Unity's component also moves the cursor and presses
        /// its buttons from its actions on every update, using cursorSpeed and cursorTransform.
        /// </summary>
        private void OnEnable() {
            if (m_VirtualMouse == null) m_VirtualMouse = (Mouse)InputSystem.AddDevice("VirtualMouse");
            else if (!m_VirtualMouse.added) InputSystem.AddDevice(m_VirtualMouse);
        }
        private void OnDisable() { if (m_VirtualMouse != null && m_VirtualMouse.added) InputSystem.RemoveDevice(m_VirtualMouse); }
    }
}
