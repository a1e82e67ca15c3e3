// Stand-in for the Unity engine's coroutine and yield types (Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, CustomYieldInstruction, AsyncOperation).
// EnginePlayer steps the coroutines once a frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;
    }

    /// <summary>Waits scaled game time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Checked each frame; the coroutine resumes once keepWaiting is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>Waits unscaled time (Time.realtimeSinceStartup).</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _seconds;
        private float _until = -1;

        public WaitForSecondsRealtime(float time) { _seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0) _until = Time.realtimeSinceStartup + _seconds;
                bool wait = Time.realtimeSinceStartup < _until;
                if (!wait) _until = -1;
                return wait;
            }
        }
    }

    /// <summary>A scene load or unload; a coroutine yielding it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
