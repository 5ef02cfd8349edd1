// Names form FMOD event paths (event:/FX/Character/.../<name>); keep the spelling.
public enum CharFXEvent
{
    HitWall,
    HitWallGrunt,
    RetractingGrapple,
    ShootingOutGrapple,
    Swinging,
    Dazed,
    LeptOnByCat,
    PlayerFallingOut,
    PlayerKicked,
    PlayerOnLava,
    StrugglingWithCat,
    LevelFinished,
}
