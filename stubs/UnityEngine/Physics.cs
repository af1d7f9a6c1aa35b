// Stand-in for the game engine (see README): plain physics, one step per frame. Bodies integrate
// forces, torques, gravity and drag; colliders are axis-aligned boxes in world space.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Trigger colliders are never hit here, and every collider is an unrotated box. In Unity,
        /// raycasts hit triggers by default and use each collider's real shape.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray, out hitInfo, maxDistance, c => (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>The nearest solid box the ray enters within maxDistance; one it starts inside is not hit.</summary>
        internal static bool Cast(Ray ray, out RaycastHit hitInfo, float maxDistance, Func<Collider, bool> filter)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => !c.isTrigger && filter(c)))
            {
                c.GetBox(out var min, out var max);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Get(ray.origin, axis), d = Get(ray.direction, axis), lo = Get(min, axis), hi = Get(max, axis);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near < 0 || near > far || near > best) continue;
                best = near;
                found = true;
                hitInfo = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = c };
            }
            return found;
        }

        internal static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static Vector3 Axis(int axis, float value) =>
            axis == 0 ? new Vector3(value, 0, 0) : axis == 1 ? new Vector3(0, value, 0) : new Vector3(0, 0, value);

        internal static void Step(float dt)
        {
            foreach (var w in Object.FindObjectsOfType<WheelCollider>()) w.Drive(dt);
            // Each box's body is looked up once a step, not once for every pair.
            var colliders = Object.FindObjectsOfType<Collider>().Select(c => (box: c, body: c.attachedRigidbody)).ToArray();
            foreach (var b in Object.FindObjectsOfType<Rigidbody>())
            {
                var acc = b.force + (b.useGravity ? gravity : Vector3.zero);
                b.velocity = (b.velocity + acc * dt) * Mathf.Clamp01(1 - b.drag * dt);
                b.angularVelocity = (b.angularVelocity + b.torque * dt) * Mathf.Clamp01(1 - b.angularDrag * dt);
                b.force = b.torque = Vector3.zero;
                b.transform.position += b.velocity * dt;
                var w = b.angularVelocity;
                if (w.sqrMagnitude > 0)
                    b.transform.rotation = (Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * b.transform.rotation).Normalized();
                Collide(b, colliders);
            }
        }

        /// <summary>
        /// Pushes the body out of the solid boxes it overlaps along the axis of least overlap and
        /// takes away its velocity into them; new contacts and new trigger overlaps are told to the body.
        /// </summary>
        static void Collide(Rigidbody b, (Collider box, Rigidbody body)[] colliders)
        {
            var contacts = new HashSet<Collider>();
            var triggers = new HashSet<Collider>();
            var others = colliders.Where(c => c.body != b).Select(c => c.box).ToArray();
            foreach (var own in colliders.Where(c => !c.box.isTrigger && c.body == b).Select(c => c.box))
                foreach (var other in others)
                {
                    own.GetBox(out var minA, out var maxA);
                    other.GetBox(out var minB, out var maxB);
                    int axis = -1;
                    float least = float.MaxValue;
                    for (int i = 0; i < 3; i++)
                    {
                        float overlap = Math.Min(Get(maxA, i), Get(maxB, i)) - Math.Max(Get(minA, i), Get(minB, i));
                        if (overlap < -1e-3f) { axis = -2; break; }
                        if (overlap < least) { least = overlap; axis = i; }
                    }
                    if (axis < 0) continue;

                    if (other.isTrigger)
                    {
                        triggers.Add(other);
                        if (!b.triggers.Contains(other)) Engine.SendToObject(b.gameObject, "OnTriggerEnter", other);
                        continue;
                    }

                    var side = Get(minA + maxA, axis) < Get(minB + maxB, axis) ? -1 : 1;
                    var normal = Axis(axis, side);
                    b.transform.position += normal * Math.Max(least, 0);
                    var into = Vector3.Dot(b.velocity, normal);
                    var removed = into < 0 ? normal * -into : Vector3.zero;
                    b.velocity += removed;
                    contacts.Add(other);
                    // Only the moving body is told, and only on entering. Unity also tells the
                    // other object and sends OnCollisionExit and OnTriggerExit, which this stub
                    // never sends.
                    if (!b.contacts.Contains(other))
                        Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { impulse = removed * b.mass, collider = other });
                }
            b.contacts = contacts;
            b.triggers = triggers;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        internal Vector3 force, torque;
        internal HashSet<Collider> contacts = new HashSet<Collider>(), triggers = new HashSet<Collider>();

        internal override void OnCopied() { contacts = new HashSet<Collider>(); triggers = new HashSet<Collider>(); }

        /// <summary>
        /// In this stub it is always the object's position. In Unity it comes from the colliders or
        /// a set centerOfMass.
        /// </summary>
        public Vector3 worldCenterOfMass => transform.position;

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            // All four modes only add to force and torque, which Step multiplies by dt, and torque
            // is divided by mass. In Unity, Impulse and VelocityChange change the velocity at once
            // by their full amount, and torque is divided by the inertia tensor.
            float k = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1 / mass : 1;
            this.force += force * k;
            torque += Vector3.Cross(position - worldCenterOfMass, force) * k;
        }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            float k = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1 / mass : 1;
            torque += transform.rotation * new Vector3(x, y, z) * k;
        }
    }

    /// <summary>The stand-in's one shape: an axis-aligned box around its object's position.</summary>
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>
        /// The box does not turn with its object here, whereas a BoxCollider in Unity rotates with
        /// its transform.
        /// </summary>
        internal void GetBox(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            var half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            var c = transform.TransformPoint(center);
            min = c - half;
            max = c + half;
        }
    }

    public class Collision
    {
        public Vector3 impulse;
        public Collider collider;
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    /// <summary>A wheel that finds the ground below it and pushes its body along its steered forward.</summary>
    public class WheelCollider : Component
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float rpm;

        public bool GetGroundHit(out WheelHit hit)
        {
            var body = GetComponentInParent<Rigidbody>();
            bool grounded = Physics.Cast(new Ray(transform.position, -transform.up), out var h, radius + suspensionDistance,
                c => body == null || c.attachedRigidbody != body);
            hit = new WheelHit { point = h.point };
            return grounded;
        }

        internal void Drive(float dt)
        {
            var body = GetComponentInParent<Rigidbody>();
            if (body == null || !GetGroundHit(out _)) return;
            var forward = Quaternion.AngleAxis(steerAngle, transform.up) * transform.forward;
            var side = Vector3.Cross(transform.up, forward);
            // Pushed at the wheel's place level with the centre of mass, so the body yaws but does not tip.
            var up = body.transform.up;
            var at = transform.position - up * Vector3.Dot(transform.position - body.worldCenterOfMass, up);
            var velocity = body.velocity + Vector3.Cross(body.angularVelocity, at - body.worldCenterOfMass);
            float along = Vector3.Dot(velocity, forward);
            var force = forward * (motorTorque / radius)
                - forward * (Math.Sign(along) * Math.Min(brakeTorque / radius, Math.Abs(along) * body.mass / dt));
            // The tyres grip sideways: together the grounded wheels cancel the sideways slide.
            int wheels = body.GetComponentsInChildren<WheelCollider>().Length;
            force -= side * (Vector3.Dot(velocity, side) * body.mass / dt / wheels);
            body.AddForceAtPosition(force, at, ForceMode.Force);
            rpm = along / (2 * (float)Math.PI * radius) * 60;
        }
    }
}
