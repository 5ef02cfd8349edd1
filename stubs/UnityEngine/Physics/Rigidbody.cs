// Stand-in for UnityEngine.Rigidbody (Unity engine 3D physics): holds its values; no simulation. position and
// rotation read and write the transform, MovePosition/MoveRotation set it at once, and forces change the
// velocity at once according to their ForceMode.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        float m_Mass = 1f;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        bool m_UseGravity = true;
        bool m_IsKinematic;
        RigidbodyConstraints m_Constraints;
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        bool m_Asleep;

        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public bool freezeRotation
        {
            get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value) m_Constraints |= RigidbodyConstraints.FreezeRotation;
                else m_Constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Asleep = false; } }
        // Radians per second, as in Unity.
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Asleep = false; } }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 position) { transform.position = position; m_Asleep = false; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; m_Asleep = false; }

        // What a push of the given mode does to a velocity.
        Vector3 Change(Vector3 push, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return push / m_Mass;
                case ForceMode.VelocityChange: return push;
                case ForceMode.Acceleration: return push * Time.fixedDeltaTime;
                default: return push * Time.fixedDeltaTime / m_Mass;
            }
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            Vector3 change = Change(force, mode);
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) change.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) change.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) change.z = 0f;
            velocity = m_Velocity + change;
        }
        // The stand-in knows no shapes, so the body turns as if its rotational inertia were its mass on each axis.
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (m_IsKinematic) return;
            Vector3 change = Change(torque, mode);
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) change.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) change.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) change.z = 0f;
            // The sum is kept as it is, with no cap, unlike Unity, which holds a body's angular
            // velocity within its maxAngularVelocity.
            angularVelocity = m_AngularVelocity + change;
        }

        public void Sleep() { m_Asleep = true; }
        public void WakeUp() { m_Asleep = false; }
        public bool IsSleeping() { return m_Asleep; }
    }
}
