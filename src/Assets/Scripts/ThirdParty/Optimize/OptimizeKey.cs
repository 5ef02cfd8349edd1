// Names are PlayerPrefs keys; keep the spelling.
public enum OptimizeKey
{
    OptimizeCheck,
    DisablePostProcessing,
    DisableShadow,
    LowFPS,
    LowResolution,
    Downscale,
    EndlessCatchSize,
}
