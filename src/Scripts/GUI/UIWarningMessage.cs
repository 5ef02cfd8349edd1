/*
 * Shows warning text requested through P_AdManager's static event, and raises its own static event
 * when the player dismisses it. It subscribes in Start and unsubscribes in OnDestroy, so the
 * static event stops calling this object once it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWarningMessage : UIGroup
{
    public delegate void UIWarningMessageAction();
    public static event UIWarningMessageAction OnWarningMessageDismissed;
    [SerializeField] private Text m_Text_WarningMessage;

    protected override void Awake()
    {
        base.Awake();

        Util.WarnIfObjectNull(() => m_Text_WarningMessage);
    }

    protected override void Start()
    {
        base.Start();

        P_AdManager.OnWarningMessageRequested += HandleEventWarningMessageRequested;
    }

    private void OnDestroy()
    {
        P_AdManager.OnWarningMessageRequested -= HandleEventWarningMessageRequested;
    }

    private void HandleEventWarningMessageRequested(string warningMessage)
    {
        m_Text_WarningMessage.text = warningMessage;
        SetActiveState(true);
    }

    public void Button_DismissWarningMessage()
    {
        Debug.Log("Clicked continue on warning message");

        // Dismissing only raises the event; nothing here hides the group.
        SendEventWarningMessageDismissed();
    }

    public void SendEventWarningMessageDismissed()
    {
        if(OnWarningMessageDismissed != null)
        {
            OnWarningMessageDismissed();
        }
    }

}
