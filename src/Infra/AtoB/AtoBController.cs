/*
 * Drives a flight in steps: SetArg keeps the data, OnStart builds a holder object with every copy
 * under it and runs one LeanTween clock from 0 to the total flight time, and each tick places the
 * copies still in the air and lands those whose time has come. Completion calls Complete, which
 * stops the controller. OnStop cancels that clock and destroys the holder.
 */
using Infra.Controllers.Core;
using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// Flies copies of the moving object along the segment, started Interval apart, each for
    /// Duration seconds. Calls onCompleteItem per arrival and onCompleteAllItems after the last,
    /// then completes. Stopping first removes the copies and calls neither.
    /// </summary>
    public class AtoBController : ControllerWithResultBase
    {
        /// <summary>
        /// Set by SetArg, which Start calls before OnStart, so OnStart can read it.
        /// </summary>
        private AtoBDataBase _data;
        /// <summary>
        /// Parent of every copy and target of the tween, so one cancel and one destroy clear the
        /// whole flight.
        /// </summary>
        private GameObject _flight;

        public AtoBController(ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }

        protected override void SetArg(object arg)
        {
            _data = (AtoBDataBase)arg;
        }

        protected override void OnStart()
        {
            var extended = _data as AtoBDataExtended;
            // A plain AtoBDataBase flies a single copy.
            var count = extended?.count ?? 1;
            var motion = _data.motionData ?? new MotionData();
            var segment = _data.segment;

            _flight = new GameObject(nameof(AtoBController));
            _flight.transform.SetParent(segment.Parent, false);
            var items = new GameObject[count];
            for (var i = 0; i < count; i++)
            {
                items[i] = Object.Instantiate(_data.movingObject, _flight.transform);
                items[i].transform.position = segment.Start;
            }

            var arrived = 0;
            // Copy i lands at Interval * i + Duration. With Duration 0.8, Interval 0.1 and three
            // copies, they land at 0.8, 0.9 and 1.0.
            void ArriveUntil(float time)
            {
                while (arrived < count && time >= motion.Interval * arrived + motion.Duration)
                {
                    Object.Destroy(items[arrived]);
                    arrived++;
                    extended?.onCompleteItem?.Invoke();
                }
            }

            // Last copy's landing time: 0.8 + 0.1 * 2 = 1.0 for the example above.
            var total = motion.Duration + motion.Interval * (count - 1);
            LeanTween.value(_flight, 0f, total, total)
                .setOnUpdate((float time) =>
                {
                    for (var i = arrived; i < count; i++)
                    {
                        // Clamping keeps copies that have not started yet at Start.
                        items[i].transform.position = segment.Evaluate(Mathf.Clamp01((time - motion.Interval * i) / motion.Duration));
                    }

                    ArriveUntil(time);
                })
                .setOnComplete(() =>
                {
                    // Lands any copy the last update left in the air, so every onCompleteItem runs
                    // before onCompleteAllItems.
                    ArriveUntil(total);
                    _data.onCompleteAllItems?.Invoke();
                    Complete(new ControllerResultBase(this));
                });
        }

        protected override void OnStop()
        {
            // Cancelled first, so no further update touches the copies being destroyed.
            LeanTween.cancel(_flight);
            Object.Destroy(_flight);
        }
    }
}
