using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// The level's own render settings object: holds the post processing profile the camera manager puts on the UI camera.
/// (Hides UnityEngine.RenderSettings for the game's code; write UnityEngine.RenderSettings for the engine's one.)
/// </summary>
public class RenderSettings : MonoBehaviour
{
	public PostProcessingProfile m_PostProcessingProfileRef;
}
