// Stand-in for Unity's engine: colliders and the physics queries the game makes. Nothing is simulated:
// collisions and triggers reach the game's scripts only when something calls their handlers.
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// Unity gives the bounds of the collider's real shape. This stub instead takes a box at
        /// the transform's position, sized by its lossy scale.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// This stub ignores rotation, whereas Unity's bounds enclose the box as it is rotated.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale)); } }
    }

    [System.Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public void WakeUp() { }
        public bool useGravity = true;
    }

    public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        public int value;
        public static int NameToLayer(string name)
        {
            // Only the built-in layer names are known here, so a layer named in the project's
            // settings gives -1, unlike Unity.
            string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
            return System.Array.IndexOf(builtIn, name);
        }
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    /// <summary>Ray casts against the box bounds of the enabled colliders in the scene.</summary>
    public static class Physics
    {
        /// <summary>
        /// Unlike Unity, this stub returns hits sorted nearest first. Each normal is simply the
        /// reversed ray direction, and a collider that contains the origin counts as hit at
        /// distance 0.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            Ray ray = new Ray(origin, direction);
            return Object.FindAll<Collider>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & layerMask) != 0)
                .Select(c => { float d; bool hit = Intersect(ray, c.bounds, out d); return new { c, hit, d }; })
                .Where(x => x.hit && x.d <= distance).OrderBy(x => x.d)
                .Select(x => new RaycastHit { collider = x.c, distance = x.d, point = ray.origin + ray.direction * x.d, normal = -ray.direction }).ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = -1) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = -1) { return Raycast(ray.origin, ray.direction, out hit, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -1) { return RaycastAll(origin, direction, distance, layerMask).Length > 0; }

        static bool Intersect(Ray r, Bounds b, out float dist)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = b.min[i], hi = b.max[i];
                if (System.Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) { dist = 0; return false; } continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = System.Math.Max(tmin, t1); tmax = System.Math.Min(tmax, t2);
                if (tmin > tmax) { dist = 0; return false; }
            }
            dist = tmin;
            return true;
        }
    }
}
