// Stand-in for the Unity engine (not Unity itself): plain 2D physics with boxes, gravity, push-out,
// trigger and collision messages, box casts and the project's layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal abstract (Vector2 min, Vector2 max) Box();

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box stays axis-aligned: rotation moves its center but never turns it, unlike Unity.
        /// </summary>
        internal override (Vector2 min, Vector2 max) Box()
        {
            Vector2 center = transform.TransformPoint(offset);
            Vector3 s = transform.lossyScale;
            Vector2 half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
            return (center - half, center + half);
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1f;

        // Mass is 1: an impulse adds the force to the velocity.
        public void AddForce(Vector2 force, ForceMode2D mode) =>
            linearVelocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            triggers.Clear();
            contacts.Clear();
        }

        static List<Collider2D> Colliders() => GameObject.all.Where(g => g.Live)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static float Overlap(float aMin, float aMax, float bMin, float bMax) => Math.Min(aMax - bMin, bMax - aMin);

        static bool Overlaps((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) =>
            Overlap(a.min.x, a.max.x, b.min.x, b.max.x) > 1e-5f && Overlap(a.min.y, a.max.y, b.min.y, b.max.y) > 1e-5f;

        /// <summary>
        /// Only rigidbodies against colliders without a rigidbody are pushed apart, two rigidbodies
        /// pass through each other, and OnCollisionExit2D and OnTriggerStay2D are never sent, all
        /// unlike Unity.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Colliders();
            List<Collider2D> solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();

            foreach (Rigidbody2D rb in GameObject.all.Where(g => g.Live).Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null).ToList())
            {
                rb.linearVelocity += new Vector2(0, -9.81f * rb.gravityScale * dt);
                Transform t = rb.transform;
                t.position += (Vector3)(rb.linearVelocity * dt);

                foreach (Collider2D c in rb.gameObject.components.OfType<Collider2D>().Where(c => c.enabled && !c.isTrigger))
                    foreach (Collider2D s in solids)
                    {
                        var a = c.Box();
                        var b = s.Box();
                        float ox = Overlap(a.min.x, a.max.x, b.min.x, b.max.x), oy = Overlap(a.min.y, a.max.y, b.min.y, b.max.y);
                        if (ox <= 1e-5f || oy <= 1e-5f) continue;
                        touching.Add((c, s));
                        // Pushed out along the axis of least overlap; motion into the solid stops.
                        if (oy <= ox)
                        {
                            float dir = a.min.y + a.max.y > b.min.y + b.max.y ? 1 : -1;
                            t.position += new Vector3(0, dir * oy);
                            if (rb.linearVelocity.y * dir < 0) rb.linearVelocity.y = 0;
                        }
                        else
                        {
                            float dir = a.min.x + a.max.x > b.min.x + b.max.x ? 1 : -1;
                            t.position += new Vector3(dir * ox, 0);
                            if (rb.linearVelocity.x * dir < 0) rb.linearVelocity.x = 0;
                        }
                    }
            }
            foreach (var (a, b) in touching.Except(contacts).ToList())
            {
                Host.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                Host.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
            }
            contacts = touching;

            var overlapping = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (Overlaps(a.Box(), b.Box())) overlapping.Add((a, b));
                }
            foreach (var (a, b) in triggers.Except(overlapping).ToList())
            {
                if (a) Host.Send(a.gameObject, "OnTriggerExit2D", b);
                if (b) Host.Send(b.gameObject, "OnTriggerExit2D", a);
            }
            foreach (var (a, b) in overlapping.Except(triggers).ToList())
            {
                Host.Send(a.gameObject, "OnTriggerEnter2D", b);
                Host.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            triggers = overlapping;
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Vector2 end = origin + direction.normalized * distance;
            var sweep = (new Vector2(Math.Min(origin.x, end.x), Math.Min(origin.y, end.y)) - size / 2,
                         new Vector2(Math.Max(origin.x, end.x), Math.Max(origin.y, end.y)) + size / 2);
            // Takes the first overlapping collider in scene order, not the nearest along the cast,
            // ignores angle and gives no point, normal or distance, unlike Unity.
            Collider2D hit = Colliders().FirstOrDefault(c => !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && Overlaps(sweep, c.Box()));
            return new RaycastHit2D { collider = hit };
        }
    }

    public struct LayerMask
    {
        static string[] layers;
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>Reads the layers of ProjectSettings/TagManager.asset (list index = layer number).</summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                string dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "ProjectSettings", "TagManager.asset"))) dir = Path.GetDirectoryName(dir);
                layers = File.ReadAllLines(Path.Combine(dir, "ProjectSettings", "TagManager.asset"))
                    .SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-"))
                    .Select(l => l.Trim().TrimStart('-').Trim()).ToArray();
            }
            return Array.IndexOf(layers, layerName);
        }

        /// <summary>
        /// Sum adds a repeated name's bit twice, and an unknown name (-1) shifts to bit 31, while
        /// Unity ORs the bits and skips unknown names.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }
}
