// Stand-in for the Unity engine: colliders, ray and sphere casts, and the camera's ray.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { Collide }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        /// <summary>
        /// The direction is stored as given; Unity's Ray constructor normalizes it.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, 0, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hitInfo;
            return Cast(origin, 0, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest collider within reach on an active object of the mask. A sphere cast is the ray
        /// against each collider grown by the radius; a collider the cast starts inside is skipped.
        /// </summary>
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            direction = direction.normalized;
            var nearest = maxDistance;
            var colliders = GameObject.All.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0).SelectMany(o => o.Components.OfType<Collider>());
            foreach (var collider in colliders)
            {
                var distance = collider.Cast(origin, direction, radius);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hit.collider = collider;
                    hit.point = collider.ClosestPoint(origin + direction * distance);
                }
            }
            return hit.collider != null;
        }
    }

    public abstract class Collider : Component
    {
        /// <summary>
        /// How far a sphere of the radius travels along the unit direction before it touches, or -1.
        /// </summary>
        internal abstract float Cast(Vector3 origin, Vector3 direction, float radius);

        internal abstract Vector3 ClosestPoint(Vector3 point);
    }

    /// <summary>
    /// Axis-aligned; scale and rotation are not applied.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center, size;

        internal override float Cast(Vector3 origin, Vector3 direction, float radius)
        {
            var middle = transform.position + center;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2 + radius, offset = origin[i] - middle[i];
                if (direction[i] == 0)
                {
                    if (Math.Abs(offset) > half) { return -1; }
                    continue;
                }
                float t1 = (-half - offset) / direction[i], t2 = (half - offset) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near >= 0 && near <= far ? near : -1;
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            var min = transform.position + center - size / 2;
            var max = transform.position + center + size / 2;
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
        }
    }

    /// <summary>
    /// Upright along Y.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius, height;

        float HalfSegment { get { return Math.Max(0, height / 2 - radius); } }

        internal override float Cast(Vector3 origin, Vector3 direction, float radius)
        {
            var reach = this.radius + radius;
            var h = HalfSegment;
            var o = origin - (transform.position + center);
            if ((o - new Vector3(0, Mathf.Clamp(o.y, -h, h), 0)).sqrMagnitude < reach * reach) { return -1; }
            var nearest = -1f;
            // The side, where the hit lies between the two end spheres.
            float a = direction.x * direction.x + direction.z * direction.z;
            float b = o.x * direction.x + o.z * direction.z;
            float discriminant = b * b - a * (o.x * o.x + o.z * o.z - reach * reach);
            if (a > 0 && discriminant >= 0)
            {
                var t = (-b - (float)Math.Sqrt(discriminant)) / a;
                if (t >= 0 && Math.Abs(o.y + t * direction.y) <= h) { nearest = t; }
            }
            foreach (var end in new[] { -h, h })
            {
                var fromEnd = o - new Vector3(0, end, 0);
                var along = Vector3.Dot(fromEnd, direction);
                var sphere = along * along - fromEnd.sqrMagnitude + reach * reach;
                var t = sphere < 0 ? -1 : -along - (float)Math.Sqrt(sphere);
                if (t >= 0 && (nearest < 0 || t < nearest)) { nearest = t; }
            }
            return nearest;
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            var middle = transform.position + center;
            var onAxis = middle + new Vector3(0, Mathf.Clamp(point.y - middle.y, -HalfSegment, HalfSegment), 0);
            // A point inside is pushed out to the surface here, unless it lies on the axis;
            // Unity's ClosestPoint returns an inside point unchanged.
            return onAxis + (point - onAxis).normalized * radius;
        }
    }

    /// <summary>
    /// Orthographic only.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize;
        /// <summary>
        /// Plain settable fields here; in Unity these are read-only and follow the screen or target
        /// size.
        /// </summary>
        public int pixelWidth, pixelHeight;

        public Ray ScreenPointToRay(Vector3 position)
        {
            var unitsPerPixel = orthographicSize * 2 / pixelHeight;
            var offset = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, 0);
            return new Ray(transform.position + transform.rotation * offset, transform.forward);
        }
    }
}
