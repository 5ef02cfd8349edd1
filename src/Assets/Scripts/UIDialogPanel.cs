/*
 * Shows one dialog line at a time from config data. UpdateDialog copies the entry's fields, and
 * ShowDialog sets the buttons, background and click blocking for the dialog type, plays a voice
 * sound chosen by actor, places the dialog and opens the panel. The continue and next buttons
 * advance through P_DialogManager using the stored next id, or close the panel and save the group
 * when that id is 0. Auto dialogs have no buttons and close themselves after m_FadeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;

public class UIDialogPanel : UIGroup {
	[SerializeField]
	private Button m_Button_Continue;
	[SerializeField]
	private Button m_Button_Next;
	[SerializeField]
	private Image m_Image_Icon;
	[SerializeField]
	private Image m_Image_Background;
	[SerializeField]
	private Transform m_Content;
	[SerializeField]
	private float m_FadeTime;  
	[SerializeField]
	private Localize m_localize_context;
	[SerializeField]
	private Transform m_Dialog;

	private Image m_Image_Mask;
	[SerializeField]
	private UIDialogCountDown uIDialogCount;
	
	public Image NextButton{ get; private set; }

	int m_next_id;
	DialogType m_type;
	int m_groupid;
	bool m_start_time;
	float m_time_count;
	bool m_showMenu;
	int m_currentID;
	float m_y;
	int m_actorId;

	protected override void Awake()
	{
		base.Awake ();
		
		NextButton = m_Button_Continue.GetComponent<Image>();
		m_Button_Continue.onClick.AddListener (NextStep);
		m_Button_Next.onClick.AddListener (NextStep);
		m_start_time = false;
		m_time_count = 0;
		m_Image_Mask = GetComponent<Image>();
	}

	void Update () {
		// Timer for Auto dialogs; on expiry it closes the panel and saves the group, just like a
		// manual close.
		if(m_start_time){
			m_time_count += Time.deltaTime;
			if(m_time_count >= m_FadeTime){
				m_start_time = false;
				m_time_count = 0f;

				ClosePanel();
				P_DialogManager.SaveDialogData(m_groupid);
			}
		}
	}

	private void OnDestroy()
	{
		m_Button_Continue.onClick.RemoveListener (NextStep);
		m_Button_Next.onClick.RemoveListener (NextStep);
		m_next_id = 0;
		m_start_time = false;
		m_y = -477.75f;
	}

	private void NextStep(){

		// A next id of 0 ends the chain; otherwise the manager loads the next entry at the same
		// vertical position, with no fade.
		if (m_next_id == 0) {
			ClosePanel ();
			P_DialogManager.SaveDialogData(m_groupid);
		} else {

			P_DialogManager.UpdateDialogPanel (m_next_id,0f,m_y);

		}
	}

	private IEnumerator CR_Countdown(){

		yield return new WaitForEndOfFrame ();
		GameObject go = Instantiate(uIDialogCount.gameObject, this.transform.parent) as GameObject;


	}

	public void UpdateDialog(DialogConfigItem data,float time,float y){

		if (data != null) {
			Camera cm = Camera.main;

			m_currentID = data.ID;
			m_y = y;
			// actor_id must be an integer string, or int.Parse throws here before any display
			// happens.
			m_actorId = int.Parse (data.actor_id);
			m_Image_Icon.sprite = data.Icon;
			m_type = data.type;
			m_next_id = data.next_id;
			m_localize_context.Term = data.context;
			UIFontSizeConsts.SetFontSize(m_localize_context,32);
			m_groupid = data.group_id;
			m_showMenu = data.showMenu;

			P_DialogManager.Instance.IsFirstDialog = data.showMenu;

			// show dialog
			ShowDialog(time);
		}
	}

	void ShowDialog(float time){
		
		Debug.Log("<color=red>SHOW DIALOG PANEL</color>") ;

		switch(m_type)
		{
		case DialogType.Auto:
			m_Button_Continue.gameObject.SetActive(false);
			m_Button_Next.gameObject.SetActive(false);
			// The mask blocks clicks behind the panel only for Manual dialogs; the other listed
			// types let input through.
			m_Image_Mask.raycastTarget = false;
			m_start_time = true;
			break;
		case DialogType.Manual:
			m_Image_Background.gameObject.SetActive(true);
		m_Image_Background.rectTransform.sizeDelta = new Vector2(0,320);
			m_Image_Mask.raycastTarget = true;
			m_Button_Continue.gameObject.SetActive(true);
			m_Button_Next.gameObject.SetActive(false);

			break;
		case DialogType.NoBackGround:
			m_Image_Background.gameObject.SetActive(false);
			m_Image_Mask.raycastTarget = false;
			m_Button_Continue.gameObject.SetActive(false);
			m_Button_Next.gameObject.SetActive(false);
			break;
		case DialogType.NoBgWithButton:
			m_Image_Background.gameObject.SetActive(false);
			m_Image_Mask.raycastTarget = false;
			m_Button_Continue.gameObject.SetActive(false);
			m_Button_Next.gameObject.SetActive(true);
			break;
		default:
			break;

		}

		switch (m_actorId)
		{
			// Actors 1002 and 1004 get the female sound; every other id gets the male one.
			case 1002:
			case 1004:
				SoundManager.Instance.PlayEvent(SFXLib.FX.Survivor_DialogueAppear(MemberGender.Female), this.transform, 0f);
				break;
			default:
				SoundManager.Instance.PlayEvent(SFXLib.FX.Survivor_DialogueAppear(MemberGender.Male), this.transform, 0f);
				break;
		}

		m_Dialog.localPosition = new Vector3 (0,m_y,0);

		// A time of 0 opens the panel at once; any other value fades it in over that many seconds.
		if (time != 0f) {
			SetActiveStateWithFade (true, time);
		} else {

			SetActiveState (true);
		}
	}

	public void ClosePanel()
	{
		// Click blocking is turned off along with hiding, so closed panels never swallow input.
		m_Image_Mask.raycastTarget = false;
		SetActiveState (false);
	}
}
