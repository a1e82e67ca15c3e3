/*
 * Casts rays from a camera through the mouse or through a given screen position into 3D physics,
 * and returns the hit point or the hit object. Overloads without a camera argument use
 * Camera.main. A mask of -1 means the raycast's default layers, and any other value is passed on
 * as a layer mask. A miss returns Vector3.zero or null, so a hit exactly at the world origin looks
 * the same as a miss. The mask-only point query caches its first hit of each frame in shared
 * static fields.
 */
using UnityEngine;

public static class MouseHelper {
    private static int _lastFrame;
    private static Vector3 _lastRaycast;

    public static Vector3 GetMouseRaycastPoint(int specificMask, out GameObject collidedObject,
        bool getWorldPoint = true) {
        return GetMouseRaycastPoint(specificMask, out collidedObject, Camera.main, getWorldPoint);
    }

    /// <summary>
    /// When getWorldPoint is false, the hit is returned in the local space of hit.transform. That
    /// is the rigidbody's transform when the collider has a rigidbody, and the collider's own
    /// transform otherwise.
    /// </summary>
    public static Vector3 GetMouseRaycastPoint(int specificMask, out GameObject collidedObject, Camera camera,
        bool getWorldPoint = true) {
        collidedObject = null;
        RaycastHit hit;
        var ray = camera.ScreenPointToRay(Input.mousePosition);
        if (!Physics.Raycast(ray, out hit, Mathf.Infinity, specificMask))
            return Vector3.zero;

        collidedObject = hit.collider.gameObject;
        if (!getWorldPoint) {
            return hit.transform.InverseTransformPoint(hit.point);
        }

        return hit.point;
    }

    public static GameObject GetMouseRaycastHitGameObject(int specificMask = -1) {
        return GetRaycastHitGameObject(Input.mousePosition, specificMask);
    }

    public static GameObject GetMouseRaycastHitGameObject(Camera camera, int specificMask = -1) {
        return GetRaycastHitGameObject(Input.mousePosition, camera, specificMask);
    }

    public static GameObject GetRaycastHitGameObject(Vector3 position, int specificMask = -1) {
        return GetRaycastHitGameObject(position, Camera.main, specificMask);
    }

    public static GameObject GetRaycastHitGameObject(Vector3 position, Camera camera, int specificMask = -1) {
        RaycastHit hit;
        // -1 selects Physics.Raycast's default layer mask, which skips the Ignore Raycast layer.
        if (specificMask == -1) {
            if (Physics.Raycast(camera.ScreenPointToRay(position), out hit, Mathf.Infinity))
                return hit.collider.gameObject;
            return null;
        }

        var ray = camera.ScreenPointToRay(position);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, specificMask))
            return hit.collider.gameObject;
        return null;
    }

    public static Vector3 GetMouseRaycastPoint(int specificMask = -1) {
        return GetMouseRaycastPoint(Camera.main, specificMask);
    }

    public static Vector3 GetMouseRaycastPoint(Camera camera, int specificMask = -1) {
        // The cache key is only the frame number, so a second call in the same frame returns the
        // first result even with a different camera or mask. Misses are not cached, so they
        // raycast again.
        if (_lastFrame == Time.frameCount) return _lastRaycast;

        RaycastHit hit;
        var ray = camera.ScreenPointToRay(Input.mousePosition);
        if (specificMask == -1) {
            if (!Physics.Raycast(ray, out hit, Mathf.Infinity))
                return Vector3.zero;
        }
        else if (!Physics.Raycast(ray, out hit, Mathf.Infinity, specificMask)) {
            return Vector3.zero;
        }

        _lastFrame = Time.frameCount;
        _lastRaycast = hit.point;
        return hit.point;
    }
}
