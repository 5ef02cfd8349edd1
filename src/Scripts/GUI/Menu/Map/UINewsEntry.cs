/*
 * List entry for one news item. It shows either its known or its unknown object and reports its id
 * to a callback when clicked.
 */
using UnityEngine;
using UnityEngine.UI;


public class UINewsEntry : UIGroup {
	[HideInInspector]public string id;
	public GameObject m_Know;
	public GameObject m_Unknow;
	public Image collectionIcon;

	public delegate void UINewsEntryOnClickDelegate(string id);

	private bool m_KnowIndex = false;
	private UINewsEntryOnClickDelegate onItemClick;

	public void Initialise(string arg_id, Sprite icon, UINewsEntryOnClickDelegate onItemClickCallback, bool know = false)
	{
		onItemClick = onItemClickCallback;
		id = arg_id;
		collectionIcon.GetComponent<Image>().sprite = icon;
		m_KnowIndex = know;
		SetKnow ();
	}

	void SetKnow()
	{
		if(m_Know == null || m_Unknow == null)
			return;
		m_Know.SetActive (m_KnowIndex);
		m_Unknow.SetActive (!m_KnowIndex);
	}

	public void ButtonItemClick()
	{
		// Clicks on an unknown entry are ignored, so the callback only receives ids of known
		// items.
		if (!m_KnowIndex)
			return;
		onItemClick(id);
	}
}
