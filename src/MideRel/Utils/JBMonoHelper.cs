/*
 * Supplies one lazily created helper component that forwards Unity lifecycle messages as events,
 * for code that has no MonoBehaviour of its own. Reading HelperGameObject creates a persistent
 * host object with the component when no host exists yet. Setup instead lets a caller supply the
 * host, and reuses a component already on it. The nested component raises events on scene change,
 * pause, quit, JellyUpdate and destroy, each through SafeInvoke with per-handler exception
 * logging. CleanUp drops every subscriber and stops the component's coroutines.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MideRel.Utils {
    public static class JBMonoHelper {
        public const string HELPER_GAMEOBJECT_NAME = "Jelly Mono Helper";
        private static GameObject _coroutineHelperGameObject;
        private static JBMonoHelperConcrete _helperGameObject;

        public static JBMonoHelperConcrete HelperGameObject {
            get {
                // Unity's overloaded null check treats a destroyed host as null, so a destroyed
                // host is replaced with a new persistent one on the next read.
                if (_coroutineHelperGameObject == null) {
                    SetupMonoHelper();
                }
                
                return _helperGameObject;
            }
            private set => _helperGameObject = value;
        }

        /// <summary>
        /// Passing null falls back to the automatic helper. An object supplied here is not marked
        /// DontDestroyOnLoad by this method.
        /// </summary>
        public static void Setup(GameObject helperGameObject) {
            if (helperGameObject == null) {
                SetupMonoHelper();
                return;
            }
            
            _coroutineHelperGameObject = helperGameObject;
            var existingHelper = helperGameObject.GetComponent<JBMonoHelperConcrete>();
            if (existingHelper != null) {
                HelperGameObject = existingHelper;
                return;
            }
            
            HelperGameObject = helperGameObject.AddComponent<JBMonoHelperConcrete>();
        }

        private static void SetupMonoHelper() {
            _coroutineHelperGameObject = new GameObject(HELPER_GAMEOBJECT_NAME);
            // DontDestroyOnLoad keeps the helper, and the events it raises, alive across scene
            // loads.
            UnityEngine.Object.DontDestroyOnLoad(_coroutineHelperGameObject);
            HelperGameObject = _coroutineHelperGameObject.AddComponent<JBMonoHelperConcrete>();
        }

        public class JBMonoHelperConcrete : JellyBehaviour {
            public event Action                 LevelWasLoaded;
            public event Action<Boolean>        ApplicationPause;
            public event Action                 ApplicationQuit;
            public event Action                 OnUpdateFrame;
            public event Action                 Destroyed;
     
            void Awake() {
                SceneManager.activeSceneChanged += OnActiveSceneChanged;
            }

            private void OnActiveSceneChanged(Scene old, Scene @new) {
                LevelWasLoaded.SafeInvoke(true);
            }
     
            public void OnApplicationPause(Boolean pause) {
                ApplicationPause.SafeInvoke(pause, true);
            }
     
            public void OnApplicationQuit() {
                ApplicationQuit.SafeInvoke(true);
            }

            protected override void JellyUpdate() {
                OnUpdateFrame.SafeInvoke(true);
            }

            protected override void JellyDestroy() {
                // Unsubscribing from the static SceneManager event keeps that event from calling
                // into a destroyed component.
                SceneManager.activeSceneChanged -= OnActiveSceneChanged;
                Destroyed.SafeInvoke(true);
            }

            public void CleanUp() {
                LevelWasLoaded = null;
                ApplicationPause = null;
                ApplicationQuit = null;
                OnUpdateFrame = null;
                Destroyed = null;
                
                try {
                    // The implicit bool check and the empty catch let CleanUp be called on a
                    // component that Unity has already destroyed.
                    if (this) {
                        this.StopAllCoroutines();
                    }
                }
                catch (Exception) {
                }
           
            }
        }
    }
}
