// Stand-in for the Unity engine: plain 2D physics (gravity, impulses, circle and box overlaps, walls, springs)
// and a 3D body that falls unless a locked joint holds it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D { Force, Impulse }
    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        /// <summary>
        /// angularVelocity is kept but never turns the body in this stub, unlike Unity, which
        /// rotates a Rigidbody2D by it each physics step.
        /// </summary>
        public float angularVelocity, gravityScale = 1, mass = 1;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += (mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime) / mass;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center => transform.TransformPoint(offset);
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one;
    }

    public struct ContactPoint2D {
        public Vector2 point, normal;
    }

    public class Collision2D {
        public GameObject gameObject;
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public Transform transform => gameObject.transform;
    }

    public class SpringJoint2D : Behaviour {
        public Rigidbody2D connectedBody;
        public float distance = 0.1f, frequency = 2, dampingRatio = 0.3f;
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool useGravity = true;
    }

    public class ConfigurableJoint : Component {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public ConfigurableJointMotion xMotion, yMotion, zMotion;
    }

    public static class Physics2D {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float dt) {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) {
                var joint = rb.GetComponent<ConfigurableJoint>();
                if (joint && joint.connectedBody && (joint.xMotion == ConfigurableJointMotion.Locked || joint.yMotion == ConfigurableJointMotion.Locked || joint.zMotion == ConfigurableJointMotion.Locked))
                    rb.velocity = Vector3.zero;
                else if (rb.useGravity) rb.velocity += new Vector3(0, gravity.y) * dt;
                rb.transform.position += rb.velocity * dt;
            }
            foreach (var joint in Object.FindObjectsOfType<SpringJoint2D>().Where(j => j.enabled && j.connectedBody)) {
                var body = joint.connectedBody;
                Vector2 d = joint.transform.position - body.transform.position;
                float length = d.magnitude, w = 2 * Mathf.PI * joint.frequency;
                if (length < 1e-5f) continue;
                Vector2 n = d / length;
                body.velocity += n * (w * w * (length - joint.distance) - 2 * joint.dampingRatio * w * Vector2.Dot(body.velocity, n)) * dt;
            }
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) {
                if (rb.gravityScale == 0 && rb.velocity == Vector2.zero) continue;
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            touching.RemoveWhere(p => !p.Item1 || !p.Item2 || !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2));
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) Check(colliders[i], colliders[j]);
        }

        static void Check(Collider2D a, Collider2D b) {
            var bodyA = a.GetComponent<Rigidbody2D>();
            var bodyB = b.GetComponent<Rigidbody2D>();
            if (!a || !b || (!bodyA && !bodyB) || a.gameObject == b.gameObject) return;
            if (!Overlap(a, b, out Vector2 normal, out float depth, out Vector2 point)) {
                touching.Remove((a, b));
                return;
            }
            bool trigger = a.isTrigger || b.isTrigger;
            // Two colliders that both have a Rigidbody2D are never pushed apart here, only sent
            // the enter message, unlike Unity, which separates dynamic bodies.
            if (!trigger && (!bodyA || !bodyB)) {
                var body = bodyA ? bodyA : bodyB;
                var n = bodyA ? normal : -normal;
                if (body.gravityScale != 0 || body.velocity != Vector2.zero) {
                    body.transform.position += (Vector3)(n * depth);
                    float into = Vector2.Dot(body.velocity, n);
                    if (into < 0) body.velocity -= n * into;
                }
            }
            // Only enter messages exist in this stub: no stay or exit messages are sent for
            // collisions or triggers, unlike Unity.
            if (!touching.Add((a, b))) return;
            if (trigger) {
                Send(a, "OnTriggerEnter2D", b);
                Send(b, "OnTriggerEnter2D", a);
            } else {
                var contacts = new[] { new ContactPoint2D { point = point, normal = normal } };
                Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, collider = b, contacts = contacts });
                Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, collider = a, contacts = contacts });
            }
        }

        static void Send(Collider2D to, string message, object arg) {
            if (!to) return;
            // Disabled scripts get no contact messages in this stub, unlike Unity, which also
            // sends collision and trigger messages to disabled MonoBehaviours.
            foreach (var m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (m.enabled) EngineHost.Send(m, message, arg);
        }

        // The normal points from b towards a; the point lies on b's edge between them.
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth, out Vector2 point) {
            normal = point = Vector2.zero;
            depth = 0;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) {
                Vector2 d = ca.Center - cb.Center;
                float dist = d.magnitude;
                normal = dist > 1e-5f ? d / dist : Vector2.up;
                depth = ca.WorldRadius + cb.WorldRadius - dist;
                point = cb.Center + normal * cb.WorldRadius;
                return depth > 0;
            }
            if (a is BoxCollider2D && b is CircleCollider2D) {
                bool hit = Overlap(b, a, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            // Two boxes never overlap in this stub, unlike Unity, which detects box–box contacts.
            if (!(a is CircleCollider2D circle) || !(b is BoxCollider2D box)) return false;
            Vector2 u = box.transform.right, v = box.transform.up, rel = circle.Center - box.Center;
            float hx = box.size.x / 2 * Mathf.Abs(box.transform.lossyScale.x), hy = box.size.y / 2 * Mathf.Abs(box.transform.lossyScale.y);
            float dx = Vector2.Dot(rel, u), dy = Vector2.Dot(rel, v), r = circle.WorldRadius;
            if (Mathf.Abs(dx) <= hx && Mathf.Abs(dy) <= hy) {
                bool alongX = hx - Mathf.Abs(dx) < hy - Mathf.Abs(dy);
                normal = alongX ? u * Mathf.Sign(dx) : v * Mathf.Sign(dy);
                depth = r + (alongX ? hx - Mathf.Abs(dx) : hy - Mathf.Abs(dy));
                point = circle.Center;
                return true;
            }
            point = box.Center + u * Mathf.Clamp(dx, -hx, hx) + v * Mathf.Clamp(dy, -hy, hy);
            Vector2 away = circle.Center - point;
            float dist2 = away.magnitude;
            normal = dist2 > 1e-5f ? away / dist2 : Vector2.up;
            depth = r - dist2;
            return depth > 0;
        }
    }
}
