using UnityEngine;

namespace Infra.AtoB
{
    public static class AtoBUtiles
    {
        /// <summary>
        /// The segment from one point to another in the space of the destination, arched upwards
        /// by `height` at its middle. The camera maps between a canvas drawn over the screen and
        /// one drawn in the world.
        /// </summary>
        public static BesierSegment CalculateSegment(BesierPointInput from, BesierPointInput to, Camera camera, float height = 0f)
        {
            var screenPoint = IsOverlay(from) ? from.Point.position : camera.WorldToScreenPoint(from.Point.position);
            var start = IsOverlay(to) ? screenPoint : camera.ScreenToWorldPoint(screenPoint);
            var end = to.Point.position;
            var control = (start + end) * 0.5f + new Vector3(0f, height, 0f);
            return new BesierSegment(start, control, end, to.Canvas != null ? to.Canvas.transform : to.Point.parent);
        }

        private static bool IsOverlay(BesierPointInput input)
        {
            return input.Canvas != null && input.Canvas.renderMode == RenderMode.ScreenSpaceOverlay;
        }
    }
}
