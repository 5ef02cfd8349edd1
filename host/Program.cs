using System;
using UnityEngine;

// The start: what the Unity player does at launch. Loads the start scene, steps the player loop a frame at a
// time until the game data is initialised, then runs the given number of frames.
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        if (!StartScene.BootGame(frames))
        {
            Console.Error.WriteLine("The game did not initialise in " + frames + " frames.");
            return 1;
        }
        GameData data = P_GameManager.instance.m_GameData;
        string save = Application.persistentDataPath + "/SaveData.dat";
        Console.WriteLine("Game data initialised at frame " + Time.frameCount + ": " + data.m_Zones.Count + " zones, "
            + data.m_NumCredits + " coins, " + (P_GameManager.instance.m_FreshStart ? "fresh data (no save yet at " + save + ")" : "loaded from " + save));
        while (Time.frameCount < frames) PlayerLoop.Step();
        return 0;
    }
}
