// Stand-in of the Unity engine for this project: 2D bodies, box colliders and trigger messages.
// Not Unity's code; bodies don't block each other, only triggers are reported.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    /// <summary>
    /// A body of mass 1: MovePosition takes effect at the next physics step, forces change its
    /// velocity, and linearDamping slows it.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public float linearDamping;
        private Vector2 _velocity;
        private Vector2 _force;
        private Vector2? _moveTo;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 target) => _moveTo = target;

        public void AddForce(Vector2 force) => _force += force;

        internal void Step(float dt)
        {
            if (_moveTo is Vector2 target) position = target;
            _moveTo = null;
            _velocity = (_velocity + _force * dt) * (1f / (1f + dt * linearDamping));
            _force = Vector2.zero;
            if (_velocity != Vector2.zero) position += _velocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// An axis-aligned box of the given size around its object's position.
    /// </summary>
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector2 gap = (Vector2)transform.position - (Vector2)other.transform.position;
            return MathF.Abs(gap.x) < (size.x + other.size.x) / 2 && MathF.Abs(gap.y) < (size.y + other.size.y) / 2;
        }

        internal float DistanceTo(Vector2 point)
        {
            Vector2 centre = transform.position;
            float dx = MathF.Max(MathF.Abs(point.x - centre.x) - size.x / 2, 0);
            float dy = MathF.Max(MathF.Abs(point.y - centre.y) - size.y / 2, 0);
            return new Vector2(dx, dy).magnitude;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(BoxCollider2D, BoxCollider2D)> overlaps = new();

        private static List<BoxCollider2D> Colliders()
        {
            return Engine.ActiveComponents<BoxCollider2D>().Where(c => c.enabled).ToList();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.DistanceTo(point) <= radius).ToArray<Collider2D>();
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter2D and OnTriggerExit2D to both objects of each
        /// pair, one of them a trigger, that starts or stops overlapping.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in Engine.ActiveComponents<Rigidbody2D>())
            {
                body.Step(Time.fixedDeltaTime);
            }
            var colliders = Colliders();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add((a, b));
                }
            }
            foreach (var (a, b) in now.Where(pair => !overlaps.Contains(pair)))
            {
                Engine.SendTrigger(a.gameObject, "OnTriggerEnter2D", b);
                Engine.SendTrigger(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in overlaps.Where(pair => !now.Contains(pair) && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)))
            {
                Engine.SendTrigger(a.gameObject, "OnTriggerExit2D", b);
                Engine.SendTrigger(b.gameObject, "OnTriggerExit2D", a);
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Nothing is drawn here.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
