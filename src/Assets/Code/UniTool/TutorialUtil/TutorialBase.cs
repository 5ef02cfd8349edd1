/*
 * Base component for one tutorial step. Init must run first, because it looks up the shared
 * tutorial panel under UIRoot to get the Guide and the click-blocking mask. Subclasses then point
 * the guide at named tutorial objects and may hook a one-shot click action onto a button. They
 * report each step to analytics once, then call Finished to hand control back to the
 * TutorialManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialBase : MonoBehaviour {

	public int Dialog_ID;
	protected Guide guide;
	protected Image ClickMask;

	private Button m_bt;
	private UnityEngine.Events.UnityAction m_action;
	
	void Start () 
	{
		
	}

	void Update () {
		
	}

	public virtual void Init()
	{
		Transform tran = UIRoot.Instance.transform.Find("UICommon/UITutorialPanel");
		guide = tran.GetComponent<Guide>();
        ClickMask = tran.Find("ClickMask").GetComponent<Image>();
	}	

	public virtual void Finished() 
	{
		TutorialManager.Instance.FinishTutorial();
		// Only this component is removed, and Destroy takes effect at the end of the frame, so
		// code after the call still runs.
		Destroy(this);
	}

	
	public virtual void OpenClickMask()
	{
		// While the click mask is a raycast target, it swallows input over the UI.
		ClickMask.raycastTarget = true;
	}

	public virtual void CloseClickMask()
	{
		ClickMask.raycastTarget = false;
	}

	protected void SetGuideTarget(string name, UnityEngine.Events.UnityAction action, bool tap = true)
	{
		TutorialObject TO = TutorialManager.Instance.GetTutorialObject(name);
		if(TO == null)
		{
			Debug.LogError("Find TutotirlaObiect Error：" + name);
			// When the object is missing, the method logs and returns, so no listener is attached
			// and no highlight appears.
			return;
		}
		if (action != null) {
			m_action = action;
			m_bt = TO.GetButton();
			m_bt.onClick.AddListener(action);

			// Registered after the action, so on click the action runs first and then both
			// listeners are removed, which makes the hook fire once. Only one button and action
			// are stored, so a second call before the click leaves the first pair attached.
			m_bt.onClick.AddListener(RemoveListener);
		}
		Image image = TO.GetImage();
		if(tap && image)
		{
			// With tap false or no image, the guide is left unchanged.
			guide.SetGuideTarget(image);
		}
	}

	void RemoveListener ()
	{
		m_bt.onClick.RemoveListener (RemoveListener);
		m_bt.onClick.RemoveListener (m_action);
	}

	protected void CloseDialog()
	{
		P_DialogManager.Instance.CloseDialog();
	}

	protected void AnalyticsTutorialData(string id)
	{
		// Each id is reported at most once, as recorded by the TutorialManager.
		if(!TutorialManager.Instance.HasAnalyticsData(id))
		{
			P_AnalyticsManager.TutorialFinished(id);
			TutorialManager.Instance.SaveAnalyticsData(id);
		}
	}

	protected void CheckMainPanel()
	{
		TutorialObject play = TutorialManager.Instance.GetTutorialObject("main_play");
		if(play == null)
		{
			// When the main play object is not yet registered, the current zone is opened and the
			// object is polled each frame until it appears.
			StartCoroutine(OpenZone());
		}
	}

	IEnumerator OpenZone()
	{
		MapZoneManager.instance.OpenZone(MapZoneManager.instance.m_currentSelectedZone, null);
		TutorialObject play = TutorialManager.Instance.GetTutorialObject("main_play");
		while (play == null) {
			play = TutorialManager.Instance.GetTutorialObject("main_play");
			yield return null;
		}
	}
}
