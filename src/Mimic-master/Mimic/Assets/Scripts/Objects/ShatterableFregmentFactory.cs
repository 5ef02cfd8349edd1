using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cuts a mesh into wedge shaped fragments (triangles grouped by their angle around the mesh centre), each one a
/// physics object of its own, switched off until its shatterable breaks. BuildIndex numbers the fragments built
/// in the current level (the LevelManager sets it back to 0 when a level loads).
/// </summary>
public static class ShatterableFregmentFactory
{
	public static int BuildIndex = 0;

	public static List<Rigidbody2D> Build(Mesh sourceMesh, Transform source, Material[] materials, int numFragments, float fragmentMass, int layer)
	{
		List<Rigidbody2D> fragments = new List<Rigidbody2D>();

		Vector3[] vertices = sourceMesh.vertices;
		Vector2[] uvs = sourceMesh.uv;
		int[] triangles = sourceMesh.triangles;
		int numTriangles = triangles.Length / 3;
		if (numTriangles == 0)
		{
			Debug.LogWarning("Mesh " + sourceMesh.name + " on " + source.name + " has no triangles, can't build fragments");
			return fragments;
		}

		numFragments = Mathf.Clamp(numFragments, 1, numTriangles);

		// Sort the triangles by the angle of their centre around the mesh centre, so consecutive ones form a wedge.
		Vector3 meshCentre = Vector3.zero;
		for (int v = 0; v < vertices.Length; v++)
		{
			meshCentre += vertices[v];
		}
		meshCentre /= Mathf.Max(1, vertices.Length);

		int[] order = new int[numTriangles];
		float[] angles = new float[numTriangles];
		for (int t = 0; t < numTriangles; t++)
		{
			Vector3 triCentre = Util.FindCentreOfTriangle(vertices[triangles[t * 3]], vertices[triangles[t * 3 + 1]], vertices[triangles[t * 3 + 2]]);
			order[t] = t;
			angles[t] = Mathf.Atan2(triCentre.y - meshCentre.y, triCentre.x - meshCentre.x);
		}
		System.Array.Sort(angles, order);

		int trianglesPerFragment = Mathf.CeilToInt((float)numTriangles / numFragments);

		for (int first = 0; first < numTriangles; first += trianglesPerFragment)
		{
			int last = Mathf.Min(first + trianglesPerFragment, numTriangles);

			// Copy the fragment's triangles with their own vertices, centred on the fragment's centre.
			List<Vector3> fragVertices = new List<Vector3>();
			List<Vector2> fragUvs = new List<Vector2>();
			List<int> fragTriangles = new List<int>();
			Vector3 fragCentre = Vector3.zero;

			for (int i = first; i < last; i++)
			{
				int tri = order[i];
				for (int corner = 0; corner < 3; corner++)
				{
					int index = triangles[tri * 3 + corner];
					fragTriangles.Add(fragVertices.Count);
					fragVertices.Add(vertices[index]);
					fragUvs.Add(index < uvs.Length ? uvs[index] : Vector2.zero);
					fragCentre += vertices[index];
				}
			}
			fragCentre /= fragVertices.Count;

			for (int v = 0; v < fragVertices.Count; v++)
			{
				fragVertices[v] -= fragCentre;
			}

			Mesh fragMesh = new Mesh();
			fragMesh.name = sourceMesh.name + "_Fragment";
			fragMesh.vertices = fragVertices.ToArray();
			fragMesh.uv = fragUvs.ToArray();
			fragMesh.triangles = fragTriangles.ToArray();
			fragMesh.RecalculateNormals();
			fragMesh.RecalculateBounds();

			GameObject fragObj = new GameObject(source.name + "_Fragment_" + BuildIndex);
			BuildIndex++;
			fragObj.layer = layer;
			fragObj.transform.position = source.TransformPoint(fragCentre);
			fragObj.transform.rotation = source.rotation;
			fragObj.transform.localScale = source.lossyScale;

			fragObj.AddComponent<MeshFilter>().sharedMesh = fragMesh;
			fragObj.AddComponent<MeshRenderer>().sharedMaterials = materials;

			BoxCollider2D fragCollider = fragObj.AddComponent<BoxCollider2D>();
			fragCollider.size = new Vector2(fragMesh.bounds.size.x, fragMesh.bounds.size.y);

			Rigidbody2D fragBody = fragObj.AddComponent<Rigidbody2D>();
			fragBody.mass = fragmentMass;

			fragObj.SetActive(false);
			fragments.Add(fragBody);
		}

		return fragments;
	}
}
