// Names are PlayerPrefs keys; keep the spelling.
public enum DebugKey
{
    None,
    DoubleClickToUnlock,
    DisableShadow,
    DisablePostProcessing,
    EndlessGadgets,
    EndlessPickupBomb,
    FinishTutorial,
}
