// Stand-in for UnityEngine.Rigidbody2D (Unity engine 2D physics): holds its values; no simulation. position and
// rotation read and write the transform, MovePosition/MoveRotation set it at once, and forces change the
// velocity at once (force * fixedDeltaTime / mass, or impulse / mass). A body left still for half a second
// falls asleep, as Unity's do.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        // Unity's defaults for when a body may sleep: slower than these for timeToSleep seconds.
        const float k_TimeToSleep = 0.5f;
        const float k_LinearSleepTolerance = 0.01f;
        const float k_AngularSleepTolerance = 2f;

        RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        bool m_Simulated = true;
        float m_Mass = 1f;
        float m_GravityScale = 1f;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        RigidbodySleepMode2D m_SleepMode = RigidbodySleepMode2D.StartAwake;
        RigidbodyConstraints2D m_Constraints;
        RigidbodyInterpolation2D m_Interpolation;
        CollisionDetectionMode2D m_CollisionDetectionMode;
        Vector2 m_Velocity;
        float m_AngularVelocity;
        bool m_Asleep;
        float m_AwakeSince = Time.time;

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; WakeUp(); } }
        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; if (value) WakeUp(); } }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 0.0001f); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public RigidbodyInterpolation2D interpolation { get { return m_Interpolation; } set { m_Interpolation = value; } }
        public CollisionDetectionMode2D collisionDetectionMode { get { return m_CollisionDetectionMode; } set { m_CollisionDetectionMode = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public bool freezeRotation
        {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set
            {
                if (value) m_Constraints |= RigidbodyConstraints2D.FreezeRotation;
                else m_Constraints &= ~RigidbodyConstraints2D.FreezeRotation;
            }
        }
        public RigidbodySleepMode2D sleepMode
        {
            get { return m_SleepMode; }
            set { m_SleepMode = value; if (value == RigidbodySleepMode2D.NeverSleep) WakeUp(); }
        }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; WakeUp(); } }
        // Degrees per second, as in Unity.
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; WakeUp(); } }

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }
        // Degrees about the z axis.
        public float rotation
        {
            // Reads the angle back through eulerAngles, so a rotation set to 370 reads here as
            // about 10. Unity's body keeps the angle it is given, without wrapping, so it would
            // still read 370.
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }
        public void MovePosition(Vector2 position) { this.position = position; WakeUp(); }
        public void MoveRotation(float angle) { rotation = angle; WakeUp(); }

        bool TakesForces { get { return m_Simulated && m_BodyType == RigidbodyType2D.Dynamic; } }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!TakesForces) return;
            Vector2 change = (mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime) / m_Mass;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) change.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) change.y = 0f;
            velocity = m_Velocity + change;
        }
        public void AddRelativeForce(Vector2 relativeForce) { AddRelativeForce(relativeForce, ForceMode2D.Force); }
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode) { AddForce(transform.TransformDirection(relativeForce), mode); }
        public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForceAtPosition(force, position, ForceMode2D.Force); }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
        {
            AddForce(force, mode);
            Vector2 arm = position - this.position;
            AddTorque(arm.x * force.y - arm.y * force.x, mode);
        }
        // The stand-in knows no shapes, so the body turns as if its rotational inertia were its mass.
        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (!TakesForces || freezeRotation) return;
            float change = (mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime) / m_Mass;
            angularVelocity = m_AngularVelocity + change * Mathf.Rad2Deg;
        }

        public void Sleep() { m_Asleep = true; }
        public void WakeUp() { m_Asleep = false; m_AwakeSince = Time.time; }
        public bool IsSleeping() { return !IsAwake(); }
        public bool IsAwake()
        {
            if (m_Asleep || !m_Simulated || m_BodyType == RigidbodyType2D.Static) return false;
            if (m_SleepMode == RigidbodySleepMode2D.NeverSleep) return true;
            if (m_Velocity.magnitude > k_LinearSleepTolerance || Mathf.Abs(m_AngularVelocity) > k_AngularSleepTolerance) return true;
            return Time.time - m_AwakeSince < k_TimeToSleep;
        }

        // No contacts exist without a simulation.
        public bool IsTouching(Collider2D collider) { return false; }
        public bool IsTouchingLayers() { return false; }
        public bool IsTouchingLayers(int layerMask) { return false; }
    }
}
