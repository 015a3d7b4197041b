// Stand-in for the engine's physics (UnityEngine). Each collider is an axis-aligned core box grown by a radius (a
// sphere is a point core, a box has no radius, a character controller is a vertical segment); trigger entries are sent
// after each FixedUpdate, raycasts find the nearest collider in the layer mask, and the ground is the plane y = 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector3 center { get; set; }

        internal abstract (Vector3 min, Vector3 max, float radius) Shape();

        internal static float Distance((Vector3 min, Vector3 max, float radius) shape, Vector3 point)
        {
            var (min, max, radius) = shape;
            return (Vector3.Max(min, Vector3.Min(max, point)) - point).magnitude - radius;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 c = transform.TransformPoint(center);
            return (c, c, radius);
        }
    }

    /// <summary>Axis-aligned whatever its transform's rotation.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 c = transform.TransformPoint(center);
            return (c - size / 2f, c + size / 2f, 0f);
        }
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public bool enableOverlapRecovery { get; set; }

        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 half = Vector3.up * Mathf.Max(0f, height / 2f - radius);
            return (c - half, c + half, radius);
        }

        /// <summary>Moves by the motion; the ground plane y = 0 stops it, and standing on it is being grounded.</summary>
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position + motion;
            float bottom = position.y + center.y - height / 2f;
            isGrounded = bottom <= 0f;
            if (isGrounded)
                position.y -= bottom;
            transform.position = position;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public static class Physics
    {
        private static HashSet<(int, int)> _contacts = new();

        public static Vector3 gravity { get; set; } = new(0, -9.81f, 0);

        internal static void Reset() => _contacts = new HashSet<(int, int)>();

        private static List<Collider> Colliders() => EngineHost.Live<Collider>().Where(c => c.enabled).ToList();

        /// <summary>
        /// Each pair of colliders, one a trigger, that overlaps now and did not on the last step sends
        /// OnTriggerEnter(other) to every script of both objects.
        /// </summary>
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            var shapes = colliders.Select(c => c.Shape()).ToList();
            var contacts = new HashSet<(int, int)>();
            var entries = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject)
                        continue;
                    var (aMin, aMax, aRadius) = shapes[i];
                    var (bMin, bMax, bRadius) = shapes[j];
                    if (Vector3.Max(Vector3.zero, Vector3.Max(aMin - bMax, bMin - aMax)).magnitude >= aRadius + bRadius)
                        continue;
                    var key = (System.Math.Min(a.id, b.id), System.Math.Max(a.id, b.id));
                    contacts.Add(key);
                    if (!_contacts.Contains(key))
                        entries.Add((a, b));
                }
            }
            _contacts = contacts;
            foreach (var (a, b) in entries)
            {
                foreach (Component component in a.gameObject.components.ToList())
                    EngineHost.Send(component, "OnTriggerEnter", b);
                foreach (Component component in b.gameObject.components.ToList())
                    EngineHost.Send(component, "OnTriggerEnter", a);
            }
        }

        /// <summary>The nearest enabled collider in the mask along the ray, found by stepping the distance to it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (Collider collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                var shape = collider.Shape();
                if (Collider.Distance(shape, origin) <= 0f)
                    continue;
                float travelled = 0f;
                for (int step = 0; step < 100 && travelled <= maxDistance; step++)
                {
                    float distance = Collider.Distance(shape, origin + direction * travelled);
                    if (distance < 1e-4f)
                    {
                        maxDistance = travelled;
                        hitInfo = new RaycastHit { point = origin + direction * travelled, collider = collider };
                        break;
                    }
                    travelled += distance;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
