/*
 * Pans a target RectTransform by pointer drag deltas, keeping it within a circle of radius
 * _currentMaxDistance around the local origin. After release it coasts the target with a
 * coroutine. Pinch zoom calls Pan directly with the averaged touch delta, and drags are ignored
 * while the static PinchZoom.IsPinching flag is set. Each map load resets the position, the limit
 * and any coasting. IsOverflowMaxDistance, set by the last Pan, decides at drag end whether to
 * coast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Game.Scripts.Data;
using UnityEngine;
using UnityEngine.EventSystems;

public class Panner : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPanner
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one exposed.
    /// </summary>
    public static Panner instance;

    private float _maxDistance = 1400;

    [SerializeField] private Canvas _canvas;
    [SerializeField] private RectTransform _target;
    [SerializeField] private EndDragEventConfig _endDragEventConfig;

    [SerializeField] private PinchZoom _canvasZoom;

    private bool _canPan = true;
    private Coroutine _stopDragRoutine;
    /// <summary>
    /// Starts at 0 and is set only in Reset, so until a map has loaded, Pan keeps the target at the
    /// origin.
    /// </summary>
    private float _currentMaxDistance;

    /// <summary>
    /// Static and shared: true from drag begin until drag end or a reset.
    /// </summary>
    public static bool IsPanning;

    [HideInInspector] public bool IsOverflowMaxDistance = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Removed again in OnDestroy.
        TileManager.instance.MapLoaded += Reset;
        Debug.Log($"Int Pointer Size : {IntPtr.Size}");
    }

    public void EnteredGameMode()
    {
        // Cancels tweens and coasting before snapping to the origin, so neither can move the
        // target afterwards.
        LeanTween.cancel(_target.gameObject);
        StopDragCoroutine();
        _target.localPosition = Vector3.zero;
        IsPanning = false;

        _canvasZoom.Reset();
        _canvasZoom.CanZoom = false;
    }

    public void EnterLobby()
    {
        _canvasZoom.CanZoom = true;
    }

    void OnDestroy()
    {
        if (TileManager.instance != null)
        {
            TileManager.instance.MapLoaded -= Reset;
        }
    }

    private void Reset()
    {
        _currentMaxDistance = _maxDistance;
        StopDragCoroutine();
        _target.localPosition = Vector3.zero;
        _canPan = true;
        IsPanning = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_canPan) return;

        if (PinchZoom.IsPinching) return;

        Pan(eventData.delta);
    }

    public void Pan(Vector2 deltaPosition)
    {
        var deltaPositionV3 = new Vector3(deltaPosition.x, deltaPosition.y, 0);

        var nextLocalPos = _target.localPosition + deltaPositionV3;

        // Clamps along the current direction, not the next one. At (1000,0) with limit 1400 and
        // delta (500,0), the next length is 1500, so the target goes to (1400,0). At the origin,
        // normalized is zero and the target stays put.
        if (nextLocalPos.magnitude > _currentMaxDistance)
        {
            var maxPos = _target.localPosition.normalized * _currentMaxDistance;
            _target.localPosition = maxPos;
            IsOverflowMaxDistance = true;
        }
        else
        {
            _target.localPosition = nextLocalPos;
            IsOverflowMaxDistance = false;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsPanning = true;
        StopDragCoroutine();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsPanning = false;
        // Coasts only when the last Pan stayed within the limit.
        if (!IsOverflowMaxDistance)
        {
            SmoothlyEndDrag(eventData);
        }

        IsOverflowMaxDistance = false;
    }

    public void SmoothlyEndDrag(PointerEventData eventData)
    {
        var deltaPosition = new Vector3(eventData.delta.x, eventData.delta.y, 0);
        _stopDragRoutine = StartCoroutine(SmoothlyStopDragRoutine(deltaPosition));
    }

    IEnumerator SmoothlyStopDragRoutine(Vector3 positionOffset)
    {
        float elapsedTime = 0;
        // The coast aims at the release delta times OffsetMultiplier. A delta of (10,0) with a
        // multiplier of 20 ends 200 units ahead.
        var eventConfigOffsetPos = positionOffset * _endDragEventConfig.OffsetMultiplier;
        var finalEndPos = _target.localPosition + eventConfigOffsetPos;
        while (elapsedTime < _endDragEventConfig.Duration)
        {
            var nextLocalPos = _target.localPosition + positionOffset;
            // Tests one raw delta step from the current position; if that step would leave the
            // circle, the end point becomes the rim along the current direction.
            if (nextLocalPos.magnitude > _currentMaxDistance)
            {
                var maxPos = _target.localPosition.normalized * _currentMaxDistance;
                finalEndPos = maxPos;
            }

            // Moves a fraction deltaTime*Speed of the remaining gap each frame, an easing that
            // runs for Duration seconds whether or not the end point is reached.
            _target.localPosition = Vector3.Lerp(_target.localPosition, finalEndPos,
                Time.deltaTime * _endDragEventConfig.Speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing when no coroutine is stored.
    /// </summary>
    public void StopDragCoroutine()
    {
        if (_stopDragRoutine != null)
        {
            StopCoroutine(_stopDragRoutine);
            _stopDragRoutine = null;
        }
    }
}
