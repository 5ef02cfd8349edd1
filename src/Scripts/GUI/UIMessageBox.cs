/*
 * Modal sub-menu that shows one layout chosen by MessageParam.type, with up to two buttons, an
 * optional close button and a tip line. InitSubMenu hides all layouts, shows the chosen one and
 * stores the callbacks. Each button handler logs analytics for some types, closes through the base
 * class, then invokes and clears its stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBox : UIGroupSubMenu
{
	/// <summary>
	/// Settings for one message box. Null labels fall back to defaults in InitSubMenu, and button 2
	/// shows only with both its text and callback.
	/// </summary>
	public class MessageParam
	{
		public MessageType type;
		public string message;
		public string button1;
		public string button2;
		public string objectId;
		public string tip;
		public string coinMessage;
        public int count;
		public Action button1Callback;
		public Action button2Callback;
		public Action closeCallback;
		public bool showClose = true;
	}

	public enum MessageType
	{
		Message,
		UseCoin,
		FreeGadget,
		SendGadget,
		ShareContent,
	}

	[Header("Message")]
    [SerializeField] private GameObject m_UIGroupMessage;
    [SerializeField] private Text m_TextMessage;

    [Header("Use Coin")]
    [SerializeField] private GameObject m_UIGroupUseCoin;
    [SerializeField] private Text m_TextCoinCount;
    [SerializeField] private Text m_TextCoinMsg;

	[Header("Free Gadget")]
	[SerializeField] private GameObject m_UIGroupFreeGadget;
	[SerializeField] private Text m_TextGadgetCount;
    [SerializeField] private Image m_ImageGadget;

    [Header("Share Content")]
    [SerializeField] private GameObject m_UIGroupShareContent;
    [SerializeField] private Text m_TextNewRecord;

    [Header("Send Gadget")]
    [SerializeField] private GameObject m_UIGroupSendGadget;
    [SerializeField] private Text m_TextSendGadgetCount;
    [SerializeField] private Image m_ImageSendGadgetIcon;
    [SerializeField] private Text m_TextSendGadgetDes;

    [Header("Buttons")]
    [SerializeField] private Button m_ButtonClose;
    [SerializeField] private Button m_Button1;
    [SerializeField] private Button m_Button2;
    [SerializeField] private Text m_TextButton1;
    [SerializeField] private Text m_TextButton2;
    [SerializeField] private Text m_TextTip;

    private Action m_button1Callback;
	private Action m_button2Callback;
	private Action m_closeCallback;

    private MessageType m_type;

	protected override void InitSubMenu (object param)
	{
		MessageParam message = (MessageParam)param;
		// Resets all layouts and the button row so nothing from an earlier call stays visible.
		// Button 1 is always shown; button 2 only if set up below.
		m_UIGroupMessage.SetActive (false);
		m_UIGroupUseCoin.SetActive (false);
		m_UIGroupFreeGadget.SetActive (false);
		m_UIGroupSendGadget.SetActive (false);
        m_UIGroupShareContent.SetActive(false);
		m_ButtonClose.gameObject.SetActive (message.showClose);
		m_Button1.gameObject.SetActive (true);
		m_Button2.gameObject.SetActive (false);

		m_type = message.type;
		switch (message.type)
		{
		case MessageType.Message:
			m_UIGroupMessage.SetActive (true);
			m_TextMessage.text = message.message;
			P_AnalyticsManager.ButtonClick("behavior.shop.LackCoinsShow");
			break;

		case MessageType.UseCoin:
			m_UIGroupUseCoin.SetActive (true);
			m_TextCoinCount.text = message.count + string.Empty;
			if(!string.IsNullOrEmpty(message.coinMessage))
			{
				m_TextCoinMsg.text = I2.Loc.ScriptLocalization.Get(message.coinMessage);
			}
			else
				m_TextCoinMsg.text = I2.Loc.ScriptLocalization.Get("Info_PurchaseConfirm_2");
			break;

		case MessageType.FreeGadget:
			m_UIGroupFreeGadget.SetActive (true);
            // A count below 1 is shown as x1; for example, count 0 becomes "x1".
            if (message.count < 1)
            {
                message.count = 1;
            }
            m_TextGadgetCount.text = "x" + message.count;
            m_ImageGadget.sprite = Global.GetGadgetConfig(message.objectId).Icon;
            // This FreeGadget default is set before the generic OK fallback below, which then
            // finds button1 non-null and leaves it.
            if(message.button1 == null)
            {
                message.button1 = I2.Loc.ScriptLocalization.Get("Level_Again");
            }
			break;
		case MessageType.SendGadget:
			m_UIGroupSendGadget.SetActive (true);
			// SendGadget also activates the game-over screen and hides the close button,
			// regardless of showClose.
			UIGameOver gameOverUi = UIRoot.FindInChild<UIGameOver> (null);
			gameOverUi.SetActiveState (true);
			m_ButtonClose.gameObject.SetActive (false);
			break;
            case MessageType.ShareContent:
                m_UIGroupShareContent.SetActive(true);
            	string newRecord = LevelManager.CurrentBestClimbMaxHeight.ToString("F0");
            	m_TextNewRecord.text = newRecord + Global.Translate("Hud_Metres");
                P_AnalyticsManager.ButtonClick("behavior.share.Show");
            break;
		}

        // Generic fallback label for every type that left button1 null.
        if (message.button1 == null)
        {
            message.button1 = I2.Loc.ScriptLocalization.Get("Button_OK");
        }
			

		// The tip line is hidden when the tip is null or empty.
		m_TextTip.text = message.tip == null ? string.Empty : message.tip;
		m_TextTip.gameObject.SetActive (!(string.IsNullOrEmpty (m_TextTip.text)));

		m_TextButton1.text = message.button1;
		m_button1Callback = message.button1Callback;

		// Button 2 appears only with both a label and a callback; a label with a null callback
		// leaves it hidden.
		if (!string.IsNullOrEmpty (message.button2) && message.button2Callback != null) {
			m_Button2.gameObject.SetActive(true);
			m_TextButton2.text = message.button2;
			m_button2Callback = message.button2Callback;
		}

		m_closeCallback = message.closeCallback;
	}

	public void Button1Click()
	{
		switch (m_type)
		{
			case MessageType.Message:
				P_AnalyticsManager.ButtonClick("behavior.shop.LackCoins");
				break;
			
			case MessageType.ShareContent:
                P_AnalyticsManager.ButtonClick("behavior.share.Click");
				break;
		}


		// Calls base.ButtonClose rather than the override, so this button triggers neither the
		// close analytics nor closeCallback. The callback runs after the close and is then
		// cleared.
		base.ButtonClose();
		if (m_button1Callback != null)
		{
			m_button1Callback();
		}
		m_button1Callback = null;
	}

	public void Button2Click()
	{
		switch (m_type)
		{
			case MessageType.Message:
				P_AnalyticsManager.ButtonClick("behavior.shop.LackCoinsEndless");
				break;
		}
        // Same order as Button1Click: base close, then the callback once.
        base.ButtonClose();
		if (m_button2Callback != null)
		{
			m_button2Callback();
		}
		m_button2Callback = null;
	}

	/// <summary>
	/// Close-button handler: logs per-type analytics, closes, then runs closeCallback once and
	/// clears it.
	/// </summary>
	public override void ButtonClose()
	{
		switch (m_type)
		{
		case MessageType.Message:
			P_AnalyticsManager.ButtonClick("behavior.shop.LackCoinsClose");
			break;

		case MessageType.ShareContent:
                P_AnalyticsManager.ButtonClick("behavior.share.Cancel");
			break;
		}
		base.ButtonClose ();

		if (m_closeCallback != null) 
		{
			m_closeCallback ();
		}
		m_closeCallback = null;
	}
}
