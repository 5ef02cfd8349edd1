/*
 * Shatter hides the mesh's renderer and brings in physics fragments in its place.
 * ShatterableFregmentFactory builds the fragments on the first shatter, and they are reused
 * afterwards. Each shatter puts the fragments back on the mesh, launches them, and starts a
 * coroutine that hides them after m_TimeFragmentsLastFor seconds. Reset stops that timer, hides
 * the fragments and shows the renderer again. OnDestroy destroys the fragments because they are
 * separate objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Breaks a mesh (an icicle, a snow panel) into fragments that fly apart and fade out of play;
/// the mesh is whole again when the level restarts.
/// </summary>
public class Shatterable : SceneObject
{
	[SerializeField]
	private MeshFilter m_MeshFilter;
	[SerializeField]
	private Renderer m_Renderer;

	// Snow panel fragments and icicle fragments sit on different physics layers.
	[SerializeField]
	private bool m_IsCollapsingPanel = false;

	[SerializeField]
	private int m_NumFragments = 8;
	[SerializeField]
	private float m_FragmentMass = 5f;
	[SerializeField]
	private float m_FragmentRandomSpeedMax = 4f;
	[SerializeField]
	private float m_FragmentRandomAngularVelocityMax = 360f;
	[SerializeField]
	private float m_TimeFragmentsLastFor = 3f;

	/// <summary>
	/// Null until the first Shatter. After that the same fragments are reused for every shatter
	/// that follows a Reset.
	/// </summary>
	private List<Rigidbody2D> m_Fragments;
	/// <summary>
	/// Each fragment's starting point in the mesh transform's local space, in the same order as
	/// m_Fragments. A later shatter can then place the fragments correctly even if the mesh has
	/// moved or turned since they were built.
	/// </summary>
	private List<Vector3> m_FragmentLocalPositions;
	private bool m_Shattered = false;

	protected override void Awake()
	{
		base.Awake();

		if (m_MeshFilter == null)
		{
			m_MeshFilter = GetComponent<MeshFilter>();
		}
		if (m_Renderer == null)
		{
			m_Renderer = GetComponent<Renderer>();
		}
		Util.WarnIfObjectNull(() => m_MeshFilter);
		Util.WarnIfObjectNull(() => m_Renderer);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The factory makes the fragments as root objects, not children of this one, so they must
		// be destroyed here or they would outlive it.
		if (m_Fragments != null)
		{
			foreach (Rigidbody2D fragment in m_Fragments)
			{
				if (fragment != null)
				{
					Destroy(fragment.gameObject);
				}
			}
		}
	}

	public void Shatter()
	{
		Shatter(Vector2.zero);
	}

	public void Shatter(Vector2 shatterVelocity)
	{
		// A second call before Reset does nothing, so fragments already in flight are not
		// relaunched.
		if (m_Shattered)
		{
			return;
		}
		m_Shattered = true;

		if (m_Fragments == null)
		{
			// Snow panel fragments and icicle fragments use different layers from the
			// LevelManager, chosen by m_IsCollapsingPanel.
			int layer = m_IsCollapsingPanel ? LevelManager.instance.m_LayerForCollapsingPanelShatterFragments : LevelManager.instance.m_LayerForStalactiteShatterFragments;
			m_Fragments = ShatterableFregmentFactory.Build(m_MeshFilter.sharedMesh, m_MeshFilter.transform, m_Renderer.sharedMaterials, m_NumFragments, m_FragmentMass, layer);

			m_FragmentLocalPositions = new List<Vector3>();
			foreach (Rigidbody2D fragment in m_Fragments)
			{
				m_FragmentLocalPositions.Add(m_MeshFilter.transform.InverseTransformPoint(fragment.transform.position));
			}
		}

		m_Renderer.enabled = false;

		Transform source = m_MeshFilter.transform;
		Vector3 sourceCentre = source.position;
		for (int i = 0; i < m_Fragments.Count; i++)
		{
			// Fragments are built once; put them back where they belong on the mesh as it is now.
			Rigidbody2D fragment = m_Fragments[i];
			fragment.transform.position = source.TransformPoint(m_FragmentLocalPositions[i]);
			fragment.transform.rotation = source.rotation;
			fragment.transform.localScale = source.lossyScale;
			fragment.gameObject.SetActive(true);

			// For example, a shatterVelocity of (0,-2), a fragment to the right of the centre
			// (direction (1,0)) and a random speed of 3 give a velocity of (3,-2). A fragment
			// exactly at the centre gets a zero direction and only shatterVelocity.
			Vector2 awayFromCentre = ((Vector2)(fragment.transform.position - sourceCentre)).normalized;
			fragment.velocity = shatterVelocity + awayFromCentre * Util.Random(0f, m_FragmentRandomSpeedMax);
			fragment.angularVelocity = Util.Random(-m_FragmentRandomAngularVelocityMax, m_FragmentRandomAngularVelocityMax);
		}

		// Stopping first means only one removal timer runs, and it always lasts the full time.
		StopCoroutine("CR_RemoveFragmentsAfterDelay");
		StartCoroutine("CR_RemoveFragmentsAfterDelay");
	}

	IEnumerator CR_RemoveFragmentsAfterDelay()
	{
		yield return new WaitForSeconds(m_TimeFragmentsLastFor);
		HideFragments();
	}

	private void HideFragments()
	{
		if (m_Fragments == null)
		{
			return;
		}

		foreach (Rigidbody2D fragment in m_Fragments)
		{
			if (fragment != null)
			{
				fragment.velocity = Vector2.zero;
				fragment.angularVelocity = 0f;
				fragment.gameObject.SetActive(false);
			}
		}
	}

	protected override void Reset()
	{
		base.Reset();

		StopCoroutine("CR_RemoveFragmentsAfterDelay");
		HideFragments();
		// The whole mesh shows again only after the fragments are hidden, so both are never
		// visible at once.
		m_Renderer.enabled = true;
		m_Shattered = false;
	}
}
