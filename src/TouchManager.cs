/*
 * Keeps the first instance as a static access point for the current frame's touches. A later
 * instance destroys only its own component, not its game object.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {
    public static TouchManager Instance { get; protected set; }

    public Touch[] GetTouches() {
        return Input.touches;
    }

    private void Awake() {
        if (Instance != null) {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    private void Update() { }
}
