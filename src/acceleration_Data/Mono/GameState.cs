/// <summary>
/// Phases of play a level can be in, including its start, death and end sequences.
/// </summary>
public enum GameState
{
    LevelWaitBeforeStartSequence,
    LevelStartSequence,
    ReadyToStart,
    Normal,
    DeathSequence,
    SuckToEndMarkerSequence,
    LevelEndSequence,
}
