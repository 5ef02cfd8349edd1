/// <summary>
/// Lists the kinds of shake, one per game event; values count from 0 in this order, so inserting
/// one renumbers every later value.
/// </summary>
public enum ShakeType
{
    LaunchGrapple,
    ConnectGrappleSnow,
    WallCollision,
    WallCollisionHeavy,
    KickedByGoat,
    Avalanche,
    CollapsingPanelComeLoose,
    CollapsingPanelGrappleConnected,
    CollapsingPanelShatter,
    ExplosionDynamite,
    FallingRockComeLoose,
    GiantBoulderRolling,
    LargeObjectHitGround,
}
