// Stand-in for FMOD (FMOD core API, namespace FMOD), the sound engine: the result codes and the 3D types that the
// Studio API takes. No audio.
namespace FMOD
{
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
        ERR_EVENT_NOTFOUND,
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}
