// Stand-in for Unity's physics queries: rays against mesh and box colliders, nearest hit wins.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) { hit = default; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f) { if (Math.Abs(oo[i]) > half[i]) return false; continue; }
                float t1 = (-half[i] - oo[i]) / dd[i], t2 = (half[i] - oo[i]) / dd[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (tMin < 0 || axis < 0) return false;
            Vector3 localHit = o + d * tMin + center;
            Vector3 n = axis == 0 ? new Vector3(-Math.Sign(dd[0]), 0, 0) : axis == 1 ? new Vector3(0, -Math.Sign(dd[1]), 0) : new Vector3(0, 0, -Math.Sign(dd[2]));
            Vector3 point = transform.TransformPoint(localHit);
            float dist = Vector3.Distance(ray.origin, point);
            if (dist > maxDistance) return false;
            hit = new RaycastHit { point = point, normal = transform.TransformDirection(n).normalized, distance = dist, collider = this };
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        // Tests the mesh's triangles in world space; textureCoord comes from the UVs.
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices.Select(p => transform.TransformPoint(p)).ToArray();
            int[] tri = sharedMesh.triangles;
            Vector2[] uv = sharedMesh.uv;
            bool found = false;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], b = v[tri[i + 1]], c = v[tri[i + 2]];
                Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-9f) continue;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(ray.direction, q) / det;
                if (w < 0 || u + w > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t < 0 || t > maxDistance || (found && t >= hit.distance)) continue;
                Vector3 n = Vector3.Cross(e1, e2).normalized;
                // Both faces of every triangle count as hits here, with the normal turned to face
                // the ray. Unity's default queries skip the back faces of a mesh collider.
                if (Vector3.Dot(n, ray.direction) > 0) n = -n;
                Vector2 tc = uv.Length == sharedMesh.vertices.Length
                    ? uv[tri[i]] * (1 - u - w) + uv[tri[i + 1]] * u + uv[tri[i + 2]] * w : Vector2.zero;
                hit = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this, textureCoord = tc };
                found = true;
            }
            return found;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector2 textureCoord;
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).ToList())
                foreach (Collider c in g.GetComponents<Collider>())
                    if (c.enabled && c.Raycast(ray, maxDistance, out RaycastHit h) && (!found || h.distance < hitInfo.distance))
                    {
                        hitInfo = h;
                        found = true;
                    }
            return found;
        }
    }
}
