/*
 * Drives an on/off switch from a slider, where the slider sitting at its minimum means on.
 * Changing the slider refreshes the fill color and labels and raises SwitchDone with the new
 * state. InitializeSwitchView sets the look and the slider position without raising it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.Game.CustomViews
{
    public class SwitchView : MonoBehaviour
    {
        public event Action<bool> SwitchDone;

        [SerializeField] private Image _fill;
        [SerializeField] private TextMeshProUGUI _offLabel;
        [SerializeField] private TextMeshProUGUI _onLabel;
        [SerializeField] private Slider _slider;
        [SerializeField] private Color _fillColor;

        public bool IsOn
        {
            // Compares against minValue rather than reading a stored flag, so the slider position
            // is the only state; the setter only updates visuals.
            get => _slider.value == _slider.minValue;

            private set
            {
                _fill.color = value ? Color.clear : _fillColor;

                _offLabel.text = value ? "" : "off";
                _onLabel.text = value ? "on" : "";
            }
        }

        private void Awake()
        {
            _slider.onValueChanged.AddListener(HandleValueChanged);
        }

        public void InitializeSwitchView(bool isOn)
        {
            IsOn = isOn;
            // Set without notifying, so SwitchDone fires only for the user's own toggles.
            _slider.SetValueWithoutNotify(isOn ? _slider.minValue : _slider.maxValue);
        }

        private void HandleValueChanged(float value)
        {
            IsOn = _slider.value == _slider.minValue;
            SwitchDone?.Invoke(IsOn);
        }
    }
}
