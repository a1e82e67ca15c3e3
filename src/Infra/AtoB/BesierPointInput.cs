using System;
using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// An end of a flight: a transform and the canvas it is drawn on (none for world objects).
    /// </summary>
    [Serializable]
    public class BesierPointInput
    {
        public Transform Point;
        public Canvas Canvas;
    }
}
