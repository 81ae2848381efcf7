// Stand-in for the Unity engine here: a plain physics for one capsule body among boxes, enough for
// the player's scene (rigidbody forces, gravity, drag, constraints, contacts, raycasts). Not Unity's
// code and no physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, Acceleration }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        /// <summary>
        /// The rotation flags change nothing here, since the body never rotates.
        /// </summary>
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 normal;
        public float distance;
    }

    public class Collider : Component { }

    // A box of its object's position, rotation and scale.
    public class BoxCollider : Collider
    {
        /// <summary>
        /// Unlike Unity's BoxCollider, this has no size or center of its own: the box is always the
        /// unit cube under localScale.
        /// </summary>
        Vector3 half => transform.localScale / 2;
        Vector3 ToLocal(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

        // Signed distance from a point to the box, with the outward direction of the nearest face.
        internal float Distance(Vector3 world, out Vector3 normal)
        {
            Vector3 p = ToLocal(world), h = half;
            Vector3 q = new Vector3(Math.Abs(p.x) - h.x, Math.Abs(p.y) - h.y, Math.Abs(p.z) - h.z);
            Vector3 outside = new Vector3(Math.Max(q.x, 0), Math.Max(q.y, 0), Math.Max(q.z, 0));
            float distance = outside.magnitude;
            Vector3 local;
            if (distance > 0)
                local = new Vector3(Math.Sign(p.x) * outside.x, Math.Sign(p.y) * outside.y, Math.Sign(p.z) * outside.z) / distance;
            else
            {
                int axis = q.x >= q.y && q.x >= q.z ? 0 : q.y >= q.z ? 1 : 2;
                distance = q[axis];
                local = new Vector3(axis == 0 ? Math.Sign(p.x) : 0, axis == 1 ? Math.Sign(p.y) : 0, axis == 2 ? Math.Sign(p.z) : 0);
            }
            normal = transform.rotation * local;
            return distance;
        }

        // Slab test; a ray that starts inside the box does not hit it.
        internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = ToLocal(origin), d = Quaternion.Inverse(transform.rotation) * direction.normalized, h = half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); axis = i; }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (axis < 0 || near < 0 || near > far || near > maxDistance) return false;
            float sign = -Math.Sign(d[axis]);
            hit.normal = transform.rotation * new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            hit.distance = near;
            return true;
        }
    }

    // Upright along y, centred on its object.
    public class CapsuleCollider : Collider
    {
        /// <summary>
        /// The object's scale does not change height or radius here, whereas Unity scales a capsule
        /// by its transform.
        /// </summary>
        public float height = 2;
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public RigidbodyConstraints constraints;
        Vector3 force, impulse;

        // Mass 1: forces and impulses wait for the next physics step.
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) impulse += f; else force += f;
        }

        Vector3 Free(Vector3 v) => new Vector3(
            constraints.HasFlag(RigidbodyConstraints.FreezePositionX) ? 0 : v.x,
            constraints.HasFlag(RigidbodyConstraints.FreezePositionY) ? 0 : v.y,
            constraints.HasFlag(RigidbodyConstraints.FreezePositionZ) ? 0 : v.z);

        internal void Step(float dt, List<BoxCollider> boxes)
        {
            velocity = Free((velocity + (Physics.gravity + force) * dt + impulse) * Math.Max(0, 1 - drag * dt));
            force = impulse = Vector3.zero;
            transform.position += velocity * dt;

            CapsuleCollider capsule = GetComponent<CapsuleCollider>();
            if (capsule == null) return;
            float reach = Math.Max(0, capsule.height / 2 - capsule.radius);
            for (int pass = 0; pass < 2; pass++)
                foreach (BoxCollider box in boxes)
                {
                    // The deepest point of the capsule's core segment: signed distance is convex along it.
                    Vector3 bottom = transform.position - Vector3.up * reach, top = transform.position + Vector3.up * reach;
                    float lo = 0, hi = 1;
                    for (int i = 0; i < 40; i++)
                    {
                        float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                        if (box.Distance(bottom + (top - bottom) * m1, out _) < box.Distance(bottom + (top - bottom) * m2, out _)) hi = m2; else lo = m1;
                    }
                    float distance = box.Distance(bottom + (top - bottom) * lo, out Vector3 normal);
                    if (distance >= capsule.radius) continue;
                    transform.position += Free(normal * (capsule.radius - distance));
                    float into = Vector3.Dot(velocity, normal);
                    // Contacts only remove velocity into the surface, with no friction or bounce,
                    // while Unity's default material has friction.
                    if (into < 0) velocity -= normal * into;
                }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity;

        static IEnumerable<BoxCollider> Boxes(int layerMask) =>
            Engine.objects.Where(o => (layerMask & (1 << o.layer)) != 0).SelectMany(o => o.components.OfType<BoxCollider>());

        /// <summary>
        /// Only BoxColliders are tested, so a CapsuleCollider is never hit, as it would be in
        /// Unity.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            hitInfo.distance = float.PositiveInfinity;
            foreach (BoxCollider box in Boxes(layerMask))
                if (box.Raycast(origin, direction, maxDistance, out RaycastHit hit) && hit.distance < hitInfo.distance) hitInfo = hit;
            return hitInfo.distance < float.PositiveInfinity;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            Boxes(layerMask).Any(box => box.Distance(position, out _) < radius);

        internal static void Step(float dt)
        {
            // Every box collides with every body regardless of layer, whereas Unity applies its
            // layer collision matrix.
            List<BoxCollider> boxes = Boxes(~0).ToList();
            foreach (Rigidbody rb in Engine.objects.SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
                rb.Step(dt, boxes);
        }
    }
}
