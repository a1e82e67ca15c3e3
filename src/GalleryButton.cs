/*
 * Wraps a UI button as a view that raises Clicked on a real press or on SimulateClick, and exposes
 * its RectTransform and active state.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

public class GalleryButton : MonoBehaviour, IGalleryButton, IView
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private RectTransform _rectTransform;

    public RectTransform RectTransform => _rectTransform;

    public event Action Clicked;

    public void SimulateClick()
    {
        // Goes through the same handler as a real press, so Clicked subscribers cannot tell the
        // two apart.
        ButtonOnClicked();
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
    
    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        _button.onClick.AddListener(ButtonOnClicked);
    }

    private void ButtonOnClicked()
    {
        Clicked?.Invoke();
    }
}
