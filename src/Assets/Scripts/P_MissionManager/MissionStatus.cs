/// <summary>
/// Mission states; the zone goal panel counts both Completed and Balanced as done.
/// </summary>
public enum MissionStatus
{
    Running,
    Completed,
    Failed,
    Balanced,
}
