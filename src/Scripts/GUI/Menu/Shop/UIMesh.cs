/*
 * Turns the MeshRenderer of each listed object on or off. It skips null slots and does nothing for
 * a null or empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMesh: MonoBehaviour {
	public List<GameObject> mesh_List;

	public void SetMeshListActive(bool active)
	{
		if (mesh_List == null || mesh_List.Count == 0) {
			return;
		}
		for (int i = 0; i < mesh_List.Count; i++) 
		{
			if (mesh_List [i] != null) {
				mesh_List [i].GetComponent<MeshRenderer> ().enabled = active;
			}
		}
	}
}
