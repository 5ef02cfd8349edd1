/*
 * Inspector-filled data component holding one skin's meshes, line colour and extra material.
 */
using UnityEngine;

public class CharacterSkin : MonoBehaviour
{
	public Mesh CharacterMesh;
	public Mesh HookMesh;
	public Mesh GrappleMesh;
	public Mesh GrappleHookTravelling;
	public Mesh GrappleHookConnected;
	public Color LineColor;
	public Material ExtraMat;
}
