using System;
using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// One copy of movingObject flies along the segment; onCompleteAllItems runs when it lands.
    /// Without motion data the flight uses the default motion.
    /// </summary>
    public class AtoBDataBase
    {
        public BesierSegment segment;
        public GameObject movingObject;
        public MotionData motionData;
        public Action onCompleteAllItems;
    }

    /// <summary>
    /// `count` copies fly one after another; onCompleteItem runs as each lands.
    /// </summary>
    public class AtoBDataExtended : AtoBDataBase
    {
        public int count = 1;
        public Action onCompleteItem;
    }
}
