/*
 * Toggles the player's grapple hook display: Init passes the hook renderer to the gadget's grapple
 * follower, and SetActive shows this object while hiding the default grapple.
 */
using UnityEngine;


public class GrappleOnPlayer : MonoBehaviour {
	
	[SerializeField]
	GameObject m_defaultGraple;
	
	[SerializeField]
	private Renderer m_hookMesh;
	
	GadgetInPlayer m_gadgetInPlayer;
	
	public void Init(GadgetInPlayer gp)
	{
		m_gadgetInPlayer = gp;
		
		if(m_gadgetInPlayer != null)
		{
			m_gadgetInPlayer.m_grappleFollower.SetHookMesh(m_hookMesh);
		}
		
		SetActive(true);
	}
	
	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
		
		if (m_defaultGraple!=null)
		{
			m_defaultGraple.SetActive(!value);
		}
	}
}
