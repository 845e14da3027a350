// Stand-in of the Unity engine: rigidbodies, colliders and a little physics (gravity, landing, triggers).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + force;
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity = angularVelocity + torque;
        }
    }

    /// <summary>
    /// Axis-aligned box; rotation and scale are left out.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => center - size / 2f;
        public Vector3 max => center + size / 2f;

        public bool Contains(Vector3 point)
        {
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
        }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds => new Bounds(transform.position + center, Vector3.one * (radius * 2f));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    /// <summary>
    /// Has no volume here: it takes no part in the physics.
    /// </summary>
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Moves the bodies, lands falling ones on solid colliders, then sends the trigger messages.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            Collider[] colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !(c is MeshCollider)).ToArray();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity = body.velocity + new Vector3(0f, -9.81f, 0f) * dt;
                }
                Transform t = body.transform;
                t.position = t.position + body.velocity * dt;
                if (body.angularVelocity.magnitude > 0f)
                {
                    t.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * 57.29578f, body.angularVelocity) * t.rotation;
                }
                Collider own = body.GetComponent<Collider>();
                if (own == null || own.isTrigger || !own.enabled || body.velocity.y >= 0f)
                {
                    continue;
                }
                float fell = -body.velocity.y * dt;
                foreach (Collider c in colliders.Where(c => !c.isTrigger && Root(c) != Root(own)))
                {
                    Bounds a = own.bounds, b = c.bounds;
                    if (a.Intersects(b) && a.min.y + fell >= b.max.y - 0.01f)
                    {
                        t.position = t.position + new Vector3(0f, b.max.y - a.min.y, 0f);
                        body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
                        break;
                    }
                }
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unity sends trigger messages only when one of the pair has a Rigidbody; here
                    // any pair with a trigger counts.
                    if ((a.isTrigger || b.isTrigger) && Root(a) != Root(b) && a.bounds.Intersects(b.bounds))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Tell(a, b, message);
                Tell(b, a, message);
            }
            // Pairs no longer touching are dropped without OnTriggerExit, which Unity sends.
            touching = now;
        }

        static void Tell(Collider to, Collider other, string message)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                // Disabled behaviours get no trigger message here, though Unity sends trigger
                // events to disabled MonoBehaviours.
                if (to.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy && b.enabled)
                {
                    Host.Send(b, message, other);
                }
            }
        }

        static Transform Root(Collider c)
        {
            Transform t = c.transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return t;
        }
    }
}
