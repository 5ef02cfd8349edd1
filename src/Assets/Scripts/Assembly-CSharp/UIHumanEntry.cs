using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// A character of the collection screen: portrait, name and description. A character the player has (know) is
// put to use by the entry's button: it becomes the climber of the levels (GameData.m_CurrentCharId) and gets the
// chosen mark; OnActionClick tells the screen, which unmarks the others. A character the player has not got yet
// shows as a dark silhouette and can't be chosen.
public class UIHumanEntry : UIBaseEntry
{
	// The character won in the spring event.
	const string k_SpringEventCharacterId = "1000153";

	[SerializeField] Image m_ImageIcon;
	[SerializeField] Localize m_TextName;
	[SerializeField] Localize m_TextDescribe;
	[SerializeField] GameObject m_ChosenIcon;

	public string id;

	public event Action<string> OnActionClick;

	bool m_know;

	public void Initialise(string id, string name, string describe, bool know, Sprite icon)
	{
		this.id = id;
		m_know = know;
		gameObject.name = "Human_" + id;

		m_TextName.SetTerm(name);
		m_TextDescribe.SetTerm(describe);
		m_ImageIcon.sprite = icon;
		m_ImageIcon.color = know ? Color.white : Color.black;

		SetIconActive(know && id == P_GameManager.instance.m_GameData.m_CurrentCharId);
	}

	public void ButtonAction()
	{
		if (!m_know)
		{
			return;
		}

		P_GameManager.instance.m_GameData.m_CurrentCharId = id;
		P_GameManager.instance.SaveAllDataRequest();

		if (id == k_SpringEventCharacterId)
		{
			P_AnalyticsManager.SpringEventEquipCharacter();
		}

		SetIconActive(true);

		if (OnActionClick != null)
		{
			OnActionClick(id);
		}
	}

	public void UnChoose()
	{
		SetIconActive(false);
	}

	// Shows or hides the chosen mark; the skin in use keeps it.
	public void SetIconActive(bool active)
	{
		m_ChosenIcon.SetActive(active || m_know && id == P_GameManager.instance.m_GameData.m_CurrentCharId);
	}
}
