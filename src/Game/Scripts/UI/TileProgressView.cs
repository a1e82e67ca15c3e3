/*
 * Shows a tile's star count and progress bar, and prepares flight data for stars flying into their
 * slots. IsWellDone drives an Animator bool and completes a task that callers can await through
 * AnimationResult. WellDoneAnimationComplete completes that task with true. PrepareDataToAnimate
 * aims a path from a given transform to the chosen star slot.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AtoB;
using UnityEngine;

namespace Game.Scripts.UI
{
    public class TileProgressView : MonoBehaviour, ITileProgressView, IView
    {
        [SerializeField] private StarComponent _starComponent;
        [SerializeField] private StarProgression _starsProgress;
        [SerializeField] private Canvas _mainCanvas;
        [SerializeField] private BesierPointInput _inputPointA;
        [SerializeField] private MotionPresetScriptable _motionPreset;
        [SerializeField] private GameObject _starObject;
        [SerializeField] private Animator _animator;

        private static readonly int IsWellDoneHash = Animator.StringToHash("IsWellDone");

        public bool IsWellDone
        {
            set
            {
                // Completes the pending task with the new value; this has no effect if it is
                // already done. Setting true then swaps in a fresh source, so AnimationResult read
                // after that waits for WellDoneAnimationComplete. Setting false leaves the
                // completed task in place.
                _animationTask.TrySetResult(value);

                if (value)
                {
                    _animationTask = new TaskCompletionSource<bool>();
                }

                _animator.SetBool(IsWellDoneHash, value);
            }
        }

        public Task AnimationResult => _animationTask.Task;

        private TaskCompletionSource<bool> _animationTask = new TaskCompletionSource<bool>();

        /// <summary>
        /// Builds a new list on every access, one input per star view in order, all sharing the
        /// main canvas.
        /// </summary>
        private List<BesierPointInput> StarInputs
        {
            get
            {
                List<BesierPointInput> result = new List<BesierPointInput>();

                foreach (var starView in _starComponent.StarViews)
                {
                    BesierPointInput input = new BesierPointInput();
                    input.Point = starView.transform;
                    input.Canvas = _mainCanvas;
                    result.Add(input);
                }

                return result;
            }
        }

        public AtoBDataExtended PrepareDataToAnimate(int starIndex, Transform startFlyPlace)
        {
            // Mutates the serialized start input, so each call overwrites the previous start
            // point.
            _inputPointA.Point = startFlyPlace;
            // starIndex must be below the number of star views, or the list index throws.
            var inputPointB = StarInputs[starIndex];
            return new AtoBDataExtended
            {
                segment = AtoBUtiles.CalculateSegment(_inputPointA, inputPointB, Camera.main, 5f),
                count = 1,
                movingObject = _starObject,
                motionData = _motionPreset == null ? null : _motionPreset.Data
            };
        }

        public void AddStars(int amount, bool animate = false)
        {
            _starComponent.SetActiveStars(amount, animate);
        }

        public void SetStarsProgress(float value)
        {
            _starsProgress.SetProgress(value);
        }

        public void WellDoneAnimationComplete()
        {
            _animationTask.TrySetResult(true);
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
