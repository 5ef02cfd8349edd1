using System.Collections;
using UnityEngine;

/// <summary>
/// Jitters this object around where it sits (e.g. a stick of dynamite while its fuse burns) for m_Duration seconds,
/// or until stopped, then puts it back.
/// </summary>
public class ObjectShaker : MonoBehaviour
{
	public float m_Duration = 2f;

	[SerializeField]
	private float m_MagnitudeAtStart = 0.02f;
	[SerializeField]
	private float m_MagnitudeAtEnd = 0.12f;

	private Vector3 m_RestLocalPosition;
	private bool m_Shaking = false;

	public void StartShake()
	{
		if (m_Shaking)
		{
			StopShake();
		}

		m_RestLocalPosition = transform.localPosition;
		m_Shaking = true;
		StartCoroutine("CR_Shake");
	}

	public void StopShake()
	{
		if (!m_Shaking)
		{
			return;
		}

		StopCoroutine("CR_Shake");
		m_Shaking = false;
		transform.localPosition = m_RestLocalPosition;
	}

	IEnumerator CR_Shake()
	{
		float timeShaking = 0f;
		while (timeShaking < m_Duration)
		{
			// The shake grows stronger as the time runs out.
			float magnitude = Mathf.Lerp(m_MagnitudeAtStart, m_MagnitudeAtEnd, timeShaking / m_Duration);
			transform.localPosition = m_RestLocalPosition + (Vector3)(Random.insideUnitCircle * magnitude);

			yield return null;
			timeShaking += Time.deltaTime;
		}

		m_Shaking = false;
		transform.localPosition = m_RestLocalPosition;
	}
}
