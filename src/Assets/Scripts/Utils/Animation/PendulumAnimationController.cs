using UnityEngine;

namespace Assets.Scripts.Utils.Animation
{
    /// <summary>
    /// Swings the target sideways and around Y with a sine wave whose amplitude grows with age.
    /// </summary>
    public class PendulumAnimationController : MonoBehaviour
    {
        
        /// <summary>
        /// The transform this script manipulates
        /// </summary>
        [SerializeField]
        [Tooltip("The transform this script manipulates")]
        private Transform _targetTransform = null;

        // Cycle

        [Header("Cycle")]

        /// <summary>
        /// The base (pre-randomization) value for the duration of one pendulum cycle
        /// </summary>
        [SerializeField, Range(0.1f, 10f)]
        [Tooltip("The base (pre-randomization) value for the duration of one pendulum cycle")]
        private float _cycleDurationBase = 0;

        /// <summary>
        /// The random percentage to apply to the base cycle value
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        [Tooltip("The random percentage to apply to the base cycle value")]
        private float _cycleDurationRandomPercentage = 0;
        
        /// <summary>
        /// The maximum lifetime of the pendulum (used to increase amplitude over lifetime
        /// </summary>
        [SerializeField, Range(0.01f, 10f)]
        [Tooltip("The maximum lifetime of the pendulum (used to increase amplitude over lifetime")]
        private float _maximumLifetime = 0;

        // Position

        [Header("Position")]

        /// <summary>
        /// The base (pre-randomization) value for the X position amplitude
        /// </summary>
        [SerializeField, Range(0f, 50f)]
        [Tooltip("The base (pre-randomization) value for the X position amplitude")]
        private float _posXAmplitudeBase = 0f;

        /// <summary>
        /// The random percentage to apply to the base X position amplitude value
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        [Tooltip("The random percentage to apply to the base X position amplitude value")]
        private float _posXAmplitudeRandomPercentage = 0f;

        // Rotation

        [Header("Rotation")]

        /// <summary>
        /// The base (pre-randomization) value for the Y rotation amplitude
        /// </summary>
        [SerializeField, Range(0f, 90f)]
        [Tooltip("The base (pre-randomization) value for the Y rotation amplitude")]
        private float _rotYAmplitudeBase = 50f;

        /// <summary>
        /// The random percentage to apply to the base Y rotation value
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        [Tooltip("The random percentage to apply to the base Y rotation value")]
        private float _rotYAmplitudeRandomPercentage = 0f;

        /// <summary>
        /// The offset (as a percentage of one cycle) to apply to the rotation amplitude
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        [Tooltip("The offset (as a percentage of one cycle) to apply to the rotation amplitude")]
        private float _rotYOffset = 0.1f;

        private float _randomCycleDuration;
        private float _randomPosXAmplitude = 0;
        private float _randomRotYAmplitude = 0;

        private float _randomSeed;
        private float _startTime;
        private float _timeStep;

        private float _amplitudeLifetimeModifier;

        private void Awake()
        {
            _startTime = Time.time;
            _randomSeed = Random.value;
            // For example base 2 with 0.25 randomness gives a cycle duration between 1.5 and 2.5
            // seconds.
            _randomCycleDuration = _cycleDurationBase * Random.Range(1f - _cycleDurationRandomPercentage, 1f + _cycleDurationRandomPercentage);
            _randomPosXAmplitude = _posXAmplitudeBase * Random.Range(1f - _posXAmplitudeRandomPercentage, 1f + _posXAmplitudeRandomPercentage);
            _randomRotYAmplitude = _rotYAmplitudeBase * Random.Range(1f - _rotYAmplitudeRandomPercentage, 1f + _rotYAmplitudeRandomPercentage);
        }

        private void Update()
        {
            UpdatePendulum();
        }

        private void UpdatePendulum()
        {
            // The random seed shifts the phase so instances created together do not swing in step.
            _timeStep = _randomSeed + (Time.time / _randomCycleDuration);

            // Grows without limit: at twice the maximum lifetime the amplitude is doubled, not
            // capped.
            _amplitudeLifetimeModifier = (Time.time - _startTime) / _maximumLifetime;

            _targetTransform.localPosition = new Vector3(
                Mathf.Sin(_timeStep * Mathf.PI * 2f) * _randomPosXAmplitude * _amplitudeLifetimeModifier,
                _targetTransform.localPosition.y,
                _targetTransform.localPosition.z
            );

            // X and Z Euler angles are read back each frame so only Y is driven.
            _targetTransform.localRotation = Quaternion.Euler(
                _targetTransform.localEulerAngles.x,
                Mathf.Cos((_timeStep + _rotYOffset) * Mathf.PI * 2f) * _randomRotYAmplitude * _amplitudeLifetimeModifier,
                _targetTransform.localEulerAngles.z
            );
        }
    }
}
