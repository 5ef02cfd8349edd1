/*
 * Info popup group that raises static events when it is displayed or closed, so listeners
 * subscribe without a reference to the instance. Awake checks the serialized references and
 * records the tap hint's starting anchored position. PopupDisplayed raises the display event,
 * fades the group in and starts the tap-hint animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInfoPopup : UIGroup
{
	private Button m_ButtonRealSelector;
	private RectTransform m_RectTapHint;
	private Vector2 m_RectTapHintOriginalPos;
	[SerializeField] private Text m_TextInfoHeading;
	[SerializeField] private Text m_TextInfoDetail;
    [SerializeField] private Button m_ButtonFakeSelectorButton;
    [SerializeField] private Animator m_AnimatorTapHint;
    [SerializeField] private UIGroup m_UIGroupTapHint;
    [SerializeField] private UIGroup m_UIGroupEarnCoinsFasterButton;
    [SerializeField] private Button m_ButtonEarnCoinsFaster;
    [SerializeField] private Vector2 m_TapHintOffsetForPeak;

    public delegate void InfoPopupAction();
    public static event InfoPopupAction OnPopupClosed;

    public void SendEventPopupClosed()
	{
		// The null check avoids invoking an event that has no subscribers.
		if(OnPopupClosed != null)
		{
			OnPopupClosed();
		}
	}

	public static event InfoPopupAction OnPopupDisplayed;

	public void SendEventPopupDisplayed()
	{
		if(OnPopupDisplayed != null)
		{
			OnPopupDisplayed();
		}
	}

    protected override void Awake()
    {
        base.Awake();

        Util.WarnIfObjectNull(() => m_TextInfoHeading);
        Util.WarnIfObjectNull(() => m_TextInfoDetail);
        Util.WarnIfObjectNull(() => m_UIGroupTapHint);
        Util.WarnIfObjectNull(() => m_UIGroupEarnCoinsFasterButton);

        m_RectTapHint = m_UIGroupTapHint.GetComponent<RectTransform>();
        Util.WarnIfObjectNull(() => m_RectTapHint);
		// Anchored position the tap hint has when Awake runs.
		m_RectTapHintOriginalPos = m_RectTapHint.anchoredPosition;
    }

	protected override void Start()
	{
		base.Start();
	}

	private void OnDestroy()
	{
	}

	private void PopupDisplayed()
	{
		SendEventPopupDisplayed();
		SetActiveStateWithFade(true);
		// The event is raised before the fade-in and animation start.
		m_AnimatorTapHint.Play("UITapHint");
	}
}
