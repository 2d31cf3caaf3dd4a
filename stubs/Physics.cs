// Stand-in for Unity's physics and camera (UnityEngine): box colliders, ray and sphere casts,
// layers read from the project's settings, and a perspective camera on an 800x600 screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Cast(Ray ray, float radius, out float distance, out Vector3 normal) { distance = 0; normal = default; return false; }
        internal virtual (Vector3 min, Vector3 max) Bounds => default;

        /// <summary>
        /// Compares world-axis bounding boxes, so a turned box overlaps anywhere within its whole
        /// axis-aligned hull, where Unity tests the turned box itself.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            var (a0, a1) = Bounds;
            var (b0, b1) = other.Bounds;
            const float e = 1e-3f;
            return a0.x < b1.x - e && b0.x < a1.x - e && a0.y < b1.y - e && b0.y < a1.y - e && a0.z < b1.z - e && b0.z < a1.z - e;
        }
    }

    /// <summary>A box in the local space of its transform, so it turns and scales with it.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
                    min = new Vector3(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y), Math.Min(min.z, corner.z));
                    max = new Vector3(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y), Math.Max(max.z, corner.z));
                }
                return (min, max);
            }
        }

        /// <summary>The ray against the box grown by radius; a ray that starts inside does not hit it.</summary>
        internal override bool Cast(Ray ray, float radius, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = default;
            Vector3 scale = transform.lossyScale;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            float[] o = Array(transform.InverseTransformPoint(ray.origin)), d = Array(Transform.Divide(inv * ray.direction, scale));
            float[] c = Array(center), h = Array(size / 2), s = Array(scale);
            float enter = float.MinValue, exit = float.MaxValue;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                // Grows each half-size by the radius on every axis, so near an edge or corner the
                // sphere hits as if that corner were square. Unity's sphere cast follows the
                // rounded shape of the swept sphere there and can miss such a corner.
                float half = h[i] + (s[i] == 0 ? 0 : radius / Math.Abs(s[i]));
                float lo = c[i] - half - o[i], hi = c[i] + half - o[i];
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (lo > 0 || hi < 0) return false;
                    continue;
                }
                float t1 = lo / d[i], t2 = hi / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Math.Min(exit, t2);
            }
            if (enter <= 1e-4f || enter > exit) return false;
            float[] n = new float[3];
            n[axis] = d[axis] > 0 ? -1 : 1;
            normal = (transform.rotation * Transform.Divide(new Vector3(n[0], n[1], n[2]), scale)).normalized;
            distance = enter;
            return true;
        }

        static float[] Array(Vector3 v) => new[] { v.x, v.y, v.z };
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    /// <summary>The layer table of the project's settings, ProjectSettings/Layers.txt, a "number name" a line.</summary>
    public struct LayerMask
    {
        static Dictionary<string, int> layers;
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int GetMask(params string[] layerNames)
        {
            layers ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt"))
                .Where(l => l.Trim().Length > 0)
                .ToDictionary(l => l[(l.IndexOf(' ') + 1)..].Trim(), l => int.Parse(l[..l.IndexOf(' ')]));
            int mask = 0;
            foreach (string name in layerNames)
                if (layers.TryGetValue(name, out int layer)) mask |= 1 << layer;
            return mask;
        }
    }

    public static class Physics
    {
        // Every layer but Ignore Raycast.
        const int DefaultLayers = ~(1 << 2);

        internal static IEnumerable<Collider> Active(int mask) => Object.FindObjectsOfType<Collider>()
            .Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);

        static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Active(layerMask))
                if (c.Cast(ray, radius, out float d, out Vector3 n) && d <= best)
                {
                    best = d;
                    hit = new RaycastHit { point = ray.GetPoint(d), normal = n, collider = c };
                }
            return hit.collider is not null;
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Cast(ray, 0, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray, 0, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Cast(new Ray(origin, direction), 0, out hitInfo, maxDistance, DefaultLayers);

        /// <summary>The ray against each box grown by the radius.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray, radius, out hitInfo, maxDistance, layerMask);
    }

    /// <summary>A perspective camera with a vertical field of view on the 800x600 screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        Vector3 View(Vector3 pixel)
        {
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3((pixel.x / Screen.width * 2 - 1) * t * Screen.width / Screen.height, (pixel.y / Screen.height * 2 - 1) * t, 1);
        }

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position, transform.rotation * View(pos));

        /// <summary>The point z units along the view through that pixel.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * (View(position) * position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3((l.x / (l.z * t * Screen.width / Screen.height) + 1) / 2 * Screen.width, (l.y / (l.z * t) + 1) / 2 * Screen.height, l.z);
        }
    }
}
