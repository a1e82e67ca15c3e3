/*
 * Two-finger pinch changes the canvas scaleFactor and pans the Panner by the fingers' average
 * movement. It also raises the static IsPinching flag, which Panner checks to ignore drags. Map
 * loads restore the base scale captured at Start. Switching to the gameplay screen jumps to twice
 * the base scale and tweens back down over 0.6 seconds.
 */
using Assets.Scripts;
using UnityEngine;


public class PinchZoom : MonoBehaviour
{
    public static PinchZoom instance;
    public Canvas canvas;
    public float zoomSpeed = 0.21f;
    public float _baseScale;

    [SerializeField] private Panner _panner;

    public bool CanZoom { get; set; } = true;

    public static bool IsPinching = false;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        TileManager.instance.MapLoaded += Reset;
        // Captured once, so later resets return to the scale the canvas had at Start.
        _baseScale = canvas.scaleFactor;
        GameUIManager.instance.GameSceneChanged += OnSceneChanged;
    }

    private void OnSceneChanged(ScreenStates state)
    {
        if (state == ScreenStates.Gameplay)
        {
            canvas.scaleFactor = _baseScale * 2;
            ResetZoomAnimated();
        }
    }

    private void ResetZoomAnimated()
    {
        // Pinching is off during the animation and comes back on completion only if it was on, so
        // game mode's zoom lock holds.
        var couldZoom = CanZoom;
        CanZoom = false;
        LeanTween.cancel(canvas.gameObject);
        LeanTween.value(canvas.gameObject, canvas.scaleFactor, _baseScale, 0.6f).setEaseInOutQuad()
            .setOnUpdate(val =>
            {
                // Stops writes if the canvas is destroyed while the tween still runs.
                if (canvas == null) return;
                canvas.scaleFactor = val;
            })
            .setOnComplete(() => { CanZoom = couldZoom; });
    }

    void OnDestroy()
    {
        if (TileManager.instance != null)
        {
            TileManager.instance.MapLoaded -= Reset;
        }

        if (GameUIManager.instance != null)
        {
            GameUIManager.instance.GameSceneChanged -= OnSceneChanged;
        }
    }

    public void Reset()
    {
        // Stops any running scale tween so it no longer writes scaleFactor after the base is
        // restored.
        LeanTween.cancel(canvas.gameObject);
        canvas.scaleFactor = _baseScale;
        CanZoom = true;
        IsPinching = false;
    }

    void Update()
    {
        if (!CanZoom) return;

        if (Input.touchCount == 2)
        {
            IsPinching = true;

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // With fingers 200 apart last frame and 250 now, the difference is -50, so the scale
            // rises by 50*0.21*0.1 = 1.05 before clamping.
            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            float difference = (prevMagnitude - currentMagnitude);
            canvas.scaleFactor -= difference * zoomSpeed * 0.1f;
            canvas.scaleFactor = Mathf.Clamp(canvas.scaleFactor, 0.5f, 2f);
            Vector2 deltaPosition = (touchOne.deltaPosition + touchZero.deltaPosition) * 0.5f;
            _panner.Pan(deltaPosition);
        }
        else if (IsPinching && Input.touchCount == 0)
        {
            IsPinching = false;
        }
    }
}
