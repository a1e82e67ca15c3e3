/*
 * Keeps the device screen awake while the user is active, and hands sleep back to the system
 * setting after 60 seconds without a press. The first instance persists across scenes and destroys
 * later duplicates. A coroutine waits until 60 seconds have passed since the last recorded press,
 * then raises a private event whose handler switches to the system setting. A press read each
 * frame from mouse button 0, or one assumed on resuming from pause, restores never-sleep and
 * restarts the watcher. Presses made while already in never-sleep only update the time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils {
    public class ScreenTimeoutManager : MonoBehaviour {
        private enum SleepTimeoutType {
            NeverSleep,
            SystemSetting
        }

        private static ScreenTimeoutManager _instance;

        private readonly Dictionary<SleepTimeoutType, int> _sleepTimeoutDictionary;

        private const int MAX_ALLOWED_NO_INPUT_TIME = 60;

        private float _lastTouchTime;

        private SleepTimeoutType _currentSleepTimeoutType;

        private event Action _maxAllowedNoInputTimePassed;

        /// <summary>
        /// The dictionary is built in the constructor so it exists before Awake runs. It maps the
        /// private enum onto Unity's SleepTimeout constants.
        /// </summary>
        public ScreenTimeoutManager() {
            _sleepTimeoutDictionary = new Dictionary<SleepTimeoutType, int> {
                {SleepTimeoutType.NeverSleep, SleepTimeout.NeverSleep},
                {SleepTimeoutType.SystemSetting, SleepTimeout.SystemSetting}
            };
        }

        private void Awake() {
            if (_instance != null) {
                // The whole duplicate game object is destroyed, not just this component.
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);
            Initialize();
        }

        private void Initialize() {
            Setup();
        }

        private void Setup() {
            SetSleepTimeout(SleepTimeoutType.NeverSleep);
            // The handler goes first: the watcher's first step runs at once and may already fire.
            _maxAllowedNoInputTimePassed += OnMaxAllowedNoInputTimePassed;
            StartCoroutine(CheckIfMaxAllowedNoInputTimePassed());
        }

        private void SetSleepTimeout(SleepTimeoutType sleepTimeoutType) {
            _currentSleepTimeoutType = sleepTimeoutType;
            Screen.sleepTimeout = _sleepTimeoutDictionary[sleepTimeoutType];
        }

        private void OnMaxAllowedNoInputTimePassed() {
            SetSleepTimeout(SleepTimeoutType.SystemSetting);
        }

        private void OnApplicationPause(bool isPaused) {
            if (isPaused) return;

            // Resuming counts as a press, so the app wakes into never-sleep with a fresh 60-second
            // window.
            UpdateLastUserTouchTime(true);
            TryForceUpdateToNeverSleep(true);
        }

        private void Update() {
            var isTouching = Input.GetMouseButton(0);

            UpdateLastUserTouchTime(isTouching);
            TryForceUpdateToNeverSleep(isTouching);
        }

        private void UpdateLastUserTouchTime(bool isTouching) {
            // _lastTouchTime starts at 0, so with no press at all the first timeout comes at 60
            // seconds of game time.
            _lastTouchTime = (isTouching) ? Time.time : _lastTouchTime;
        }

        private void TryForceUpdateToNeverSleep(bool isTouching) {
            if (!isTouching || _currentSleepTimeoutType != SleepTimeoutType.SystemSetting) return;

            SetSleepTimeout(SleepTimeoutType.NeverSleep);
            // StopAllCoroutines ends every coroutine on this component before a fresh watcher
            // starts, so only one watcher runs at a time.
            StopAllCoroutines();
            StartCoroutine(CheckIfMaxAllowedNoInputTimePassed());
        }

        private IEnumerator CheckIfMaxAllowedNoInputTimePassed() {
            // The loop rereads _lastTouchTime each frame, so presses made while awake extend the
            // wait. Time.time is scaled time, so a time scale of 0 freezes the countdown.
            while (_lastTouchTime + MAX_ALLOWED_NO_INPUT_TIME > Time.time)
                yield return null;

            _maxAllowedNoInputTimePassed.SafeInvoke();
        }
    }
}
