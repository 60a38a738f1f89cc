// Stand-in engine: colliders as world boxes, rays tested against them, and overlap-based
// OnTrigger*/OnCollision* messages between enabled colliders (one of the pair has a body).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum CollisionFlags { Below = 4 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        protected virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }
        // the world box around this collider's local box
        public Bounds bounds
        {
            get
            {
                Bounds l = LocalBox(), w = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    w.Encapsulate(transform.TransformPoint(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return w;
            }
        }
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float d;
            // The ray is tested against the world bounding box, so a hit on a sphere or a rotated
            // box lands on its axis-aligned bounds. Unity's Collider.Raycast tests the collider's
            // true shape.
            if (!enabled || !bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBox() { return new Bounds(center, size); }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A sphere is a cube of side 2 * radius in this stub, unlike Unity, which raycasts and
        /// collides it as a sphere.
        /// </summary>
        protected override Bounds LocalBox() { return new Bounds(center, Vector3.one * radius * 2); }
    }

    // Moves as asked, without sweeping, unless that takes it into a solid without a body (a wall) it
    // was not touching: then it stays; reports what it overlaps through OnControllerColliderHit
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        protected override Bounds LocalBox() { return new Bounds(center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2)); }
        /// <summary>
        /// Move here either covers the whole motion or, when blocked, none of it, and always
        /// returns Below. Unity's CharacterController slides along what it meets and returns the
        /// flags for the sides it actually touched, None when in the air.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var before = new HashSet<Collider>(Physics.Overlapping(this));
            transform.position += motion;
            List<Collider> hits = Physics.Overlapping(this).Where(c => !c.isTrigger).ToList();
            bool blocked = hits.Any(c => !before.Contains(c) && c.attachedRigidbody == null && !(c is CharacterController));
            if (blocked) transform.position -= motion;
            foreach (Collider c in hits)
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c }, SendMessageOptions.DontRequireReceiver);
            return CollisionFlags.Below;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1;
        public RigidbodyConstraints constraints { get; set; }
        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        /// <summary>
        /// Force adds f * deltaTime without dividing by mass. Unity divides Force by the body's
        /// mass, so with mass 2 the velocity here changes twice as fast as in Unity.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode) { velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? f / (mode == ForceMode.Impulse ? mass : 1) : f * Time.deltaTime; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        // the project's layers by number, as its settings name them; the host adds its own
        public static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" }, { 2, "Ignore Raycast" }, { 5, "UI" } };
        public static int NameToLayer(string name) { foreach (var kv in names) if (kv.Value == name) return kv.Key; return -1; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        static readonly HashSet<long> ignoredLayers = new HashSet<long>();
        static readonly HashSet<string> touching = new HashSet<string>();

        public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
        public static void IgnoreLayerCollision(int a, int b, bool ignore)
        {
            long k = Math.Min(a, b) * 64L + Math.Max(a, b);
            if (ignore) ignoredLayers.Add(k); else ignoredLayers.Remove(k);
        }
        static bool Ignored(int a, int b) { return ignoredLayers.Contains(Math.Min(a, b) * 64L + Math.Max(a, b)); }

        static IEnumerable<Collider> Active()
        {
            return EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Active())
            {
                RaycastHit h;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance)) hits.Add(h);
            }
            // Hits come back sorted nearest first in this stub. Unity's RaycastAll returns them in
            // no guaranteed order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask); }

        internal static IEnumerable<Collider> Overlapping(Collider c)
        {
            Bounds b = c.bounds;
            return Active().Where(o => o.gameObject != c.gameObject && !Ignored(o.gameObject.layer, c.gameObject.layer) && o.bounds.Intersects(b)).ToList();
        }

        static bool HasBody(Collider c) { return c.attachedRigidbody != null || c is CharacterController; }

        // Enter / Stay / Exit messages for every pair of overlapping colliders
        internal static void Step(List<GameObject> scene)
        {
            List<Collider> all = Active().ToList();
            // each collider's box and whether it has a body, once a step
            Bounds[] box = all.Select(c => c.bounds).ToArray();
            bool[] body = all.Select(HasBody).ToArray();
            var now = new HashSet<string>();
            var pairs = new Dictionary<string, Collider[]>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(body[i] || body[j]) || a.gameObject == b.gameObject || Ignored(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!box[i].Intersects(box[j])) continue;
                    string key = a.GetInstanceID() + ":" + b.GetInstanceID();
                    now.Add(key);
                    pairs[key] = new[] { a, b };
                }
            foreach (string key in now)
                Send(pairs[key][0], pairs[key][1], touching.Contains(key) ? "Stay" : "Enter");
            foreach (string key in touching.Where(k => !now.Contains(k)).ToList())
            {
                string[] ids = key.Split(':');
                Collider a = all.FirstOrDefault(c => c.GetInstanceID().ToString() == ids[0]), b = all.FirstOrDefault(c => c.GetInstanceID().ToString() == ids[1]);
                if (a != null && b != null) Send(a, b, "Exit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }
        static void Send(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
                if (!b.destroyed && !a.destroyed) b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
                if (!b.destroyed && !a.destroyed) b.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
