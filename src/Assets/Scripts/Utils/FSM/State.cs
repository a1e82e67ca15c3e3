/*
 * Base for one state in a state machine: the owner must be set through SetOwningStateMachine
 * before Agent is read, because Agent goes through Owner. Enter, Update and Exit do nothing by
 * default.
 */
using UnityEngine;

namespace Assets.Scripts.Utils.FSM
{
    public abstract class State<TAgent, TBehavior>
    where TAgent : MonoBehaviour
    {
        protected StateMachine<TAgent, TBehavior> Owner;

        protected TAgent Agent => Owner.Agent;

        public void SetOwningStateMachine(StateMachine<TAgent, TBehavior> owner)
        {
            Owner = owner;
        }

        public virtual void Update()
        {
        }

        public virtual void Enter()
        {
        }
    
        public virtual void Exit()
        {
        }
    }
}
