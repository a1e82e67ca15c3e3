// Stand-in for the Unity engine's animation components: the legacy Animation with its
// AnimationStates, and Animator with its StateMachineBehaviours. No clip data
// exists: a state's length is 0 unless set; Animator.Play moves to the named state, calling its
// behaviours' OnStateExit for the state left and OnStateEnter for the state entered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get; set; }
    }

    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] =>
            _states.TryGetValue(name, out var state) ? state : _states[name] = new AnimationState();

        public bool Play(string animation) => true;
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        public bool IsName(string name) => name == Name;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public sealed class Animator : Behaviour
    {
        private string _state;

        /// <summary>Stand-in only: the behaviours on the states (its controller asset's, under Unity).</summary>
        public List<StateMachineBehaviour> behaviours { get; } = new List<StateMachineBehaviour>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int) 2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void SetBool(int id, bool value) { }
        public void SetTrigger(string name) { }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().ToArray();

        public void Play(string stateName)
        {
            if (_state != null)
                foreach (var b in behaviours.ToArray()) b.OnStateExit(this, new AnimatorStateInfo { Name = _state }, 0);
            _state = stateName;
            foreach (var b in behaviours.ToArray()) b.OnStateEnter(this, new AnimatorStateInfo { Name = stateName }, 0);
        }
    }
}
