/*
 * Wraps either a TextMeshProUGUI or a legacy UI Text on the same GameObject behind one text, color
 * and rectTransform API. Each member calls TryInit before use, so the adapter works even when
 * accessed before Awake has run. When both components are present, TextMesh Pro is chosen.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class TextAdapter : MonoBehaviour
	{
		/// <summary>
		/// Holds the text component that TryInit picked; it stays null until Awake or the first
		/// property access.
		/// </summary>
		public MaskableGraphic BaseText { get; private set; }

		private TextMeshProUGUI _textMeshProText;
		private Text _unityText;
		private bool _isInit;

		private void Awake()
		{
			TryInit();
		}

		public RectTransform rectTransform
		{
			get
			{
				TryInit();
				if (_textMeshProText != null)
				{
					return _textMeshProText.rectTransform;
				}
				return _unityText.rectTransform;
			}
		}

		public string text
		{
			get
			{
				TryInit();

				if (_textMeshProText != null)
				{
					return _textMeshProText.text;
				}
				return _unityText.text;
			}
			set
			{
				TryInit();

				if (_textMeshProText != null)
				{
					_textMeshProText.text = value;
					return;
				}
				_unityText.text = value;
			}
		}

		public Color color
		{
			get
			{
				TryInit();
				if (_textMeshProText != null)
				{
					return _textMeshProText.color;
				}
				return _unityText.color;
			}

			set
			{
				TryInit();

				if (_textMeshProText != null)
				{
					_textMeshProText.color = value;
					return;
				}
				_unityText.color = value;
			}
		}

		private void TryInit()
		{
			if (_isInit)
			{
				return;
			}

			_textMeshProText = GetComponent<TextMeshProUGUI>();
			if (_textMeshProText != null)
			{
				BaseText = _textMeshProText;
				return;
			}

			_unityText = GetComponent<Text>();

			// Throws when the GameObject has neither text component, so Awake and every property
			// access fail in that case.
			if (_textMeshProText == null && _unityText == null)
			{
				throw new Exception(string.Format("TextAdapter on gameobject '{0}' with no text component.", name));
			}
			BaseText = _unityText;
			_isInit = true;
		}
	}
}
