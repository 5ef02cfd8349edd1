using UnityEngine;

/// <summary>
/// One sub-scene placed on the endless mountain: its order, scene name, the anchor it was placed at, the stage it
/// was picked from and whether its spawners have been told to spawn yet. A class: the manager flips spwaned on
/// the list entries.
/// </summary>
public class EndlessSceneNode
{
	public int index;
	public string sceneName;
	public Vector3 anchor;
	public EndlessStage stage;
	public bool spwaned;
}
