// Stand-in for Unity's UI package (UnityEngine.UI selectables: Button, Toggle, Slider, Scrollbar, ScrollRect, InputField), written for this project: state and events, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Interactable state, pointer state and selection. A CanvasGroup above that is not
    /// interactable makes it not interactable too.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [NonSerialized] private bool _pointerDown;
        [NonSerialized] private bool _pointerInside;

        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        protected bool IsPressed() => IsActive() && _pointerDown;

        protected bool IsHighlighted() => IsActive() && IsInteractable() && _pointerInside && !_pointerDown;

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system != null && !system.alreadySelecting)
            {
                system.SetSelectedGameObject(gameObject);
            }
        }

        protected static bool IsLeft(PointerEventData eventData) => eventData == null || eventData.button == PointerEventData.InputButton.Left;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (!IsLeft(eventData))
            {
                return;
            }
            if (IsInteractable())
            {
                Select();
            }
            _pointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (IsLeft(eventData))
            {
                _pointerDown = false;
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => _pointerInside = true;

        public virtual void OnPointerExit(PointerEventData eventData) => _pointerInside = false;

        /// <summary>
        /// Empty here, while Unity's selectable records the selection and updates its visual state
        /// and transition.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        protected override void OnDisable()
        {
            _pointerDown = false;
            _pointerInside = false;
            base.OnDisable();
        }
    }

    /// <summary>A click (the pointer path or Submit) runs onClick when active and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsLeft(eventData))
            {
                Press();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    /// <summary>
    /// isOn raises onValueChanged. In a group, turning one on turns the others off, and when the
    /// group does not allow switching off, the last one on stays on.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                {
                    m_Group.UnregisterToggle(this);
                }
                m_Group = value;
                JoinGroup();
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void JoinGroup()
        {
            if (m_Group != null && IsActive())
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn)
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (graphic != null)
            {
                // Always instant here, while Unity fades over a short time unless toggleTransition
                // is None, a setting this stub lacks.
                graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsLeft(eventData))
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();

        protected override void OnEnable()
        {
            base.OnEnable();
            JoinGroup();
        }

        protected override void OnDisable()
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            base.OnDisable();
        }
    }

    /// <summary>
    /// Unity's group also enforces a valid state on enable and start, switching its first toggle on
    /// when none is on and switching off is not allowed; this stub never does so on its own.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] private List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        /// <summary>
        /// Unity throws ArgumentException when the toggle is not registered in the group, but this
        /// stub turns off the others without that check.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in _toggles.Where(t => t != toggle).ToArray())
            {
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);

        public bool AnyTogglesOn() => _toggles.Any(t => t.isOn);

        public IEnumerable<Toggle> ActiveToggles() => _toggles.Where(t => t.isOn);

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool allow = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle toggle in _toggles.ToArray())
            {
                if (sendCallback)
                {
                    toggle.isOn = false;
                }
                else
                {
                    toggle.SetIsOnWithoutNotify(false);
                }
            }
            allowSwitchOff = allow;
        }
    }

    /// <summary>The value stays within min and max (whole numbers when asked); a change raises onValueChanged.</summary>
    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        /// <summary>
        /// fillRect and handleRect are never moved here, and no pointer or drag handler sets the
        /// value, unlike Unity's slider, which repositions them on each change and follows the
        /// pointer.
        /// </summary>
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
            set { Set(Mathf.Lerp(m_MinValue, m_MaxValue, value), true); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            v = m_WholeNumbers ? Mathf.Round(v) : v;
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>The value stays within 0..1 (on its steps when it has some); a change raises onValueChanged.</summary>
    public class Scrollbar : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        /// <summary>
        /// handleRect is never moved and the bar cannot be dragged, unlike Unity's scrollbar.
        /// </summary>
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }

        public float value
        {
            get { return m_NumberOfSteps > 1 ? Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1) : m_Value; }
            set { Set(value, true); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set
            {
                m_NumberOfSteps = value;
                Set(m_Value, true);
            }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool sendCallback)
        {
            float before = value;
            m_Value = Mathf.Clamp01(input);
            if (sendCallback && before != value)
            {
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Keeps the normalized scroll position (x 0 = left edge, y 1 = top edge), moves the content
    /// over the part of it that the viewport hides, and keeps its scrollbars in step.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] private Vector2 _normalized = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        /// <summary>
        /// velocity, inertia, decelerationRate and scrollSensitivity are only stored, so no
        /// dragging, wheel scrolling, inertia or elastic return happens here.
        /// </summary>
        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 normalizedPosition
        {
            // Returns the last value set, while Unity works it out from the content and viewport
            // bounds each time it is read.
            get { return _normalized; }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalized.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalized.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        public void StopMovement() => velocity = Vector2.zero;

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            value = movementType == MovementType.Clamped ? Mathf.Clamp01(value) : value;
            if (_normalized[axis] == value)
            {
                return;
            }
            _normalized[axis] = value;
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            float hidden = content != null && view != null ? content.rect.size[axis] - view.rect.size[axis] : 0f;
            if (hidden > 0f)
            {
                Vector2 position = content.anchoredPosition;
                position[axis] = axis == 0 ? -value * hidden : (1f - value) * hidden;
                content.anchoredPosition = position;
            }
            Scrollbar bar = axis == 0 ? horizontalScrollbar : verticalScrollbar;
            if (bar != null)
            {
                bar.SetValueWithoutNotify(value);
            }
            // Raised at once on every accepted change here, while Unity raises it from LateUpdate
            // once the content has moved; Unity also zeroes that axis's velocity, which this stub
            // leaves as it is.
            m_OnValueChanged.Invoke(_normalized);
        }
    }

    /// <summary>
    /// Text entry: setting text raises onValueChanged (cut to characterLimit); ending the edit
    /// (DeactivateInputField, or losing the selection) raises onEndEdit.
    /// </summary>
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public ContentType contentType { get; set; }
        public bool readOnly { get; set; }
        public bool isFocused { get; private set; }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text, true);
            }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (value == m_Text)
            {
                return;
            }
            m_Text = value;
            if (textComponent != null)
            {
                // Only masking uses contentType here; Unity's IntegerNumber, DecimalNumber and
                // similar types also filter out characters that don't fit when text is set.
                bool hidden = contentType == ContentType.Password || contentType == ContentType.Pin;
                textComponent.text = hidden ? new string('*', value.Length) : value;
            }
            if (placeholder != null)
            {
                placeholder.enabled = value.Length == 0;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>
        /// Focus is taken at once here, while Unity also needs a text component with a font and
        /// takes focus on its next update.
        /// </summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                isFocused = true;
            }
        }

        public void DeactivateInputField()
        {
            if (isFocused)
            {
                isFocused = false;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsLeft(eventData))
            {
                ActivateInputField();
            }
        }

        /// <summary>
        /// Unity's InputField only activates on Submit and ignores it while focused; ending the
        /// edit with Enter comes from its key handling, which this stub lacks.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (isFocused)
            {
                DeactivateInputField();
            }
            else
            {
                ActivateInputField();
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
