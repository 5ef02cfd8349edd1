// Stand-in for UnityEngine.Physics2D (Unity engine 2D physics queries): there is no simulated world, so every
// cast hits nothing; gravity is held for the code that reads it.
namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) { return default(RaycastHit2D); }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return new RaycastHit2D[0]; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D[0]; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D[0]; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth) { return new RaycastHit2D[0]; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) { return new RaycastHit2D[0]; }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return default(RaycastHit2D); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return default(RaycastHit2D); }
    }
}
