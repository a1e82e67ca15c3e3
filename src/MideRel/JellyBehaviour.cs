using UnityEngine;

namespace MideRel {
    /// <summary>
    /// Base component that forwards Unity's Update and OnDestroy messages to JellyUpdate and
    /// JellyDestroy, which subclasses override instead of declaring the messages themselves.
    /// </summary>
    public abstract class JellyBehaviour : MonoBehaviour {
        protected void Update() {
            JellyUpdate();
        }

        protected void OnDestroy() {
            JellyDestroy();
        }

        protected virtual void JellyUpdate() {
        }

        protected virtual void JellyDestroy() {
        }
    }
}
