using UnityEngine;

// The radar's arrow on the HUD: while the nearest pickup is off screen, Gadget_RadarPointer shows it on the edge of
// the screen on the way to the pickup (a position in the canvas's space, from its centre), turned to point there.
public class UIGadgetRadar : UIGroup
{
	public void ShowPanel(Vector2 localPos)
	{
		transform.localPosition = localPos;
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(localPos.y, localPos.x) * Mathf.Rad2Deg);

		if (!m_GroupActive)
		{
			SetActiveState(true);
		}
	}

	public void ClosePanel()
	{
		if (m_GroupActive)
		{
			SetActiveState(false);
		}
	}
}
