// Stand-in for the Unity engine's 3D physics queries (Physics.Raycast, Ray, RaycastHit, Collider).
// The game has no colliders here, so a raycast hits nothing.
namespace UnityEngine
{
    public class Collider : Component { }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -5)
        {
            hitInfo = default;
            return false;
        }
    }
}
