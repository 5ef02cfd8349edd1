/*
 * Shows one-off tutorial dialogs and keeps track of which ones have already been seen. The first
 * instance to wake becomes the shared Instance and subscribes to game and global events. Loaded
 * game data fills the dialog list from config. Showing a sub menu finds the panel and reads the
 * saved ids into the shown flags. Gameplay events then show each tutorial through
 * UpdateDialogPanel, guarded by those flags: start of climbing in given scenes, surviving lava, a
 * grapple leaving a collapsing panel, or nearing a point checked in Update. SaveDialogData records
 * an id as seen and raises the finished event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 角色的对话控制
/// </summary>
internal class P_DialogManager : MonoBehaviour
{
    //冰块教程对话
    [SerializeField]
    private int m_FirstCollapsingSnowID;
    //地石冰柱教程对话
    [SerializeField]
    private int m_FirstRockID;
    //扔起教程对话
    [SerializeField]
    private int m_FirstCatID;
    //火焰教程对话
    [SerializeField]
    private int m_FirstLavaID;


    public delegate void DialogAction();
    /// <summary>
    /// Raised by UpdateDialogPanel only after a dialog with the requested id was found and handed
    /// to the panel.
    /// </summary>
    public static event DialogAction OnTriggerDialog;


    public delegate void DialogFinish();
    /// <summary>
    /// Raised by SaveDialogData after the id has been recorded, whether or not it was already
    /// saved.
    /// </summary>
    public static event DialogFinish OnDialogFinished;

    public delegate void ShowDialogFirst();
    public static event ShowDialogFirst OnShowDialogFirst;

    /// <summary>
    /// Static and never reset here, so once any instance has woken, later instances neither replace
    /// Instance nor subscribe to events.
    /// </summary>
    static bool didInitOnce = false;

    private static P_DialogManager _instance = null;
    public static P_DialogManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Stays null until game data initialises; GetDialogData searches it in order by ID.
    /// </summary>
    private List<DialogConfigItem> m_dialogList;

    private UIDialogPanel m_uiDialogPanel;
    private bool m_isFirst;
    public bool IsFirstDialog
    {
        get
        {
            return m_isFirst;
        }
        set
        {
            m_isFirst = value;
        }
    }

    private bool HasDialogData
    {
        get
        {
            return (P_GameManager.instance.m_GameData != null && P_GameManager.instance.m_GameData.m_DialogData != null);
        }
    }


    private bool m_RunningCollapsingPanelTutorial;
    /// <summary>
    /// The shown flags are read from saved dialog data in OnUILoaded and set in memory when a
    /// dialog appears; the saved list itself only changes in SaveDialogData.
    /// </summary>
    private bool m_AlreadyShownCollapsingPanelTutorial;
    private bool m_hasShowCat;
    private bool m_hasShowLava;

    private bool m_hasShowRock;

    /// <summary>
    /// Arms the distance check in Update: true means the rock dialog is pending, not that it has
    /// been shown.
    /// </summary>
    private bool m_AlreadyShownRockDialog;

    private Transform m_player;

    /// <summary>
    /// The player must come within 15 units of this point to trigger the rock dialog.
    /// </summary>
    private Vector3 m_origin;

    void Awake()
    {
        if (didInitOnce)
        {
            return;
        }

        didInitOnce = true;

        _instance = this;

        IsFirstDialog = false;

        AddListener ();
    }

    void OnDestroy()
    {
		RemoveListener ();
    }

    void AddListener()
    {
        P_GameManager.OnGameDataInitialised += OnUserDataLoaded;
		GlobalEvents.OnSubMenuShown += OnUILoaded;
		GlobalEvents.OnActionEvent += OnPlayerAction;
		GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
		GlobalEvents.OnGrappleConnectedToSomething += OnGrappleConnectedToSomething;
		GlobalEvents.OnGrappleDisconnectedFromPanelCollapsing += OnGrappleDisconnectedFromPanelCollapsing;
    }

    void RemoveListener()
    {
        P_GameManager.OnGameDataInitialised -= OnUserDataLoaded;
		GlobalEvents.OnSubMenuShown -= OnUILoaded;
		GlobalEvents.OnActionEvent -= OnPlayerAction;
		GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
		GlobalEvents.OnGrappleConnectedToSomething -= OnGrappleConnectedToSomething;
		GlobalEvents.OnGrappleDisconnectedFromPanelCollapsing -= OnGrappleDisconnectedFromPanelCollapsing;
    }

    void OnUserDataLoaded()
    {
        if (Instance == null)
            return;

        // Seeds saved data with the config default so that the Contains and Add calls elsewhere
        // have a list to work on.
        if (!HasDialogData)
        {
            P_GameManager.instance.m_GameData.m_DialogData= DialogConfig.GetDefaultValue();
        }

        // Rebuilt on every load; if config is missing the list stays empty, so every lookup
        // returns null and no dialog shows.
        m_dialogList = new List<DialogConfigItem>();

        if (Global.Config.dialogConfig == null)
        {
            Debug.Log("<color=red> --- NO DIALOG CONFIG DATA ---</color>");
            return;
        }

        foreach (DialogConfigItem data in Global.Config.dialogConfig.dialogs)
        {
            m_dialogList.Add(data);
        }
    }

	/// <summary>
	/// Runs on every sub menu shown: it refreshes the panel reference and the shown flags from
	/// saved data, then hides any open dialog.
	/// </summary>
	void OnUILoaded(UIGroupSubMenu ui)
    {
		m_uiDialogPanel = GetDialogPanel ();
		m_AlreadyShownCollapsingPanelTutorial = (P_GameManager.instance.m_GameData.m_DialogData.Contains(m_FirstCollapsingSnowID));
        m_hasShowCat = (P_GameManager.instance.m_GameData.m_DialogData.Contains(m_FirstCatID));
        m_hasShowLava = P_GameManager.instance.m_GameData.m_DialogData.Contains(m_FirstLavaID);
        m_hasShowRock = P_GameManager.instance.m_GameData.m_DialogData.Contains(m_FirstRockID);

        CloseDialog ();
    }

    /// <summary>
    /// 取得对话界面
    /// </summary>
    /// <returns></returns>
    private UIDialogPanel GetDialogPanel()
    {
		Transform trans = UIRoot.Instance.transform.Find("UICommon/UIDialogPanel");
		if(trans == null) Debug.LogError(null);
		return trans.GetComponent<UIDialogPanel>();
    }

    void OnStartedClimbingMountain()
    {
        // Once the cat dialog has shown, this returns before the scene checks, so the rock dialog
        // can no longer be armed.
        if (m_hasShowCat)
            return;

        var sceneId = Util.GetCurrentSceneId();
        if (sceneId == "100104")
        {
            if (m_hasShowRock) return;
            // The rock dialog is not shown here; this only stores the target point and the tagged
            // Player transform for Update to watch.
            m_origin = new Vector3(-50f, -230f, 0);
            m_player = GameObject.FindWithTag("Player").transform;
            m_AlreadyShownRockDialog = true;
        }

        if (sceneId == "100304")
        {
            if (m_hasShowCat)
                return;
            UpdateDialogPanel(m_FirstCatID, time: 0.5f);
            m_hasShowCat = true;
        }
    }

    void Update()
    {
        // The Unity bool check on m_player fails once the object is destroyed. For example, a
        // player at (-50, -220, 0) is 10 units from m_origin, so the dialog fires and the check
        // disarms.
        if (m_AlreadyShownRockDialog && m_player && Vector3.Distance(m_origin, m_player.position) < 15)
        {
            UpdateDialogPanel(m_FirstRockID,time:0.5f);
            m_AlreadyShownRockDialog = false;
            m_hasShowRock = true;
        }
    }

	void OnPlayerAction(ActionType action, float t)
    {
        if (action == ActionType.SurviveInLavaPatch)
        {
            if(m_hasShowLava)
                return;

            UpdateDialogPanel(m_FirstLavaID, time: 0.5f);
            m_hasShowLava = true;
        }
    }

    void OnGrappleConnectedToSomething()
    {
        if (m_AlreadyShownCollapsingPanelTutorial)
        {
            return;
        }
        // StopCoroutine with a name only stops coroutines that were started with that name, as
        // OnGrappleDisconnectedFromPanelCollapsing does.
        if (m_RunningCollapsingPanelTutorial)
        {
            StopCoroutine("ShowTutorialForCollapsingPanel");
        }
    }

    void OnGrappleDisconnectedFromPanelCollapsing()
    {
        if (m_AlreadyShownCollapsingPanelTutorial)
        {
            return;
        }
        // Each disconnection starts another coroutine, so several can be waiting at once.
        StartCoroutine("ShowTutorialForCollapsingPanel");
    }
    IEnumerator ShowTutorialForCollapsingPanel()
    {
        if (LevelManager.instance == null)
        {
            yield break;
        }
        m_RunningCollapsingPanelTutorial = true;
        // After the wait, the dialog shows only in Normal state; otherwise the flags are left
        // unchanged and a later disconnection can try again.
        yield return new WaitForSeconds(LiveOpsManager.TutorialFallingInfoTime);
        if (LevelManager.instance.m_GameState == GameState.Normal)
        {
            UpdateDialogPanel(m_FirstCollapsingSnowID, time: 0.5f);
            m_RunningCollapsingPanelTutorial = false;
            m_AlreadyShownCollapsingPanelTutorial = true;
        }
    }


    public static DialogConfigItem GetDialogData(int id)
    {
		if (!P_DialogManager.Instance) 
		{
			return null;
		}
		
        // The first entry with a matching ID wins; an unknown id gives null.
        foreach (var item in Instance.m_dialogList)
        {
            if (item.ID.Equals(id))
                return item;
        }

        return null;
    }

    public static void SaveDialogData(int groupid)
    {
		if (!P_DialogManager.Instance) 
		{
			return;
		}
        // Duplicate ids are not added again, yet the finished event still fires and IsFirstDialog
        // is cleared.
        if (!P_GameManager.instance.m_GameData.m_DialogData.Contains(groupid))
            P_GameManager.instance.m_GameData.m_DialogData.Add(groupid);

        Instance.SendEventOnDialogFinished();
        Instance.IsFirstDialog = false;
    }

    /// <summary>
    /// 更新对话内容
    /// </summary>
    /// <param name="id"></param>
    public static void UpdateDialogPanel(int id,float time = 0.0f,float y = -477.75f)
    {
		if (!P_DialogManager.Instance) 
		{
			return;
		}
		
		// The panel is looked up lazily here in case no sub menu has been shown yet; time and y
		// are passed unchanged to the panel.
		if (Instance.m_uiDialogPanel == null) 
		{	
			Instance.m_uiDialogPanel = Instance.GetDialogPanel();
		}

		DialogConfigItem data = GetDialogData(id);

		if (data != null) 
		{
            Instance.m_uiDialogPanel.UpdateDialog(data,time,y);
			Instance.SendEventOnTriggerDialog();
		}
	}

    public Image GetNextButton()
    {
        // These instance methods still work through Instance, so they act on the singleton's panel
        // whichever component they are called on.
        if (!P_DialogManager.Instance)
        {
            return null;
        }
        if (Instance.m_uiDialogPanel == null)
        {
            Instance.m_uiDialogPanel = Instance.GetDialogPanel();
        }

        return Instance.m_uiDialogPanel.NextButton;
    }

    public void CloseDialog()
    {
        if (Instance == null || Instance.m_uiDialogPanel == null)
        {
            return;
        }
        Instance.m_uiDialogPanel.ClosePanel();
    }

    public bool DialogPanelIsShow()
    {
        if (Instance == null || Instance.m_uiDialogPanel == null)
        {
            return false;
        }
        // Reports the panel object's own active flag, not whether it is visible in the hierarchy.
        return Instance.m_uiDialogPanel.gameObject.activeSelf;
    }

	public void SendEventOnTriggerDialog()
	{
		if (OnTriggerDialog != null)
		{
			OnTriggerDialog();
		}
	}


    public void SendEventOnDialogFinished()
    {
        if (OnDialogFinished != null)
        {
            OnDialogFinished();
        }
    }

    public void SendEventOnShowDialogFirst()
    {
        Debug.Log("<color=red>开始执行事件</color>");

        if (OnShowDialogFirst != null)
        {
            Debug.Log(OnShowDialogFirst);
            OnShowDialogFirst();
        }
    }
}
