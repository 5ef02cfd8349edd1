using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The repulsor's fist: flies from where it was put to the animal, punches it (the callback pushes the animal away),
/// and is gone shortly after.
/// </summary>
public class GadgetPunchFist : MonoBehaviour
{
    public ParticleSystem m_pfx;

    [SerializeField] private float m_TimeToReachTarget = 0.15f;
    [SerializeField] private float m_TimeToStayAfterPunch = 0.5f;

    public void Punch(GameObject target, Action onPunched)
    {
        StartCoroutine(CR_Punch(target, onPunched));
    }

    IEnumerator CR_Punch(GameObject target, Action onPunched)
    {
        Vector3 start = transform.position;
        float t = 0f;

        while (t < m_TimeToReachTarget && target != null)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(start, target.transform.position, t / m_TimeToReachTarget);
            yield return null;
        }

        if (m_pfx != null)
        {
            m_pfx.Play();
        }

        if (target != null && onPunched != null)
        {
            onPunched();
        }

        yield return new WaitForSeconds(m_TimeToStayAfterPunch);

        Destroy(gameObject);
    }
}
