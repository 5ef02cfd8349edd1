using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the renderers of a level object off while it is far above or below the camera, and back on as it comes near.
/// A scene object that starts moving (falls, collapses) sets m_dontHide so it stays drawn wherever it goes.
/// </summary>
public class CameraClipObject : MonoBehaviour
{
	public bool m_dontHide = false;

	[SerializeField] private float m_VerticalDistFromCameraToHide = 80f;

	// The renderers that were on when the object was hidden, to switch back on when it is shown again.
	private List<Renderer> m_HiddenRenderers = new List<Renderer>();
	private bool m_Hidden = false;

	void LateUpdate()
	{
		bool hide = false;
		if (!m_dontHide)
		{
			Camera cam = Camera.main;
			if (cam != null)
			{
				hide = Mathf.Abs(transform.position.y - cam.transform.position.y) > m_VerticalDistFromCameraToHide;
			}
		}

		if (hide != m_Hidden)
		{
			m_Hidden = hide;
			if (hide)
			{
				m_HiddenRenderers.Clear();
				foreach (Renderer r in GetComponentsInChildren<Renderer>())
				{
					if (r.enabled)
					{
						r.enabled = false;
						m_HiddenRenderers.Add(r);
					}
				}
			}
			else
			{
				foreach (Renderer r in m_HiddenRenderers)
				{
					if (r != null)
					{
						r.enabled = true;
					}
				}
				m_HiddenRenderers.Clear();
			}
		}
	}
}
