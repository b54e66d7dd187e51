// Stand-in for Unity 4's physics (colliders, Rigidbody, CharacterController, Physics queries, layers): own code, plain world-space geometry, members the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        CollidedSides = 1,
        CollidedAbove = 2,
        CollidedBelow = 4,
    }

    /// <summary>
    /// Only these two of Unity's modes exist here; Force and Acceleration are missing.
    /// </summary>
    public enum ForceMode
    {
        Impulse = 1,
        VelocityChange = 2,
    }

    /// <summary>
    /// Only None exists here, and the step never reads the constraints field, so no axis or turn is
    /// ever frozen; Unity's enum also has the FreezePosition and FreezeRotation flags.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
    }

    // The layer table: Unity's built-in layers and the game's user layers (fixed indices, see PhysicsWorld.LayerNames).
    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(PhysicsWorld.LayerNames, layerName);
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= PhysicsWorld.LayerNames.Length || PhysicsWorld.LayerNames[layer] == null)
                return "";
            return PhysicsWorld.LayerNames[layer];
        }
    }

    public struct RaycastHit
    {
        Vector3 mPoint;
        Vector3 mNormal;
        float mDistance;
        Collider mCollider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            mPoint = point; mNormal = normal; mDistance = distance; mCollider = collider;
        }

        public Vector3 point { get { return mPoint; } }
        public Vector3 normal { get { return mNormal; } }
        public float distance { get { return mDistance; } }
        public Collider collider { get { return mCollider; } }
        public Transform transform { get { return mCollider == null ? null : mCollider.transform; } }
        public Rigidbody rigidbody { get { return mCollider == null ? null : mCollider.attachedRigidbody; } }
    }

    public struct ContactPoint
    {
        Vector3 mPoint;
        Vector3 mNormal;

        internal ContactPoint(Vector3 point, Vector3 normal) { mPoint = point; mNormal = normal; }

        public Vector3 point { get { return mPoint; } }
        public Vector3 normal { get { return mNormal; } }
    }

    // What OnCollisionEnter/OnCollisionExit receive: the other side of the contact.
    public class Collision
    {
        Collider mCollider;
        ContactPoint[] mContacts;

        internal Collision(Collider other, ContactPoint[] contacts) { mCollider = other; mContacts = contacts; }

        public Collider collider { get { return mCollider; } }
        public Rigidbody rigidbody { get { return mCollider == null ? null : mCollider.attachedRigidbody; } }
        public GameObject gameObject { get { return mCollider == null ? null : mCollider.gameObject; } }
        public Transform transform { get { return mCollider == null ? null : mCollider.transform; } }
        public ContactPoint[] contacts { get { return mContacts; } }
    }

    // A collider is one volume in world space; each kind answers for its world box and for a ray (or a swept sphere).
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            float t;
            Vector3 n;
            if (IntersectRay(ray.origin, ray.direction, distance, 0f, out t, out n))
            {
                hitInfo = new RaycastHit(ray.origin + ray.direction * t, n, t, this);
                return true;
            }
            hitInfo = new RaycastHit();
            return false;
        }

        // World axis-aligned box holding the volume.
        internal abstract void GetWorldBox(out Vector3 min, out Vector3 max);

        // A ray from outside the (inflated) volume: the entry distance within maxDistance and the surface normal.
        internal virtual bool IntersectRay(Vector3 origin, Vector3 dir, float maxDistance, float inflate, out float t, out Vector3 normal)
        {
            Vector3 min, max;
            GetWorldBox(out min, out max);
            // A swept sphere is tested against the box grown by its radius on every side, and that
            // box keeps square corners, so it can hit near edges and corners where Unity's rounded
            // sweep would pass by.
            Vector3 grow = new Vector3(inflate, inflate, inflate);
            return PhysicsWorld.RayBox(origin, dir, min - grow, max + grow, maxDistance, out t, out normal);
        }

        // Does the volume touch a sphere?
        internal virtual bool OverlapsSphere(Vector3 center, float radius)
        {
            Vector3 min, max;
            GetWorldBox(out min, out max);
            Vector3 c = Vector3.Min(Vector3.Max(center, min), max);
            return (c - center).sqrMagnitude <= radius * radius;
        }

        internal bool Active { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            // A turned box becomes the axis-aligned box around its eight world corners, so it is
            // larger than the oriented box Unity tests; a 1 by 1 box turned 45° about y spans
            // about 1.41 on x and z.
            PhysicsWorld.LocalBoxToWorld(transform, center, size * 0.5f, out min, out max);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            float r = WorldRadius;
            Vector3 c = WorldCenter;
            min = c - new Vector3(r, r, r);
            max = c + new Vector3(r, r, r);
        }

        internal override bool IntersectRay(Vector3 origin, Vector3 dir, float maxDistance, float inflate, out float t, out Vector3 normal)
        {
            return PhysicsWorld.RaySphere(origin, dir, WorldCenter, WorldRadius + inflate, maxDistance, out t, out normal);
        }

        internal override bool OverlapsSphere(Vector3 c, float r)
        {
            float sum = WorldRadius + r;
            return (WorldCenter - c).sqrMagnitude <= sum * sum;
        }
    }

    // The character's capsule, taken as its upright box.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            PhysicsWorld.LocalBoxToWorld(transform, center, new Vector3(radius, Math.Max(height * 0.5f, radius), radius), out min, out max);
        }

        float mFallSpeed;

        public bool isGrounded { get; private set; }

        // Walks at a speed per second along the ground and falls by gravity; true when it stands on something.
        public bool SimpleMove(Vector3 speed)
        {
            mFallSpeed += PhysicsWorld.Gravity.y * Time.deltaTime;
            CollisionFlags flags = Move(new Vector3(speed.x, mFallSpeed, speed.z) * Time.deltaTime);
            if ((flags & CollisionFlags.CollidedBelow) != 0) mFallSpeed = 0f;
            return isGrounded;
        }

        // Moves by the motion, then steps out of the solid colliders it ends inside of, reporting on which side it touched.
        public CollisionFlags Move(Vector3 motion)
        {
            // The whole motion is applied before any check, so a move longer than a wall is thick
            // goes through it; Unity's controller sweeps its capsule, stops at the first contact
            // and slides along it or steps up by its step offset.
            transform.position = transform.position + motion;
            CollisionFlags flags = CollisionFlags.None;
            isGrounded = false;
            if (!Active) return flags;
            Vector3 push;
            foreach (Collider other in PhysicsWorld.SolidsTouching(this))
            {
                if (!PhysicsWorld.PushOut(this, other, out push)) continue;
                transform.position = transform.position + push;
                if (push.y > 0f) flags |= CollisionFlags.CollidedBelow;
                else if (push.y < 0f) flags |= CollisionFlags.CollidedAbove;
                else flags |= CollisionFlags.CollidedSides;
            }
            isGrounded = (flags & CollisionFlags.CollidedBelow) != 0;
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 mVelocity;
        bool mSleeping;

        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public bool useConeFriction;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// The step never reads or changes this value, so bodies here never turn, unlike in Unity.
        /// </summary>
        public Vector3 angularVelocity;

        public Vector3 velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; mSleeping = false; }
        }

        public void Sleep() { mSleeping = true; mVelocity = Vector3.zero; }

        public void WakeUp() { mSleeping = false; }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            // The position is ignored, so an off-centre push gives no spin as it would in Unity;
            // Impulse divides by mass, and every other mode adds the force straight to the
            // velocity.
            if (mode == ForceMode.Impulse) velocity = mVelocity + force / mass;
            else velocity = mVelocity + force;
        }

        // The closest point to the given one on the box of this body's colliders.
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (Collider c in Colliders())
            {
                Vector3 cmin, cmax;
                c.GetWorldBox(out cmin, out cmax);
                if (!any) { min = cmin; max = cmax; any = true; }
                else { min = Vector3.Min(min, cmin); max = Vector3.Max(max, cmax); }
            }
            if (!any) return transform.position;
            return Vector3.Min(Vector3.Max(position, min), max);
        }

        internal IEnumerable<Collider> Colliders()
        {
            foreach (Collider c in GetComponentsInChildren<Collider>())
                if (c.Active && c.attachedRigidbody == this) yield return c;
        }

        // Gravity and velocity for one step, then out of the solid colliders it sinks into.
        internal void Integrate(float dt)
        {
            if (isKinematic || mSleeping) return;
            if (useGravity) mVelocity = mVelocity + PhysicsWorld.Gravity * dt;
            if (mVelocity == Vector3.zero) return;
            transform.position = transform.position + mVelocity * dt;
            foreach (Collider own in Colliders())
            {
                if (own.isTrigger) continue;
                Vector3 push;
                foreach (Collider other in PhysicsWorld.SolidsTouching(own))
                {
                    if (!PhysicsWorld.PushOut(own, other, out push)) continue;
                    transform.position = transform.position + push;
                    Vector3 n = push.normalized;
                    float into = Vector3.Dot(mVelocity, n);
                    if (into >= 0f) continue;
                    mVelocity = mVelocity - n * into;
                    // friction of the default material: the sliding speed loses up to 0.6 of the speed stopped along the contact
                    Vector3 slide = mVelocity - n * Vector3.Dot(mVelocity, n);
                    float cut = 0.6f * -into;
                    mVelocity = mVelocity - (slide.magnitude <= cut ? slide : slide.normalized * cut);
                }
            }
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, float distance)
        {
            RaycastHit hit;
            return PhysicsWorld.Cast(ray.origin, ray.direction, 0f, distance, DefaultRaycastLayers, out hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return PhysicsWorld.Cast(ray.origin, ray.direction, 0f, distance, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return PhysicsWorld.Cast(ray.origin, ray.direction, 0f, distance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return PhysicsWorld.Cast(origin, direction, 0f, distance, layerMask, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return PhysicsWorld.Cast(start, d, 0f, d.magnitude, layerMask, out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, float distance, int layerMask)
        {
            RaycastHit hit;
            return PhysicsWorld.Cast(ray.origin, ray.direction, radius, distance, layerMask, out hit);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Engine.All<Collider>())
                if (c.Active && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapsSphere(position, radius))
                    return true;
            return false;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            PhysicsWorld.IgnoreLayers(layer1, layer2, ignore);
        }
    }

    // The physics world: queries over the live colliders, the per-frame step (bodies, then trigger and collision messages).
    internal static class PhysicsWorld
    {
        // Layer indices: Unity's built-ins (0-5) and the game's own names. 8/9 are the team layers (GameLayer), 10/11 the red/blue
        // team's bullets (FireCtrl puts a missile on its owner's layer + 2; GameMasterLive ignores layer 9 against 11).
        internal static readonly string[] LayerNames = new string[32]
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "RED_PLAYER", "BLUE_PLAYER", "RED_BULLET", "BLUE_BULLET", null, "MAP", "WALL", "IgnoreObstacle",
            null, "LOD1", "Group1", "Group2", "BulltHit", "Bullet2", null, null,
            null, null, null, null, null, null, null, null,
        };

        internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        static readonly int[] sIgnoreMasks = new int[32];
        static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Collider, Collider), bool> sPairTrigger = new Dictionary<(Collider, Collider), bool>();

        internal static void IgnoreLayers(int a, int b, bool ignore)
        {
            if (ignore) { sIgnoreMasks[a] |= 1 << b; sIgnoreMasks[b] |= 1 << a; }
            else { sIgnoreMasks[a] &= ~(1 << b); sIgnoreMasks[b] &= ~(1 << a); }
        }

        static bool Ignored(Collider a, Collider b)
        {
            return (sIgnoreMasks[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0;
        }

        internal static void LocalBoxToWorld(Transform t, Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
        {
            min = max = t.TransformPoint(center);
            for (int i = 0; i < 8; ++i)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 w = t.TransformPoint(center + corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
        }

        // Slab test; a ray starting inside the box does not hit it, as in Unity.
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; ++i)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (axis < 0 || tNear < 0f || tNear > maxDistance) return false;
            t = tNear;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            normal = n;
            return true;
        }

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Vector3 m = o - c;
            float c0 = Vector3.Dot(m, m) - r * r;
            if (c0 <= 0f) return false;
            float b = Vector3.Dot(m, d);
            if (b > 0f) return false;
            float disc = b * b - c0;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t > maxDistance) return false;
            normal = (o + d * t - c).normalized;
            return true;
        }

        // The nearest collider along a ray (radius > 0: a swept sphere) on the masked layers.
        internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Engine.All<Collider>())
            {
                if (!c.Active || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                Vector3 n;
                if (c.IntersectRay(origin, d, best, radius, out t, out n))
                {
                    best = t;
                    hit = new RaycastHit(origin + d * t - n * radius, n, t, c);
                    found = true;
                }
            }
            return found;
        }

        static bool BoxesOverlap(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.GetWorldBox(out amin, out amax);
            b.GetWorldBox(out bmin, out bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null) return b.OverlapsSphere(sa.WorldCenter, sa.WorldRadius);
            if (sb != null) return a.OverlapsSphere(sb.WorldCenter, sb.WorldRadius);
            return BoxesOverlap(a, b);
        }

        static bool SameBody(Collider a, Collider b)
        {
            if (a.gameObject == b.gameObject) return true;
            Rigidbody ra = a.attachedRigidbody;
            return ra != null && ra == b.attachedRigidbody;
        }

        // Solid colliders of other bodies that a collider overlaps.
        internal static List<Collider> SolidsTouching(Collider self)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Engine.All<Collider>())
            {
                if (c == self || !c.Active || c.isTrigger || SameBody(self, c) || Ignored(self, c)) continue;
                if (c.transform.IsChildOf(self.transform) || self.transform.IsChildOf(c.transform)) continue;
                if (Overlap(self, c)) list.Add(c);
            }
            return list;
        }

        // The shortest axis move that takes box a out of box b.
        internal static bool PushOut(Collider a, Collider b, out Vector3 push)
        {
            push = Vector3.zero;
            Vector3 amin, amax, bmin, bmax;
            a.GetWorldBox(out amin, out amax);
            b.GetWorldBox(out bmin, out bmax);
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; ++i)
            {
                float up = bmax[i] - amin[i];
                float down = amax[i] - bmin[i];
                if (up <= 0f || down <= 0f) return false;
                if (up < best) { best = up; push = Vector3.zero; push[i] = up; }
                if (down < best) { best = down; push = Vector3.zero; push[i] = -down; }
            }
            return true;
        }

        static void Send(Collider receiver, string message, object arg)
        {
            GameObject go = receiver.gameObject;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                Engine.Call(mb, message, arg);
            Rigidbody rb = receiver.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
                foreach (MonoBehaviour mb in rb.gameObject.GetComponents<MonoBehaviour>())
                    Engine.Call(mb, message, arg);
        }

        static Collision CollisionWith(Collider self, Collider other)
        {
            Vector3 amin, amax;
            other.GetWorldBox(out amin, out amax);
            Vector3 p = self.transform.position;
            // The one contact is the point of the other collider's world box nearest this object's
            // pivot, with the normal pointing back to the pivot (up when they coincide); Unity
            // reports the contact points its solver finds.
            Vector3 point = Vector3.Min(Vector3.Max(p, amin), amax);
            Vector3 n = (p - point).sqrMagnitude > 1e-8f ? (p - point).normalized : Vector3.up;
            return new Collision(other, new ContactPoint[] { new ContactPoint(point, n) });
        }

        // Once a frame (Engine.Frame): bodies move, then volumes that start or stop touching send their messages.
        internal static void Step()
        {
            // Physics here advances once per rendered frame by Time.deltaTime, while Unity steps
            // it in fixed steps (0.02 s by default) that may run zero, one or several times in a
            // frame.
            float dt = Time.deltaTime;
            foreach (Rigidbody rb in new List<Rigidbody>(Engine.All<Rigidbody>()))
                if (rb != null) rb.Integrate(dt);

            List<Collider> all = new List<Collider>();
            foreach (Collider c in Engine.All<Collider>())
                if (c.Active) all.Add(c);

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, bool)> entered = new List<(Collider, Collider, bool)>();
            for (int i = 0; i < all.Count; ++i)
            {
                for (int j = i + 1; j < all.Count; ++j)
                {
                    Collider a = all[i], b = all[j];
                    if (SameBody(a, b) || Ignored(a, b)) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger)
                    {
                        if (ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)) continue;
                    }
                    else
                    {
                        bool aDynamic = ra != null && !ra.isKinematic, bDynamic = rb != null && !rb.isKinematic;
                        if (!aDynamic && !bDynamic) continue;
                    }
                    if (!Overlap(a, b)) continue;
                    (Collider, Collider) key = (a, b);
                    now.Add(key);
                    if (!sTouching.Contains(key)) entered.Add((a, b, trigger));
                    sPairTrigger[key] = trigger;
                }
            }

            List<(Collider, Collider)> left = new List<(Collider, Collider)>();
            foreach ((Collider, Collider) key in sTouching)
                if (!now.Contains(key)) left.Add(key);
            sTouching = now;

            foreach ((Collider a, Collider b, bool trigger) in entered)
            {
                if (trigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    if (b != null && a != null) Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", CollisionWith(a, b));
                    if (b != null && a != null) Send(b, "OnCollisionEnter", CollisionWith(b, a));
                }
            }
            foreach ((Collider a, Collider b) in left)
            {
                bool trigger;
                sPairTrigger.TryGetValue((a, b), out trigger);
                sPairTrigger.Remove((a, b));
                // Trigger pairs end silently here, while Unity sends OnTriggerExit; no Stay
                // messages are sent for any pair either, while Unity sends them every step.
                if (trigger || a == null || b == null) continue;
                Send(a, "OnCollisionExit", CollisionWith(a, b));
                Send(b, "OnCollisionExit", CollisionWith(b, a));
            }
        }
    }
}
