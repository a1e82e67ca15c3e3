using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// A quadratic Bezier curve from Start to End bent towards Control, in the space of Parent,
    /// under which the flying objects are placed.
    /// </summary>
    public class BesierSegment
    {
        public Vector3 Start { get; }
        public Vector3 Control { get; }
        public Vector3 End { get; }
        public Transform Parent { get; }

        public BesierSegment(Vector3 start, Vector3 control, Vector3 end, Transform parent)
        {
            Start = start;
            Control = control;
            End = end;
            Parent = parent;
        }

        public Vector3 Evaluate(float t)
        {
            var u = 1f - t;
            return Start * (u * u) + Control * (2f * u * t) + End * (t * t);
        }
    }
}
