using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils.FSM
{
    /// <summary>
    /// Holds the states of one agent keyed by behavior; one state is current at a time. The agent
    /// calls Update each frame to update the current state.
    /// </summary>
    public class StateMachine<TAgent, TBehavior>
    where TAgent : MonoBehaviour
    {
        private readonly Dictionary<TBehavior, State<TAgent, TBehavior>> _states = new Dictionary<TBehavior, State<TAgent, TBehavior>>();

        public TAgent Agent { get; }

        public State<TAgent, TBehavior> CurrentState { get; private set; }

        public StateMachine(TAgent agent)
        {
            Agent = agent;
        }

        public void AddState(TBehavior behavior, State<TAgent, TBehavior> state)
        {
            state.SetOwningStateMachine(this);
            _states[behavior] = state;
        }

        /// <summary>
        /// Exits the current state, then enters the one added for this behavior; an unknown
        /// behavior throws KeyNotFoundException.
        /// </summary>
        public void ChangeState(TBehavior behavior)
        {
            var next = _states[behavior];
            CurrentState?.Exit();
            CurrentState = next;
            CurrentState.Enter();
        }

        public void Update()
        {
            CurrentState?.Update();
        }
    }
}
