/*
 * Tests whether a point in screen pixels lies strictly inside the main camera's viewport, so
 * points on the edges count as off screen.
 */
using UnityEngine;

public static class UiUtil {
    public static bool IsScreenPointOnScreen(Vector3 position) {
        return IsOnScreen(Camera.main.ScreenToViewportPoint(position));
    }

    private static bool IsOnScreen(Vector3 position) {
        return position.x > 0 && position.x < 1 && position.y > 0 && position.y < 1;
    }
}
