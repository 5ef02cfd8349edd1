// Saved as ints (GameDataSaveable, configs); do not reorder.
public enum LevelElementType
{
    CollapsingSnow,
    Waterfall,
    Rock,
    Goat,
    Mountaincat,
    Stalactite,
    LavaPatch,
    Dynamite,
}
