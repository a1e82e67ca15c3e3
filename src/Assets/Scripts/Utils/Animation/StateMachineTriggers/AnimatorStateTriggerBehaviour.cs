using System;
using UnityEngine;

namespace Assets.Scripts.Utils.Animation.StateMachineTriggers
{
    /// <summary>
    /// Put on an animator state; raises StateEnter and StateExit with the state name set on it,
    /// which AnimatorTriggersController matches against its trigger data. Other states entered or
    /// left are ignored.
    /// </summary>
    public class AnimatorStateTriggerBehaviour : StateMachineBehaviour
    {
        [SerializeField]
        private string _stateName;

        public event Action<string> StateEnter;
        public event Action<string> StateExit;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsName(_stateName))
                StateEnter.SafeInvoke(_stateName);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsName(_stateName))
                StateExit.SafeInvoke(_stateName);
        }
    }
}
