/// <summary>
/// What a Spawner spawns, read through its GetSpawnerType.
/// </summary>
public enum SpawnerType
{
    Goat,
    Cat,
    Dynamite,
    Waterfall,
    Pickup,
}
