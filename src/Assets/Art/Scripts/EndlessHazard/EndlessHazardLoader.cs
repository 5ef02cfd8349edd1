/*
 * Hides the active grandchildren of this object in Awake, then turns them back on over several
 * frames so a large hazard layout does not activate all at once. Awake groups them into one list
 * per direct child. Start launches a coroutine that walks those lists in child order, finishing
 * each list before the next, and each list wakes a batch of objects per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessHazardLoader : MonoBehaviour {

	private List<List<GameObject>> m_childList;

	private int m_batchCount;

	private void Awake()
	{
		// Batch threshold: the counter must exceed it, so 11 objects are activated per frame
		// before a yield.
		m_batchCount = 10;
		m_childList = new List<List<GameObject>>();
		for (int i = 0; i < transform.childCount; i++) 
		{
			Transform child = transform.GetChild(i);
			if(child.childCount > 0)
			{
				List<GameObject> childList = new List<GameObject>();
				for (int j = 0; j < child.childCount; j++) 
				{
					Transform childTarget = child.GetChild(j);
					// Only objects that are already active are collected, so ones left inactive in
					// the scene stay off; a child whose grandchildren are all inactive still adds
					// an empty list.
					if(childTarget.gameObject.activeSelf)
					{
						childList.Add(childTarget.gameObject);
						childTarget.gameObject.SetActive(false);
					}
				}
				m_childList.Add(childList);
			}
		}
	}

	private void Start () 
	{
		StartCoroutine("OnHazardLoading");
	}

	private void SetChildActive(Transform root, int index, bool active = true)
	{
		Transform child = root.GetChild(index);
		if(child != null) child.gameObject.SetActive(active);
	}

	private IEnumerator OnHazardLoading()
	{
		for (int i = 0; i < m_childList.Count; i++) 
		{
			// Yielding the nested enumerator makes this list finish, including its trailing frame,
			// before the next list starts.
			yield return WakeupChildrenByList(m_childList[i]);
		}
	}

	private void HideAllChildNodes(Transform node)
	{
		for (int i = 0; i < node.childCount; i++) {
			SetChildActive(node, i, false);
		}
	}

	private IEnumerator WakeUpChildrenNode(Transform root)
	{
		int i = 0;
		int tmp = 0;
		while(i < root.childCount)
		{
			SetChildActive(root, i, true);
			tmp += 1;
			i += 1;
			// Same batching as the list version, logging the node name and progress at each pause.
			if(tmp > m_batchCount)
			{
				tmp = 0;
				Debug.LogFormat("<color=cyan>==> Waken break[{0}] {1}/{2}</color>", root.name, i, root.childCount);
				yield return null;
			}
		}
	}

	private IEnumerator WakeupChildrenByList(List<GameObject> list)
	{
		int bcount = 0;
		for (int i = 0; i < list.Count; i++) 
		{
			list[i].SetActive(true);
			bcount += 1;
			// With 25 objects: 11 activate, yield, 11 more, yield, then the last 3, followed by
			// the final yield.
			if(bcount > m_batchCount)
			{
				bcount = 0;
				yield return null;
			}
		}
		yield return null;
	}
}
