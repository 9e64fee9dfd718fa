// Stand-in for the Unity engine: plain 2D physics, bodies that move and boxes that report triggers,
// with no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        [NonSerialized] Vector2 force;
        [NonSerialized] float torque;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force * (1f / mass);
            else this.force += force;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += torque / mass * Mathf.Rad2Deg;
            else this.torque += torque;
        }

        internal void Move(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force * (1f / mass)) * dt;
                angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
                velocity *= 1f / (1f + drag * dt);
            }
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.Rotate(0, 0, angularVelocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }

        internal abstract (Vector2 min, Vector2 max) Bounds();
    }

    /// <summary>An axis-aligned box at the transform's position, scaled by lossyScale; rotation is ignored.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override (Vector2 min, Vector2 max) Bounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
            Vector2 half = new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2);
            return (center - half, center + half);
        }
    }

    public class Collision2D
    {
        public Transform transform { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<T> Live<T>() where T : Component =>
            Runtime.objects.Where(o => o.activeInHierarchy && !o.isPrefab).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>One step: bodies move, then overlapping pairs get OnTriggerEnter2D or OnTriggerStay2D.</summary>
        internal static void Simulate(float dt)
        {
            foreach (var body in Live<Rigidbody2D>()) body.Move(dt);
            var colliders = Live<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if (!(a.isTrigger || b.isTrigger) || bodyA == null && bodyB == null || bodyA == bodyB || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    string message = contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    foreach (var script in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Runtime.Send(script, message, b);
                    foreach (var script in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Runtime.Send(script, message, a);
                }
            contacts = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            var (minA, maxA) = a.Bounds();
            var (minB, maxB) = b.Bounds();
            return minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y;
        }

        /// <summary>The nearest enabled collider on a layer in the mask that the segment meets.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (var collider in Live<Collider2D>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                var (min, max) = collider.Bounds();
                float near = 0, far = distance;
                if (!Slab(origin.x, direction.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, direction.y, min.y, max.y, ref near, ref far)) continue;
                if (near < hit.distance) hit = new RaycastHit2D { collider = collider, distance = near };
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-8f) return min <= origin && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
