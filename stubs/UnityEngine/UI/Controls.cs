// Stand-in for the Unity UI controls (UnityEngine.UI Selectable, Button, Toggle, Slider,
// InputField, ScrollRect): they keep their state and call their listeners, and a ScrollRect's drag
// moves its content. A click (the start's `click` command or a test) invokes Button.onClick or
// flips Toggle.isOn itself.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private Image _image;
        public bool interactable { get; set; } = true;

        // The target graphic: the Image on the same object, as on a control made from Unity's menu
        // (which always carries one; a blank placeholder control gets it on first use).
        public Image image
        {
            get => _image ? _image : _image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
            set => _image = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => _isOn = value;
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        private float _value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => _value;
            set
            {
                var clamped = Mathf.Clamp(value, minValue, maxValue);
                if (_value == clamped) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public void SetValueWithoutNotify(float input) => _value = Mathf.Clamp(input, minValue, maxValue);
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        private string _text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>A drag moves the content by the pointer's delta.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content) content.anchoredPosition += eventData.delta;
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
