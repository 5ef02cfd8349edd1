/*
 * Game start sub-menu that shows the coin count and a mission list; it fades in on Start and fades
 * out when climbing starts. InitSubMenu copies the credit count into CoinNum, whose setter also
 * writes the text. It creates the mission list under m_missionAnchor on the first call and
 * reinitialises it on later ones. Open does nothing while P_DialogManager's first-dialog flag is
 * set, and OnDialogFinished clears that flag. Close acts only while the group is active, raising
 * GlobalEvents.OnMenuClose before fading out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIGameStart : UIGroupSubMenu
{
    [SerializeField] private Transform m_missionAnchor;
    [SerializeField] private Text m_textCoinNum;

    private UIMissionListView m_missionList;
    private int m_coinNum;

    // プロパティ 所持コインテキストフィールド
    private string CoinNumText
    {
        // Reads "0" when no text field is assigned.
        get { if (m_textCoinNum != null) return m_textCoinNum.text; else return "0"; }
        set { if (m_textCoinNum != null) m_textCoinNum.text = value; }
    }

    // プロパティ 所持コイン
    private int CoinNum
    {
        get { return m_coinNum; }
        set { m_coinNum = value; CoinNumText = m_coinNum.ToString(); }
    }

    protected override void Start()
    {
        base.Start();
        // Both handlers are removed again in OnDestroy.
        GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
        P_DialogManager.OnDialogFinished += OnDialogFinished;

        Open();
    }

    protected override void InitSubMenu(object param)
    {
        CoinNum = P_GameManager.instance.m_GameData.m_NumCredits;
        if (m_missionList == null)
        {
            // If creation returns null, the field stays null and the next InitSubMenu tries again.
            m_missionList = UIRoot.CurrentSceneMenu.CreateInstance<UIMissionListView>(null);
            if (m_missionList != null)
            {
                m_missionList.name = "MissionList";
                m_missionList.SetParent(m_missionAnchor);
            }
        }
        else
        {
            m_missionList.Init();
        }
    }

    protected override void OnDestroy()
    {
        GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
        P_DialogManager.OnDialogFinished -= OnDialogFinished;
        base.OnDestroy();
    }

    private void OnDialogFinished()
    {
        if (P_DialogManager.Instance.IsFirstDialog)
        {
            // Only the flag is cleared; the menu is not opened here.
            P_DialogManager.Instance.IsFirstDialog = false;
        }
    }

    private void OnStartedClimbingMountain()
    {
        Close();
    }

    // UIGameStart を開きます
    public void Open()
    {
        if(P_DialogManager.Instance.IsFirstDialog) { return; }
        // Half-second fade.
        SetActiveStateWithFade(true, .5f);
    }

    // UIGGameStart を閉じます
    public void Close()
    {
        if(m_GroupActive)
        {
            GlobalEvents.OnMenuClose();
            SetActiveStateWithFade(false, .5f);
        }
    }

    // set parent and adjust child position
    public void SetParent(Transform t)
    {
        transform.SetParent(t);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        RectTransform rc = gameObject.GetComponent<RectTransform>();
        if (rc != null)
        {
            // Zero offsets place the rect's edges exactly on its anchors.
            rc.offsetMin = Vector2.zero;
            rc.offsetMax = Vector2.zero;
        }
        gameObject.name = "GameStart";
    }

    public void SubmitActivedGadgets()
    {
    }
}
