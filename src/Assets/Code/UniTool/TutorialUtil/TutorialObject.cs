using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Marks a UI element that the tutorial steps point at, under one or more keys ("main_play", "over_next",
/// "Radar"...). Elements placed in prefabs register themselves when they wake; elements added at run time
/// register once their keys are set (RegistObject). TutorialManager.GetTutorialObject(key) finds them.
/// </summary>
public class TutorialObject : MonoBehaviour
{
	public string[] m_TutorialIndexs = new string[0];

	private static readonly Dictionary<string, TutorialObject> s_Objects = new Dictionary<string, TutorialObject>();

	void Awake()
	{
		RegistObject();
	}

	void OnDestroy()
	{
		foreach (string key in m_TutorialIndexs)
		{
			TutorialObject registered;
			if (s_Objects.TryGetValue(key, out registered) && registered == this)
			{
				s_Objects.Remove(key);
			}
		}
	}

	/// <summary>
	/// Registers this element under each of its keys; the last one registered under a key is the one found.
	/// </summary>
	public void RegistObject()
	{
		foreach (string key in m_TutorialIndexs)
		{
			s_Objects[key] = this;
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
	/// The element registered under the key, or null if there is none (or it has been destroyed).
	/// </summary>
	internal static TutorialObject Find(string key)
	{
		TutorialObject found;
		if (s_Objects.TryGetValue(key, out found) && found != null)
		{
			return found;
		}
		return null;
	}
}
