// UIStyler skips a sub type of 0 (None).
public enum StyleSubType
{
    None,
    ButtonBackgroundNormal,
    ButtonBackgroundHighLighted,
    ButtonBackgroundPressed,
    ButtonBackgroundDisabled,
    MiscBest,
    MiscLineAvailable,
    MiscLineLocked,
    PanelBackground,
    PanelSelect,
    PanelUnselect,
}
