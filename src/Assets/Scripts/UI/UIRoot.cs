using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The canvas that holds all of the game's UI, kept across scenes. Under it: "UICommon" (the dialog panel, the
// tutorial panel, the gadget radar and the loading screen, shared by every scene) and the menu of the current
// scene (CurrentSceneMenu), rebuilt each time a scene is loaded. It loads scenes behind the loading screen,
// opens sub menus and runs small delayed calls for code that has no MonoBehaviour at hand.
[RequireComponent(typeof(Canvas))]
public class UIRoot : MonoBehaviour
{
	const string k_StartSceneName = "StartScene";

	static UIRoot s_Instance;
	static Camera s_CurrentCamera;

	// Where the start scene goes once it is loaded (read and cleared by LevelMenu).
	public static string m_JumpToLevelId;
	public static string m_JumpToZoneId;
	public static Type m_JumpToSubMenuType;
	public static object m_JumpToMenuParam;

	[SerializeField]
	private UIGroup m_LoadingScreen;

	private UISceneMenu m_SceneMenu;

	public static UIRoot Instance
	{
		get { return s_Instance; }
	}

	public static UISceneMenu CurrentSceneMenu
	{
		get { return s_Instance == null ? null : s_Instance.m_SceneMenu; }
	}

	// The camera that shows the current scene.
	public static Camera CurrentCamera
	{
		get
		{
			if (s_CurrentCamera == null)
			{
				s_CurrentCamera = Camera.main;
			}
			return s_CurrentCamera;
		}
	}

	public static bool IsInStartScene
	{
		get { return SceneManager.GetActiveScene().name == k_StartSceneName; }
	}

	public static bool IsInLoading { get; private set; }

	#region set up

	// Creates the UI root from its prefab (Resources "UI/UIRoot"), or as a plain canvas with the nodes the game
	// looks up when the prefab is not shipped, and keeps it across scenes.
	public static void Setup()
	{
		UIRoot prefab = Resources.Load<UIRoot>(UISceneMenu.PrefabFolder + "UIRoot");
		UIRoot root;
		if (prefab != null)
		{
			root = Instantiate(prefab);
			root.name = "UIRoot";
		}
		else
		{
			root = CreatePlainRoot();
		}
		DontDestroyOnLoad(root.gameObject);
	}

	static UIRoot CreatePlainRoot()
	{
		GameObject go = new GameObject("UIRoot");

		Transform common = AddNode(go.transform, "UICommon");
		AddNode(common, "UIDialogPanel");
		Transform tutorialPanel = AddNode(common, "UITutorialPanel");
		AddNode(tutorialPanel, "ClickMask").gameObject.AddComponent<Image>();
		AddNode(common, "UIGadgetRadar");
		UIGroup loadingScreen = AddNode(common, "UILoadingScreen").gameObject.AddComponent<UIGroup>();
		loadingScreen.SetActiveState(false);

		UIRoot root = go.AddComponent<UIRoot>();
		root.m_LoadingScreen = loadingScreen;
		return root;
	}

