// Stand-in for the Unity engine's Camera: an orthographic camera looking down +z at a screen of
// Screen.width x Screen.height pixels; it maps points between world, screen and viewport and
// renders nothing. Camera.main is the first enabled camera.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        public float orthographicSize { get; set; } = 5f;

        private Vector3 Position => transform.position;
        private float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - Position;
            return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => Position + new Vector3(
            (position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
    }
}
