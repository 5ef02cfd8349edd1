// Stand-in for UnityEngine.PhysicsMaterial2D (Unity engine 2D physics asset): holds friction and bounciness.
namespace UnityEngine
{
    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }

        public float friction { get; set; } = 0.4f;
        public float bounciness { get; set; }
    }
}
