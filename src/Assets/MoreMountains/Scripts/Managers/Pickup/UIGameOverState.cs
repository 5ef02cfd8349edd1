public enum UIGameOverState
{
    Fail,
    Complete,
    // DebugHud opens the win flow with Finish; UIGameOver runs it on Complete, so Finish aliases Complete.
    Finish = Complete,
}
