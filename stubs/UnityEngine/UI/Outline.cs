// Stand-in for UnityEngine.UI.Outline (Unity UI effect): a Shadow drawn on four sides; holds the Shadow values.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
        protected Outline() { }
    }
}
