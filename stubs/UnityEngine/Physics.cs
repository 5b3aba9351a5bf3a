// Stand-in for the Unity engine: Rigidbody integration, colliders, and Physics.Raycast that reports the held touch.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5 }
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionZ = 8, FreezeRotationY = 32, FreezeRotationZ = 64
    }
    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f;
        public Vector3 velocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        Vector3 force, accel;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Acceleration) accel += f; else force += f;
        }
        // No rotation is simulated: a force at a point moves the body as a whole.
        public void AddForceAtPosition(Vector3 f, Vector3 p) { AddForce(f); }
        public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode mode) { AddForce(f, mode); }
        public void MovePosition(Vector3 p) { transform.position = p; }

        void Freeze()
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
        }
        // One fixed step (run by the frame loop after FixedUpdate). Gravity and ground contact are not
        // simulated: cars run on flat ground, so there is nothing to fall onto.
        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (force / mass + accel) * dt;
                velocity *= 1f / (1f + drag * dt);
                Freeze();
                transform.position += velocity * dt;
            }
            force = accel = Vector3.zero;
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public PhysicMaterial material;
    }
    public class BoxCollider : Collider { public Vector3 center; }
    public class MeshCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        // Every ray hits the object the start is holding a touch on (EngineHost.Press), also on the frame the
        // touch lifts; none without a touch.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Hit(out hit); }
        static bool Hit(out RaycastHit hit)
        {
            hit = default(RaycastHit);
            var g = Input.Touched;
            if (!g) return false;
            hit.collider = g.GetComponent<Collider>() ?? g.AddComponent<BoxCollider>();
            hit.point = g.transform.position;
            return true;
        }
    }
}
