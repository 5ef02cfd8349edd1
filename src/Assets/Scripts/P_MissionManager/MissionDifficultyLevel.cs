// Saved as an int; P_MissionManager picks (Random.Range(0, 3) + 1) and steps up with ++.
public enum MissionDifficultyLevel
{
    Normal = 0,
    Easy = 1,
    Medium = 2,
    Hard = 3,
    SuperHard = 4,
}
