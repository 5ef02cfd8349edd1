/*
 * Kills any LivingThing whose "Collision_Main" collider enters this trigger, and flashes the
 * zone's first material yellow for one second.
 */
using System.Collections;
using UnityEngine;

public class InstaDeathZone : MonoBehaviour 
{
	private Material m_HazardMaterial = null;
	private Color m_OriginialHazardColor;

    // Use this for initialization
    void Awake () 
	{
		m_HazardMaterial = GetComponent<Renderer>().materials[0];
		m_OriginialHazardColor = m_HazardMaterial.color;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		switch (other.name)
		{
			case "Collision_Main":
            {
            	LivingThing living = other.transform.parent.GetComponent<LivingThing>();
            	if(living != null)
            	{
            		m_HazardMaterial.color = Color.yellow;
	                // Stopping and restarting by name restarts the one-second timer on each kill,
	                // so the color returns one second after the latest hit.
	                StopCoroutine("CR_ReturnHazardBackToNormal");
	                StartCoroutine("CR_ReturnHazardBackToNormal");

	            	living.Kill(CauseOfDeath.DeathZone);
	            }
                break;
            }
		}
	}

    private IEnumerator CR_ReturnHazardBackToNormal()
    {
        yield return new WaitForSeconds(1f);
        m_HazardMaterial.color = m_OriginialHazardColor;
    }

}