	static Transform AddNode(Transform parent, string name)
	{
		GameObject node = new GameObject(name);
		node.transform.SetParent(parent, false);
		return node.transform;
	}

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		SceneManager.sceneLoaded += HandleEventSceneLoaded;
		CreateSceneMenu();
		StartCoroutine(CR_HideAdViews());
	}

	// The fake advert and the ad warning in UICommon ship awake, so that they hear P_AdManager (they listen from
	// their Awake and Start); once they have started they are hidden until it asks for them.
	IEnumerator CR_HideAdViews()
	{
		yield return null;
		foreach (UIGroup view in new UIGroup[] { GetComponentInChildren<FakeAdvert>(), GetComponentInChildren<UIWarningMessage>() })
		{
			if (view != null)
			{
				view.SetActiveState(false);
			}
		}
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
			IsInLoading = false;
			SceneManager.sceneLoaded -= HandleEventSceneLoaded;
		}
	}

	// Each scene has its own menu: Resources "UI/StartSceneMenu" for the start scene, "UI/LevelSceneMenu" for a
	// level; when not shipped, a plain one (a level's holds the "HUD" node with the pause settings).
	void CreateSceneMenu()
	{
		bool startScene = IsInStartScene;
		string menuName = startScene ? "StartSceneMenu" : "LevelSceneMenu";
		UISceneMenu prefab = Resources.Load<UISceneMenu>(UISceneMenu.PrefabFolder + menuName);
		if (prefab != null)
		{
			m_SceneMenu = Instantiate(prefab, transform, false);
			m_SceneMenu.name = menuName;
		}
		else
		{
			Transform node = AddNode(transform, menuName);
			m_SceneMenu = node.gameObject.AddComponent<UISceneMenu>();
			if (!startScene)
			{
				// the HUD, with the pause settings over the climb
				m_SceneMenu.CreateInstance<UIPauseSetting>(AddNode(node, "HUD").gameObject.AddComponent<Hud>().transform);
			}
		}
		m_SceneMenu.transform.SetAsFirstSibling();
		if (!startScene)
		{
			// A level's menu holds its end screen, hidden, from the start: it counts the pickups of the round.
			UIGameOver gameOver = m_SceneMenu.CreateInstance<UIGameOver>();
			m_SceneMenu.AddSubMenuCache(gameOver);
			gameOver.SetActiveState(false);
		}
	}

	void HandleEventSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (mode != LoadSceneMode.Single)
		{
			return;
		}
		s_CurrentCamera = null;
		if (m_SceneMenu != null)
		{
			m_SceneMenu.gameObject.SetActive(false);
			Destroy(m_SceneMenu.gameObject);
		}
		CreateSceneMenu();
	}

	#endregion

	#region scene loading

	// Loads a scene in place of the current one behind the loading screen; IsInLoading holds while it loads.
	// GlobalEvents.OnSceneLoaded is raised once the new scene's objects have started.
	public static void LoadNewScene(string sceneName, bool showLoadingScreen)
	{
		s_Instance.StartCoroutine(s_Instance.CR_LoadNewScene(sceneName, showLoadingScreen));
	}

	IEnumerator CR_LoadNewScene(string sceneName, bool showLoadingScreen)
	{
		IsInLoading = true;
		if (showLoadingScreen)
		{
			m_LoadingScreen.SetActiveState(true);
		}

		if (IsInStartScene)
		{
			if (sceneName != k_StartSceneName)
			{
				GlobalEvents.OnLeavingMainMenu();
			}
		}
		else if (sceneName == k_StartSceneName)
		{
			GlobalEvents.OnAboutToReturnToMenu();
		}

		AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName);
		while (!loading.isDone)
		{
			yield return null;
		}

		// one frame for the new scene's objects to run their Start
		yield return null;

		if (GlobalEvents.OnSceneLoaded != null)
		{
			GlobalEvents.OnSceneLoaded();
		}

		if (IsInLoading)
		{
			LoadingScreenOut(showLoadingScreen);
		}
	}

	// Takes the loading screen away, with a fade or at once.
	public static void LoadingScreenOut(bool fade)
	{
		IsInLoading = false;
		if (fade)
		{
			s_Instance.m_LoadingScreen.SetActiveStateWithDefaultFade(false);
		}
		else
		{
			s_Instance.m_LoadingScreen.SetActiveState(false);
		}
	}

	public static void SetStartSceneJumpTo(string levelId, string zoneId)
	{
		m_JumpToLevelId = levelId;
		m_JumpToZoneId = zoneId;
	}

	#endregion

	#region menus

	public static T ShowSubMenu<T>(object param = null, bool hideCurrent = true) where T : UIGroupSubMenu
	{
		return CurrentSceneMenu.ShowSubMenu<T>(param, hideCurrent);
	}

	// The daily login screen is built by the start scene; it becomes the one ShowSubMenu<UIDailyLoginScreen> opens.
	public static void SetupDailyLoginScreen(UIDailyLoginScreen screen)
	{
		CurrentSceneMenu.AddSubMenuCache(screen);
	}

	// The debug menu sits beside the scene menu (it hides the scene menu while it is open).
	public static void ShowDebugMenu()
	{
		DebugMenu debugMenu = FindInChild<DebugMenu>();
		if (debugMenu == null)
		{
			debugMenu = CurrentSceneMenu.CreateInstance<DebugMenu>(s_Instance.transform);
		}
		debugMenu.SetActiveState(true);
	}

	#endregion

	#region lookup

	// The first node of that name under the UI root, shown or not.
	public static Transform FindNode(string name)
	{
		foreach (Transform node in s_Instance.GetComponentsInChildren<Transform>(true))
		{
			if (node.name == name)
			{
				return node;
			}
		}
		return null;
	}

	// The first T under parent (a Transform, GameObject, component or node name), or under the whole UI root when
	// parent is null; hidden ones count.
	public static T FindInChild<T>(object parent = null) where T : Component
	{
		Transform root = s_Instance.transform;
		if (parent is Component)
		{
			root = ((Component)parent).transform;
		}
		else if (parent is GameObject)
		{
			root = ((GameObject)parent).transform;
		}
		else if (parent is string)
		{
			root = FindNode((string)parent);
			if (root == null)
			{
				return null;
			}
		}
		return root.GetComponentInChildren<T>(true);
	}

	#endregion

	#region delayed calls

	// Calls action after wait (anything a coroutine can yield: WaitForSeconds, WaitForSecondsRealtime, ...; the next
	// frame when wait is null).
	public static void CallAtNextFrame(Action action, object wait = null)
	{
		s_Instance.StartCoroutine(CR_CallAtNextFrame(action, wait));
	}

	static IEnumerator CR_CallAtNextFrame(Action action, object wait)
	{
		yield return wait;
		action();
	}

	#endregion
}
