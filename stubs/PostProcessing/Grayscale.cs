// Stand-in for Unity's Standard Assets image effect Grayscale (UnityStandardAssets.ImageEffects), a camera effect
// that the game turns on and off. No rendering: only its enabled state is kept.
namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : UnityEngine.MonoBehaviour
    {
    }
}
