// Stand-in for FMOD for Unity (FMODUnity), the sound engine's Unity integration: RuntimeManager makes event
// instances from event paths ("event:/FX/..."), plays one-shots and attaches instances to objects; RuntimeUtils
// turns Unity positions into FMOD's 3D attributes. No banks and no audio: every event path is accepted, and a
// one-shot leaves nothing behind.
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static EventInstance CreateInstance(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                UnityEngine.Debug.LogWarning("[FMOD] Event not found: empty path");
                return default(EventInstance);
            }
            return EventInstance.Create(path);
        }

        public static void PlayOneShot(string path, Vector3 position = new Vector3()) { }

        public static void PlayOneShotAttached(string path, GameObject gameObject) { }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform)
        {
            EventInstance.State s = instance.Get();
            if (s == null) return;
            s.AttachedTo = transform;
            if (transform) s.Attributes = RuntimeUtils.To3DAttributes(transform);
        }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody2D rigidBody2D)
        {
            AttachInstanceToGameObject(instance, transform);
        }

        public static void DetachInstanceFromGameObject(EventInstance instance)
        {
            EventInstance.State s = instance.Get();
            if (s != null) s.AttachedTo = null;
        }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 vec)
        {
            return new VECTOR { x = vec.x, y = vec.y, z = vec.z };
        }

        public static ATTRIBUTES_3D To3DAttributes(this Vector3 pos)
        {
            return new ATTRIBUTES_3D
            {
                position = pos.ToFMODVector(),
                forward = Vector3.forward.ToFMODVector(),
                up = Vector3.up.ToFMODVector(),
            };
        }

        public static ATTRIBUTES_3D To3DAttributes(this Transform transform)
        {
            return new ATTRIBUTES_3D
            {
                position = transform.position.ToFMODVector(),
                forward = transform.forward.ToFMODVector(),
                up = transform.up.ToFMODVector(),
            };
        }

        public static ATTRIBUTES_3D To3DAttributes(this GameObject go) { return go.transform.To3DAttributes(); }
    }

    // The listener that FMOD hears the scene from; without audio it only marks the place.
    public class StudioListener : MonoBehaviour
    {
    }
}
