using System;
using UnityEngine;

namespace Infra.Observers
{
    /// <summary>
    /// Relays the application's pause and focus messages: FocusLost when it pauses or loses focus,
    /// FocusRestore when it resumes or regains it.
    /// </summary>
    public class ApplicationEvents
    {
        public event Action FocusLost;
        public event Action FocusRestore;

        public ApplicationEvents()
        {
            // The messages reach MonoBehaviours only, so a hidden one that outlives scene loads
            // listens for them.
            var listener = new GameObject(nameof(ApplicationEvents));
            UnityEngine.Object.DontDestroyOnLoad(listener);
            listener.AddComponent<Listener>().Events = this;
        }

        private void Raise(bool lost)
        {
            (lost ? FocusLost : FocusRestore)?.Invoke();
        }

        private class Listener : MonoBehaviour
        {
            public ApplicationEvents Events;

            private void OnApplicationPause(bool paused)
            {
                Events.Raise(paused);
            }

            private void OnApplicationFocus(bool hasFocus)
            {
                Events.Raise(!hasFocus);
            }
        }
    }
}
