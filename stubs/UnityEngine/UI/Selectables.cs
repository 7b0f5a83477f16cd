// Stand-in for Unity's engine API (UnityEngine.UI): Selectable and its controls (Button, Toggle, Slider, Scrollbar, ScrollRect, Dropdown, InputField).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI {
    /// <summary>
    /// Navigation, colors and sprites are plain data. Selectable derives one of five states from
    /// its pointer, selection and interactable flags and re-applies that state on every change. Its
    /// controls clamp and store their values and report changes through their events, and toggles
    /// in a group switch the others off. No keyboard text entry, dragging or dropdown list is
    /// simulated.
    /// </summary>
    [Serializable]
    public struct Navigation : IEquatable<Navigation> {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public bool wrapAround { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
        public bool Equals(Navigation other) => mode == other.mode && wrapAround == other.wrapAround && selectOnUp == other.selectOnUp
            && selectOnDown == other.selectOnDown && selectOnLeft == other.selectOnLeft && selectOnRight == other.selectOnRight;
    }

    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock> {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock {
            normalColor = new Color(1f, 1f, 1f, 1f), highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f), selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
        };
        public bool Equals(ColorBlock o) => normalColor == o.normalColor && highlightedColor == o.highlightedColor && pressedColor == o.pressedColor
            && selectedColor == o.selectedColor && disabledColor == o.disabledColor && colorMultiplier == o.colorMultiplier && fadeDuration == o.fadeDuration;
    }

    [Serializable]
    public struct SpriteState {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    /// <summary>
    /// Unlike Unity's AnimationTriggers, this holds no trigger names, and the Animation transition
    /// sets no Animator trigger in this stub.
    /// </summary>
    [Serializable]
    public class AnimationTriggers {
    }

    // Keeps Unity's selection state (pointer inside/down, selected, interactable with the parents' CanvasGroups) and calls
    // DoStateTransition whenever it changes; the transition itself draws nothing, except the sprite swap that code can read back.
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        private bool isPointerInside, isPointerDown, hasSelection;

        public Transition transition { get => m_Transition; set { m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get => m_Colors; set { m_Colors = value; OnSetProperty(); } }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
        public bool interactable {
            get => m_Interactable;
            set {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!m_Interactable && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        protected SelectionState currentSelectionState {
            get {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }
        protected bool IsPressed() => IsActive() && IsInteractable() && isPointerDown;

        public virtual bool IsInteractable() {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent) {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        private void OnSetProperty() => DoStateTransition(currentSelectionState, false);
        private void EvaluateAndTransitionToSelectionState() { if (IsActive() && IsInteractable()) DoStateTransition(currentSelectionState, false); }

        protected override void OnEnable() {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject == gameObject) hasSelection = true;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }
        protected override void OnDisable() {
            s_Selectables.Remove(this);
            InstantClearState();
            base.OnDisable();
        }
        protected override void OnCanvasGroupChanged() => OnSetProperty();
        protected virtual void InstantClearState() {
            isPointerInside = false; isPointerDown = false; hasSelection = false;
            DoStateTransition(SelectionState.Normal, true);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant) {
            if (m_Transition != Transition.SpriteSwap || image == null) return;
            Sprite s = null;
            switch (state) {
                case SelectionState.Highlighted: s = m_SpriteState.highlightedSprite; break;
                case SelectionState.Pressed: s = m_SpriteState.pressedSprite; break;
                case SelectionState.Selected: s = m_SpriteState.selectedSprite; break;
                case SelectionState.Disabled: s = m_SpriteState.disabledSprite; break;
            }
            image.overrideSprite = s;
        }

        /// <summary>
        /// Only Explicit links are followed; Unity also searches for the nearest selectable in the
        /// Automatic, Horizontal and Vertical modes, which give null here, so OnMove then selects
        /// nothing.
        /// </summary>
        public virtual Selectable FindSelectableOnLeft() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : null;
        public virtual Selectable FindSelectableOnRight() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : null;
        public virtual Selectable FindSelectableOnUp() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : null;
        public virtual Selectable FindSelectableOnDown() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : null;
        private void Navigate(AxisEventData eventData, Selectable sel) { if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject; }
        public virtual void OnMove(AxisEventData eventData) {
            switch (eventData.moveDir) {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            var es = EventSystem.current;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && es != null) es.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerUp(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransitionToSelectionState(); }
        public virtual void Select() {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        private void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        /// <summary>
        /// After a submit, Unity fades to the pressed state and back over the fade duration; this
        /// stub only re-applies the current state.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) {
            Press();
            if (IsActive() && IsInteractable()) DoStateTransition(currentSelectionState, false);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        /// <summary>
        /// Never faded in or out as isOn changes in this stub, unlike Unity, which cross-fades this
        /// graphic's alpha.
        /// </summary>
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); }
        protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue) {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value, bool sendCallback) {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()) {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour {
        [SerializeField] private bool m_AllowSwitchOff;
        protected List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true) {
            if (!m_Toggles.Contains(toggle)) throw new ArgumentException("Toggle " + toggle + " is not part of ToggleGroup " + this);
            foreach (var t in m_Toggles.ToArray()) {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }
        public bool AnyTogglesOn() => m_Toggles.Find(x => x.isOn) != null;
        public void EnsureValidState() {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
        }
        protected override void Start() { EnsureValidState(); base.Start(); }
    }

    public class Slider : Selectable {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] private bool m_WholeNumbers;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        private float ClampValue(float input) {
            float v = Mathf.Clamp(input, minValue, maxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }
        /// <summary>
        /// Unlike Unity, the fill and handleRect are never moved to show the new value.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback = true) {
            float v = ClampValue(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// The handle is never moved here, and Unity's public numberOfSteps is absent, so the value is
    /// stepped only when serialized data sets the field.
    /// </summary>
    public class Scrollbar : Selectable {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] private float m_Value, m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public float value {
            get => m_NumberOfSteps > 1 ? Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1) : m_Value;
            set => Set(value);
        }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        private void Set(float input, bool sendCallback = true) {
            float current = m_Value;
            m_Value = Mathf.Clamp01(input);
            if (current == value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }
    }

    // No layout here: the normalized scroll positions are kept (and mirrored to the scrollbars) and onValueChanged is raised on change.
    public class ScrollRect : UIBehaviour {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        private Vector2 m_Normalized = new Vector2(0f, 1f);
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 velocity { get; set; }
        public Vector2 normalizedPosition { get => m_Normalized; set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); } }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => SetNormalized(value, 1); }
        private void SetNormalized(float value, int axis) {
            if (movementType == MovementType.Clamped) value = Mathf.Clamp01(value);
            Vector2 n = m_Normalized;
            if (axis == 0) { if (n.x == value) return; n.x = value; } else { if (n.y == value) return; n.y = value; }
            m_Normalized = n;
            if (axis == 0 && horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(value);
            if (axis == 1 && verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(value);
            onValueChanged.Invoke(m_Normalized);
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler {
        [Serializable] public class OptionData {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public bool IsExpanded { get; private set; }
        public int value { get => m_Value; set => Set(value); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        private void Set(int input, bool sendCallback = true) {
            int v = m_Options.Count == 0 ? 0 : Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }
        public void RefreshShownValue() {
            var data = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText != null) captionText.text = data != null && data.text != null ? data.text : "";
            if (captionImage != null) captionImage.sprite = data?.image;
        }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        /// <summary>
        /// Only the flag changes: unlike Unity, no option list is built, so no item can be picked
        /// and value changes only from code.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) IsExpanded = true; }
        public void Hide() => IsExpanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] private string m_Text = string.Empty;
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public EndEditEvent onEndEdit { get; set; } = new EndEditEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent { get; set; }
        public int characterLimit { get; set; }
        public bool isFocused { get; private set; }
        public string text { get => m_Text; set => SetText(value, true); }
        private void SetText(string value, bool sendCallback) {
            value ??= "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (textComponent != null) textComponent.text = value;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }
        /// <summary>
        /// Focus is set at once here; Unity defers activation to the next frame's update and also
        /// needs a text component with a font.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(m_Text); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        /// <summary>
        /// In Unity, a submit event only asks for activation when the field is not focused, and
        /// onSubmit comes from pressing Enter while editing; here a focused field raises onSubmit
        /// and then onEndEdit.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) {
            if (!IsActive() || !IsInteractable()) return;
            if (isFocused) { onSubmit.Invoke(m_Text); DeactivateInputField(); } else ActivateInputField();
        }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
    }
}
