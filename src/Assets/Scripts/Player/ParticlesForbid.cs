using UnityEngine;

/// <summary>
/// The "can't grapple there" mark shown where the player tapped an ungrappleable surface.
/// </summary>
public class ParticlesForbid : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.Stop();
            particle.Clear();
            particle.Play();
        }
    }
}
