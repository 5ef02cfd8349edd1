/*
 * Zone info panel on the map launcher. It shows the selected zone's localised name, and shows the
 * open button only when the zone is neither locked nor inaccessible. It follows the global
 * zone-select event and reads the map manager's current zone at start. The open button passes the
 * last valid zone id to the map manager.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIZoneInfo : UIGroup
{
	//---------

	[SerializeField] Button m_ButtonOpenZone;
	[SerializeField] Localize m_TextZoneName;

	[SerializeField] Button m_ButtonOpen;

	string m_zoneId;

	//----

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		GlobalEvents.OnZoneSelected += OnZoneSelected;

		OnZoneSelected(MapZoneManager.instance.m_currentSelectedZone);
	}

	//----------

	void OnDestroy()
	{
		GlobalEvents.OnZoneSelected -= OnZoneSelected;
	}

	//------

	void OnZoneSelected(string zoneId)
	{
		// An empty selection keeps the previous zone id and display.
		if (string.IsNullOrEmpty(zoneId))
		{
			return;
		}

		m_zoneId = zoneId;

		var zoneData = P_GameManager.instance.m_GameData.GetZoneData(m_zoneId);
		string zoneNameKey = zoneData.m_ZoneName;

		m_TextZoneName.SetTerm(zoneNameKey);

		if (zoneData.m_Status == ZoneStatus.Locked || zoneData.m_Status == ZoneStatus.Inaccessible)
		{
			m_ButtonOpen.gameObject.SetActive(false);
		}
		else
		{
			m_ButtonOpen.gameObject.SetActive(true);
		}
	}

	//------

	public void ButtonOpen()
	{
		MapZoneManager.instance.OpenZone(m_zoneId, null);
	}
}
