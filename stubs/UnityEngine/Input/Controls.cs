// Stand-in for Unity's Input System package (UnityEngine.InputSystem, .Controls, .LowLevel, .XInput): devices and their controls.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem {
    // A control holds the value the host (or InputState.Change) gave it; nothing is read from hardware.
    public abstract class InputControl {
        public string name { get; internal set; }
        public string displayName { get; internal set; }
        public InputControl parent { get; internal set; }
        public InputDevice device { get; internal set; }
        public string layout { get; internal set; }
        public string path => parent == null ? "/" + name : parent.path + "/" + name;
        public abstract object ReadValueAsObject();
        public override string ToString() => layout + ":" + path;
        internal T Child<T>(T control, string childName) where T : InputControl {
            control.name = childName; control.displayName = childName; control.parent = this;
            control.device = this as InputDevice ?? device;
            return control;
        }
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct {
        protected TValue m_Value;
        public TValue value => ReadValue();
        public virtual TValue ReadValue() => m_Value;
        internal virtual void SetValue(TValue v) => m_Value = v;
        public override object ReadValueAsObject() => ReadValue();
    }

    public enum InputDeviceChange { Added, Removed, Disconnected, Reconnected, Enabled, Disabled, UsageChanged, ConfigurationChanged, SoftReset, HardReset }

    public class InputDevice : InputControl {
        public int deviceId { get; internal set; }
        public bool added { get; internal set; }
        public bool enabled { get; internal set; } = true;
        public double lastUpdateTime { get; internal set; }
        public InputDevice() { name = displayName = layout = GetType().Name; }
        public virtual void MakeCurrent() { }
        internal virtual void OnRemoved() { }
        internal virtual void ApplyState(object state) { }
        internal virtual object GetState() => null;
        /// <summary>
        /// Only Mouse overrides GetState, so every other device copies default, and a state type
        /// that does not match also gives default; Unity throws an ArgumentException when the state
        /// format does not match the device.
        /// </summary>
        public void CopyState<TState>(out TState state) where TState : struct => state = GetState() is TState s ? s : default;
        public override object ReadValueAsObject() => null;
        internal static T Current<T>(T current, T removed, Func<T> fallback) where T : InputDevice => current == removed ? fallback() : current;
    }

    public enum Key { None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu,
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
        F1 = 94, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

    public class Keyboard : InputDevice {
        private static Keyboard s_Current = InputSystem.AddDevice<Keyboard>();
        public static Keyboard current => s_Current;
        private readonly Dictionary<Key, KeyControl> m_Keys = new Dictionary<Key, KeyControl>();
        public AnyKeyControl anyKey { get; }
        public Keyboard() {
            anyKey = Child(new AnyKeyControl(), "anyKey");
            foreach (Key k in Enum.GetValues(typeof(Key))) {
                if (k == Key.None) continue;
                var kc = Child(new KeyControl { keyCode = k }, char.ToLowerInvariant(k.ToString()[0]) + k.ToString().Substring(1));
                kc.any = anyKey;
                m_Keys[k] = kc;
            }
        }
        public KeyControl this[Key key] => m_Keys[key];
        public KeyControl spaceKey => m_Keys[Key.Space];
        public KeyControl escapeKey => m_Keys[Key.Escape];
        public override void MakeCurrent() => s_Current = this;
        internal override void OnRemoved() => s_Current = Current(s_Current, this, () => InputSystem.GetDevice<Keyboard>());
    }

    public abstract class Pointer : InputDevice {
        public Vector2Control position { get; }
        public DeltaControl delta { get; }
        public ButtonControl press { get; }
        protected Pointer() {
            position = Child(new Vector2Control(), "position");
            delta = Child(new DeltaControl(), "delta");
            press = Child(new ButtonControl(), "press");
        }
    }

    public class Mouse : Pointer {
        private static Mouse s_Current = InputSystem.AddDevice<Mouse>();
        public static Mouse current => s_Current;
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }
        public ButtonControl forwardButton { get; }
        public ButtonControl backButton { get; }
        public Vector2Control scroll { get; }
        public Mouse() {
            leftButton = Child(new ButtonControl(), "leftButton");
            rightButton = Child(new ButtonControl(), "rightButton");
            middleButton = Child(new ButtonControl(), "middleButton");
            forwardButton = Child(new ButtonControl(), "forwardButton");
            backButton = Child(new ButtonControl(), "backButton");
            scroll = Child(new Vector2Control(), "scroll");
        }
        /// <summary>
        /// Only the position control changes, and at once, so a read in the same frame already sees
        /// the new value; Unity moves the operating system's cursor.
        /// </summary>
        public void WarpCursorPosition(Vector2 position) => this.position.SetValue(position);
        public override void MakeCurrent() => s_Current = this;
        internal override void OnRemoved() => s_Current = Current(s_Current, this, () => InputSystem.GetDevice<Mouse>());
        private ButtonControl Button(MouseButton b) => b switch {
            MouseButton.Left => leftButton, MouseButton.Right => rightButton, MouseButton.Middle => middleButton,
            MouseButton.Forward => forwardButton, _ => backButton
        };
        internal override object GetState() {
            var s = new MouseState { position = position.ReadValue(), delta = delta.ReadValue(), scroll = scroll.ReadValue() };
            foreach (MouseButton b in Enum.GetValues(typeof(MouseButton))) s.WithButton(b, Button(b).isPressed);
            return s;
        }
        internal override void ApplyState(object state) {
            if (!(state is MouseState s)) return;
            position.SetValue(s.position); delta.SetValue(s.delta); scroll.SetValue(s.scroll);
            foreach (MouseButton b in Enum.GetValues(typeof(MouseButton))) Button(b).SetPressed((s.buttons & (1 << (int)b)) != 0);
            press.SetPressed(leftButton.isPressed);
        }
    }

    public class Gamepad : InputDevice {
        private static Gamepad s_Current;
        private static readonly List<Gamepad> s_All = new List<Gamepad>();
        public static Gamepad current => s_Current;
        public static IReadOnlyList<Gamepad> all => s_All;
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }
        public DpadControl dpad { get; }
        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public ButtonControl aButton => buttonSouth;
        public Gamepad() {
            leftStick = Child(new StickControl(), "leftStick");
            rightStick = Child(new StickControl(), "rightStick");
            dpad = Child(new DpadControl(), "dpad");
            buttonSouth = Child(new ButtonControl(), "buttonSouth");
            buttonEast = Child(new ButtonControl(), "buttonEast");
            buttonWest = Child(new ButtonControl(), "buttonWest");
            buttonNorth = Child(new ButtonControl(), "buttonNorth");
            startButton = Child(new ButtonControl(), "start");
            selectButton = Child(new ButtonControl(), "select");
            leftShoulder = Child(new ButtonControl(), "leftShoulder");
            rightShoulder = Child(new ButtonControl(), "rightShoulder");
            leftTrigger = Child(new ButtonControl(), "leftTrigger");
            rightTrigger = Child(new ButtonControl(), "rightTrigger");
            leftStickButton = Child(new ButtonControl(), "leftStickPress");
            rightStickButton = Child(new ButtonControl(), "rightStickPress");
        }
        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }
        public override void MakeCurrent() => s_Current = this;
        internal void OnAdded() { if (!s_All.Contains(this)) s_All.Add(this); }
        internal override void OnRemoved() {
            s_All.Remove(this);
            s_Current = Current(s_Current, this, () => s_All.Count > 0 ? s_All[s_All.Count - 1] : null);
        }
    }
}

