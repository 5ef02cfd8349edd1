/// <summary>
/// Three mission kinds with implicit values: Story 0, Challenge 1, Tutorial 2.
/// </summary>
public enum MissionType
{
    Story,
    Challenge,
    Tutorial,
}
