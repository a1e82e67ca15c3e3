/*
 * Holds a state name with the actions to run when an animator enters or leaves that state. Clone
 * returns a new holder that shares the same name and the same delegate references.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utils.Animation.StateMachineTriggers
{
    public class AnimatorStateTriggerData : ICloneable
    {
        public string StateName { get; private set; }

        public Action OnStateEnter { get; private set; }
        public Action OnStateExit { get; private set; }

        public AnimatorStateTriggerData(string stateName, Action stateEnter, Action stateExit)
        {
            StateName = stateName;

            OnStateEnter = stateEnter;
            OnStateExit = stateExit;
        }

        public object Clone()
        {
            return new AnimatorStateTriggerData(StateName, OnStateEnter, OnStateExit);
        }
    }
}
