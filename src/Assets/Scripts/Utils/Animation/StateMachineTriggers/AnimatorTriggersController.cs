/*
 * Routes animator state enter and exit notifications to per-state actions. The constructor copies
 * each supplied trigger into a dictionary keyed by state name. It then hooks OnStateEnter and
 * OnStateExit onto every AnimatorStateTriggerBehaviour the animator reports; those handlers look
 * up the reported name and run the matching action. Dispose unhooks the handlers, then drops the
 * animator and the dictionary; unhooking queries the animator again, so the same animator must
 * still be reachable at that point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils.Animation.StateMachineTriggers
{
    public class AnimatorTriggersController : IDisposable
    {
        private IDictionary<string, AnimatorStateTriggerData> _triggers;
        private Animator _animator;

        private bool _isDisposed;


        public AnimatorTriggersController(Animator sourceAnimator, IEnumerable<AnimatorStateTriggerData> eventTriggerData)
        {
            _animator = sourceAnimator;
            _triggers = new Dictionary<string, AnimatorStateTriggerData>();
            foreach (var data in eventTriggerData)
            {
                // Dictionary.Add throws ArgumentException when two entries share a state name, so
                // each name may appear only once in the input.
                _triggers.Add(data.StateName, (AnimatorStateTriggerData)data.Clone());
            }

            SubscribeToEvents();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // A second Dispose returns here, so the animator is queried and the dictionary cleared
            // only once.
            if (_isDisposed)
            {
                return;
            }

            UnsubscribeFromEvents();

            _animator = null;
            _triggers.Clear();
            _triggers = null;

            _isDisposed = true;
            GC.SuppressFinalize(this);
        }

        private void SubscribeToEvents()
        {
            var behaviours = _animator.GetBehaviours<AnimatorStateTriggerBehaviour>();
            foreach (var behaviour in behaviours)
            {
                // Removing before adding keeps a handler from being attached twice if subscribing
                // runs again for a behaviour that is already hooked.
                behaviour.StateEnter -= OnStateEnter;
                behaviour.StateEnter += OnStateEnter;

                behaviour.StateExit -= OnStateExit;
                behaviour.StateExit += OnStateExit;
            }
        }

        private void UnsubscribeFromEvents()
        {
            var behaviours = _animator.GetBehaviours<AnimatorStateTriggerBehaviour>();
            foreach (var behaviour in behaviours)
            {
                behaviour.StateEnter -= OnStateEnter;
                behaviour.StateExit -= OnStateExit;
            }
        }

        private void OnStateEnter(string starteName)
        {
            // States with no registered trigger are ignored, so unrelated animator states can
            // report without effect.
            if (!(_triggers.ContainsKey(starteName)))
                return;

            _triggers[starteName].OnStateEnter.SafeInvoke();
        }

        private void OnStateExit(string starteName)
        {
            if (!(_triggers.ContainsKey(starteName)))
                return;

            _triggers[starteName].OnStateExit.SafeInvoke();
        }
    }
}
