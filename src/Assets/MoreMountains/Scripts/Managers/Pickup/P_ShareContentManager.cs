using UnityEngine;

/// <summary>
/// Holds the names of the share images (files in the persistent data path) used when sharing a new endless high
/// score: [0] the Chinese one, [1] the one for every other language. A start scene object.
/// </summary>
public class P_ShareContentManager : MonoBehaviour
{
	private static P_ShareContentManager _instance;

	public static P_ShareContentManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public string[] highScoreTexturesNames = new string[] { "ShareHighScore_CN.png", "ShareHighScore_EN.png" };

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
