/*
 * Keeps a UI element over a world-space target and hides it while it is off screen. Follow sets
 * the target and an optional screen offset, then initializes by caching the transform, Camera.main
 * and an optional CanvasGroup. Update does nothing until Follow has run. After that, each frame
 * moves the element to the target's screen position plus the offset. Visibility changes, and
 * IsInScreen is raised, only when the on-screen state flips. Subclasses can override the position,
 * the visibility effect and the extra destroy work.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CanvasFollowWorldObject : MonoBehaviour {
    public event Action<CanvasFollowWorldObject> Destroyed;
    public event Action<bool> IsInScreen;

    public bool LastOnScreenState => _lastOnScreenState;
    protected CanvasGroup CanvasGroup { get; private set; }
    protected Transform TargetTransform { get; private set; }
    protected Vector3 ScreenBoundsOffset { get; private set; }

    private bool _lastOnScreenState;
    private Transform _transform;
    private Camera _camera;

    /// <summary>
    /// Subclass cleanup runs before Destroyed is raised, and the event is then cleared so that
    /// every listener is dropped.
    /// </summary>
    protected void OnDestroy() {
        InternalOnDestroy();
        Destroyed.SafeInvoke(this);
        Destroyed = null;
    }

    protected void Update() {
        if (TargetTransform == null || _camera == null) {
            return;
        }

        FollowTarget();
        HandleUiCulling();
    }

    protected virtual void InitializeCanvas() {
        CanvasGroup = GetComponent<CanvasGroup>();
        _transform = transform;
        _camera = Camera.main;
        // The forced first check sets alpha and raises IsInScreen even when the state matches the
        // default false.
        HandleUiCulling(true);
    }

    protected virtual Vector3 GetFollowPosition() {
        var transformPosition = TargetTransform.position;
        var screenPosition = _camera.WorldToScreenPoint(transformPosition);
        return screenPosition + ScreenBoundsOffset;
    }

    protected virtual void SetVisibility(bool isVisible) {
        if (CanvasGroup == null) {
            return;
        }

        CanvasGroup.alpha = (isVisible) ? 1 : 0;
    }

    protected virtual void InternalOnDestroy() {
    }

    public void Follow(Transform transform, Vector3 screenBoundsOffset = default) {
        TargetTransform = transform;
        ScreenBoundsOffset = screenBoundsOffset;
        InitializeCanvas();
    }

    private void FollowTarget() {
        _transform.position = GetFollowPosition();
    }

    private void HandleUiCulling(bool isFirstTime = false) {
        // The test uses the element's position after it has moved this frame, and UiUtil checks
        // that position against Camera.main, not against the cached camera.
        var isOnScreen = UiUtil.IsScreenPointOnScreen(_transform.position);
        if (isOnScreen == _lastOnScreenState && !isFirstTime) {
            return;
        }

        SetVisibility(isOnScreen);
        IsInScreen.SafeInvoke(isOnScreen);
        _lastOnScreenState = isOnScreen;
    }
}
