/*
 * Slides a UI element between a shown pose and a hidden pose and can also fade it. In pivot mode
 * the poses are pivot values and the pivot is tweened. In rect mode the shown pose is the
 * anchoredPosition found at Awake, and the anchoredPosition is tweened. Awake puts the element in
 * the hidden pose and caches the fade targets, so a fade only works once Awake has run. IsShown
 * records the last requested state.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class UIAppearance : MonoBehaviour
{
    [SerializeField] private Vector2 _pivotOnScreen = new(0.5f, 0.5f);
    [SerializeField] private Vector2 _pivotOffScreen = new(0, 0);
    [SerializeField] private float _duration = .3f;

    [SerializeField] private bool _useFade;
    [SerializeField] private bool _showOnStart = false;
    [SerializeField] private bool _moveOnRect = false;

    [HideInInspector] public bool IsShown = false;

    private UnityEngine.UI.Image _image;
    private RectTransform _rect;
    private TextAdapter _textAdapter;
    private CanvasGroup _canvasGroup;

    protected virtual void Awake()
    {
        _rect = GetComponent<RectTransform>();

        if (_moveOnRect)
        {
            // Overwrites the serialized shown pose with the position laid out in the scene, then
            // hides the element.
            _pivotOnScreen = _rect.anchoredPosition;
            _rect.anchoredPosition = _pivotOffScreen;
        }
        else
        {
            _rect.pivot = _pivotOffScreen;
        }

        // The fade components are looked up only when fading is on, so with _useFade off they stay
        // null.
        if (!_useFade)
        {
            return;
        }

        _textAdapter = GetComponent<TextAdapter>();
        _image = GetComponent<UnityEngine.UI.Image>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    [ContextMenu("Apply Current To Pivots")]
    public void ApplyCurrentToPivots()
    {
        // Sets both poses to the current position (the pivot in pivot mode), so shown and hidden
        // match until one is edited.
        var rect = transform as RectTransform;
        _pivotOnScreen = _pivotOffScreen = _moveOnRect ? rect.anchoredPosition : rect.pivot;
    }


    protected virtual void Start()
    {
        if (_showOnStart)
        {
            // The start-up show also uses the transition.
            Show(true);
        }
    }

    public virtual void Show(bool visibility, bool useTransition = true)
    {
        if (_moveOnRect)
        {
            MoveToDesitnationRect(visibility, useTransition);
        }
        else
        {
            MoveToDestinationPivot(visibility, useTransition);
        }

        if (_useFade)
        {
            FadeToDestination(visibility);
        }
    }

    private void MoveToDestinationPivot(bool visibility, bool useTransition = true)
    {
        IsShown = visibility;

        var dest = visibility ? _pivotOnScreen : _pivotOffScreen;

        // Covers calls made before Awake has cached the RectTransform.
        if (_rect == null)
        {
            _rect = GetComponent<RectTransform>();
        }

        if (!useTransition)
        {
            _rect.pivot = dest;
            return;
        }

        // Starts from the current pivot, so a show or hide begun mid-slide continues from wherever
        // the element is.
        LeanTween.value(gameObject, _rect.pivot, dest, _duration)
            .setOnUpdate((Vector2 val) => { _rect.pivot = val; })
            .setEaseInOutCubic();
    }

    private void MoveToDesitnationRect(bool visibility, bool useTransition = true)
    {
        IsShown = visibility;

        var dest = visibility ? _pivotOnScreen : _pivotOffScreen;

        if (_rect == null)
        {
            _rect = GetComponent<RectTransform>();
        }

        if (!useTransition)
        {
            _rect.anchoredPosition = dest;
            return;
        }

        LeanTween.value(gameObject, _rect.anchoredPosition, dest, _duration)
            .setOnUpdate((Vector2 val) => { _rect.anchoredPosition = val; })
            .setEaseInOutCubic();
    }

    private void FadeToDestination(bool visibility)
    {
        var targetAlpha = visibility ? 1 : 0;

        // The tween runs 0 to 1, and each frame moves the current alpha that fraction toward the
        // target. Alpha therefore reaches the target exactly at 1, starting from whatever alpha is
        // current. When hiding from alpha 1, a value of 0.5 gives 0.5.
        LeanTween.value(gameObject, 0f, 1f, _duration)
            .setOnUpdate((float val) => { SetFadeMoment(targetAlpha, val); })
            .setEaseInOutCubic();
    }

    /// <summary>
    /// Each of the three targets may be missing, and a null one is skipped.
    /// </summary>
    private void SetFadeMoment(float targetAlpha, float lerpVal)
    {
        if (_textAdapter != null)
        {
            var color = _textAdapter.color;
            color.a = targetAlpha;
            _textAdapter.color = Color.Lerp(_textAdapter.color, color, lerpVal);
        }

        if (_image != null)
        {
            var color = _image.color;
            color.a = targetAlpha;
            _image.color = Color.Lerp(_image.color, color, lerpVal);
        }

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, targetAlpha, lerpVal);
        }
    }
}