namespace UnityEngine.InputSystem.XInput {
    public class XInputController : Gamepad { }
}

namespace UnityEngine.InputSystem.Controls {
    // Stand-in only: SetPressed(bool) from the host (or a state change) records the frame for wasPressed/ReleasedThisFrame.
    public class ButtonControl : InputControl<float> {
        private int m_PressFrame = -1, m_ReleaseFrame = -1;
        internal ButtonControl any;
        public bool isPressed => ReadValue() >= 0.5f;
        public bool wasPressedThisFrame => m_PressFrame == Time.frameCount;
        public bool wasReleasedThisFrame => m_ReleaseFrame == Time.frameCount;
        /// <summary>
        /// The press point argument is ignored and the fixed 0.5 of isPressed decides, so
        /// IsPressed(0.9f) is true for a value of 0.6; Unity compares against the given point when
        /// it is above zero.
        /// </summary>
        public bool IsPressed(float buttonPressPoint = 0f) => isPressed;
        public void SetPressed(bool pressed) => SetValue(pressed ? 1f : 0f);
        internal override void SetValue(float v) {
            bool was = isPressed;
            base.SetValue(v);
            if (!was && isPressed) m_PressFrame = Time.frameCount;
            if (was && !isPressed) m_ReleaseFrame = Time.frameCount;
            if (any != null && isPressed != was) any.SetPressed(isPressed);
        }
    }
    public class AxisControl : InputControl<float> { }
    public class KeyControl : ButtonControl {
        public Key keyCode { get; internal set; }
    }
    public class AnyKeyControl : ButtonControl { }
    public class IntegerControl : InputControl<int> { }
    public class Vector2Control : InputControl<Vector2> {
        public float x => ReadValue().x;
        public float y => ReadValue().y;
    }
    public class DeltaControl : Vector2Control { }
    public class StickControl : Vector2Control { }
    public class DpadControl : Vector2Control { }
}

namespace UnityEngine.InputSystem.LowLevel {
    public enum MouseButton { Left, Right, Middle, Forward, Back }
    public enum InputUpdateType { None = 0, Dynamic = 1, Fixed = 2, BeforeRender = 4, Editor = 8, Manual = 16, Default = 3 }

    public struct MouseState {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 scroll;
        public ushort buttons;
        public ushort displayIndex;
        public ushort clickCount;
        public MouseState WithButton(MouseButton button, bool state = true) {
            int bit = 1 << (int)button;
            if (state) buttons |= (ushort)bit; else buttons &= (ushort)~bit;
            return this;
        }
    }

    public struct InputEventPtr {
        public int deviceId { get; set; }
        public double time { get; set; }
        public bool valid => deviceId != 0;
        public bool handled { get; set; }
    }

    public static class InputState {
        public static double currentTime => Time.realtimeSinceStartup;
        /// <summary>
        /// updateType and eventPtr are ignored here, unlike in Unity: the value is written at once
        /// and lastUpdateTime takes realtimeSinceStartup.
        /// </summary>
        public static void Change<TValue>(InputControl<TValue> control, TValue value, InputUpdateType updateType = default, InputEventPtr eventPtr = default) where TValue : struct {
            control.SetValue(value);
            if (control.device != null) control.device.lastUpdateTime = currentTime;
        }
        /// <summary>
        /// Only Mouse overrides ApplyState, so for a keyboard or gamepad this only stamps
        /// lastUpdateTime; Unity copies the state into any device whose format matches.
        /// </summary>
        public static void Change<TState>(InputDevice device, TState state, InputUpdateType updateType = default, InputEventPtr eventPtr = default) where TState : struct {
            device.ApplyState(state);
            device.lastUpdateTime = currentTime;
        }
    }
}
