using UnityEngine;

/// <summary>
/// A component with one scene-wide instance reachable through the static instance. Awake sets it
/// (the latest awakened object wins) and calls InternalInit; OnDestroy calls InternalOnDestroy and
/// clears instance if it still points here. Subclasses that override Awake or OnDestroy must call
/// the base method.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
    public static T instance { get; private set; }

    protected virtual void Awake() {
        instance = (T)this;
        InternalInit();
    }

    protected virtual void OnDestroy() {
        InternalOnDestroy();
        if (instance == this) {
            instance = null;
        }
    }

    protected abstract void InternalInit();

    protected abstract void InternalOnDestroy();
}
