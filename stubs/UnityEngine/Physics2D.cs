// Stand-in for the Unity engine's 2D physics (not the engine): bodies that move by velocity, forces
// and MovePosition with drag, but no gravity, contacts or joints; colliders are axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step folds stored force and drag into velocity, then moves the transform to a MovePosition
    /// target if one is set, or else by velocity. The queries test enabled, layer-matched boxes on
    /// active objects whose body, if any, is simulated.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1, drag, angularDrag;
        public bool simulated { get; set; } = true;

        Vector2 force;
        Vector2? target;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>
        /// Degrees about z.
        /// </summary>
        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.eulerAngles = new Vector3(0, 0, value);
        }

        public void MovePosition(Vector2 position) => target = position;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }

        internal void Step(float dt)
        {
            velocity = (velocity + force / mass * dt) / (1 + dt * drag);
            angularVelocity /= 1 + dt * angularDrag;
            force = Vector2.zero;
            position = target ?? position + velocity * dt;
            target = null;
            rotation += angularVelocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box ignores the object's scale and rotation, unlike Unity, whose bounds follow the
        /// transform.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, size);
    }

    public class DistanceJoint2D : Behaviour
    {
        public float distance;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders(int layerMask) => Object.FindObjectsOfType<Collider2D>()
            .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
            .Where(c => c.GetComponentInParent<Rigidbody2D>()?.simulated ?? true);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            var nearest = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (var c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                if (!Slab(origin.x, direction.x, b.min.x, b.max.x, ref enter, ref exit)
                    || !Slab(origin.y, direction.y, b.min.y, b.max.y, ref enter, ref exit))
                    continue;
                float hitDistance = Math.Max(enter, 0);
                if (enter <= exit && exit >= 0 && hitDistance <= distance && hitDistance < nearest.distance)
                    nearest = new RaycastHit2D { collider = c, distance = hitDistance };
            }
            return nearest.collider != null ? nearest : new RaycastHit2D();
        }

        // Narrows [enter, exit] to where the ray is between min and max on one axis.
        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return true;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
            => Colliders(layerMask).FirstOrDefault(c => Touches(c, point, radius));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
            => Colliders(~0).Where(c => Touches(c, point, radius)).ToArray();

        static bool Touches(Collider2D c, Vector2 point, float radius)
        {
            Bounds b = c.bounds;
            var closest = new Vector2(Math.Clamp(point.x, b.min.x, b.max.x), Math.Clamp(point.y, b.min.y, b.max.y));
            return Vector2.Distance(point, closest) <= radius;
        }
    }
}
