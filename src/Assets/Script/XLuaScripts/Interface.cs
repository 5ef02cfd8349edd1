/*
 * Callers reach a game through its controller's getGame, then pause or resume it.
 */
using UnityEngine;

public interface IGameController
{
    IGame getGame();
}

public interface IGame
{
    void pauseGame();

    void resumeGame();
}
