using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Marks a UI element that the tutorial steps point at, under one or more keys ("main_play", "over_next",
/// "Radar"...). Elements placed in prefabs register themselves when they wake; elements added at run time
/// register once their keys are set (RegistObject). TutorialManager.GetTutorialObject(key) finds them; where several
/// carry a key (the end screen's two button groups, every banner), the one on screen.
/// </summary>
public class TutorialObject : MonoBehaviour
{
	public string[] m_TutorialIndexs = new string[0];

	private static readonly Dictionary<string, List<TutorialObject>> s_Objects = new Dictionary<string, List<TutorialObject>>();

	void Awake()
	{
		RegistObject();
	}

	void OnDestroy()
	{
		foreach (string key in m_TutorialIndexs)
		{
			List<TutorialObject> registered;
			if (s_Objects.TryGetValue(key, out registered))
			{
				registered.Remove(this);
			}
		}
	}

	/// <summary>
	/// Registers this element under each of its keys, as the last one registered under them.
	/// </summary>
	public void RegistObject()
	{
		foreach (string key in m_TutorialIndexs)
		{
			List<TutorialObject> registered;
			if (!s_Objects.TryGetValue(key, out registered))
			{
				registered = s_Objects[key] = new List<TutorialObject>();
			}
			registered.Remove(this);
			registered.Add(this);
		}
	}

	public Button GetButton()
	{
		return GetComponent<Button>();
	}

	public Image GetImage()
	{
		return GetComponent<Image>();
	}

	/// <summary>
	/// The element registered last under the key among those on screen, else the one registered last, or null if
	/// there is none (or they have been destroyed).
	/// </summary>
	internal static TutorialObject Find(string key)
	{
		List<TutorialObject> registered;
		if (!s_Objects.TryGetValue(key, out registered))
		{
			return null;
		}
		registered.RemoveAll(found => found == null);
		TutorialObject shown = registered.FindLast(found => found.gameObject.activeInHierarchy);
		return shown != null ? shown : registered.LastOrDefault();
	}
}
