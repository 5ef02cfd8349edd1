using System.Collections.Generic;
using UnityEngine;

//~~~~~~~~~~

// The challenge missions on the level info panel of the map. Folded it is a bar; unfolded (ButtonExpand) it lists
// every current challenge mission with its progress. Its height pushes up the level launcher's tips, so folding
// or unfolding it raises GlobalEvents.OnMenuSizeChanged.
public class UIMissionInfo : UIGroup
{
	//--------

	[SerializeField] Transform m_ListContent;

	[SerializeField] float m_BarHeight = 64f;
	[SerializeField] float m_ItemHeight = 56f;

	List<UIMissionListViewItem> m_items = new List<UIMissionListViewItem>();

	bool m_isExpand;

	public bool IsExpand
	{
		get { return m_isExpand; }
	}

	//--------

	protected override void Awake()
	{
		base.Awake();

		ListContent.gameObject.SetActive(m_isExpand);
	}

	//----------

	protected override void OnEnable()
	{
		base.OnEnable();

		GlobalEvents.OnMissionListUpdate += RefreshList;

		RefreshList();
	}

	//----------

	protected override void OnDisable()
	{
		GlobalEvents.OnMissionListUpdate -= RefreshList;

		base.OnDisable();
	}

	//--------

	public float GetHeight()
	{
		if (m_isExpand)
		{
			return m_BarHeight + m_items.Count * m_ItemHeight;
		}

		return m_BarHeight;
	}

	//---------

	//BUTTONS

	//---------

	public void ButtonExpand()
	{
		m_isExpand = !m_isExpand;

		ListContent.gameObject.SetActive(m_isExpand);

		GlobalEvents.OnMenuSizeChanged();
	}

	//----------

	void RefreshList()
	{
		foreach (UIMissionListViewItem item in m_items)
		{
			Destroy(item.gameObject);
		}
		m_items.Clear();

		List<UserMissionItem> missions = P_MissionManager.GetCurrentChallengeMissions();
		if (missions == null)
		{
			return;
		}

		for (int i = 0; i < missions.Count; i++)
		{
			UIMissionListViewItem item = UIRoot.CurrentSceneMenu.CreateInstance<UIMissionListViewItem>(ListContent);
			item.Init(missions[i], false);
			item.SetActiveState(true);
			item.transform.localPosition = new Vector3(0f, -i * m_ItemHeight, 0f);
			m_items.Add(item);
		}
	}

	//----------

	Transform ListContent
	{
		get
		{
			if (m_ListContent == null)
			{
				GameObject content = new GameObject("MissionList");
				content.transform.SetParent(transform, false);
				content.transform.localPosition = new Vector3(0f, -m_BarHeight, 0f);
				m_ListContent = content.transform;
			}
			return m_ListContent;
		}
	}
}
