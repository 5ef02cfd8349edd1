/*
 * Plays a reward sequence in which a box hangs by two ropes from a helicopter, drops, opens and
 * reveals the gadgets and coins it held. InitSubMenu stores the panel parameters, and Init picks
 * the helicopter, box animator and ropes for the panel type, resets the box and starts the Fly
 * animation. An animation event keyed "linecut" then branches: game and limit-level panels open
 * the box at once in LineCut, while the main panel parks the box and waits for ButtonOpen. Both
 * reveal paths credit the rewards, fill the icon layout and show the next button, while Update
 * redraws the ropes every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UIGetGadget : UIGroupSubMenu
{
	[SerializeField]
	private GameObject m_Helicopter;

	[SerializeField]
	private GameObject[] m_Helicopterlist;

	[SerializeField]
	private GameObject m_Helicopter_Dailylogin;

	/// <summary>
	/// Rope start point on the active helicopter; Init finds it by child name and
	/// UpdateLineRenderer draws both ropes from it.
	/// </summary>
	private GameObject m_lineStartPos;
	private LineRenderer m_Line1;
	private LineRenderer m_Line2;

	[SerializeField]
	private GameObject m_Box;

    [SerializeField]
    private GameObject m_BoxParent;

    [SerializeField]
	private Animator m_BoxAC;

	[SerializeField]
	private Animator m_BoxAC_Dailylogin;

    [SerializeField]
    private GameObject m_anchor1;

    [SerializeField]
    private GameObject m_anchor2;

    [SerializeField]
	private GameObject m_GadgetPanel;

	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private RectTransform m_Image_circle;

	[SerializeField]
	private UIGroup m_Button_Next;

	[SerializeField]
	private Transform[] m_Layout;

	/// <summary>
	/// Set by InitSubMenu before Init runs; every later method reads type, gadgetList and coinCount
	/// from it.
	/// </summary>
	private GadgetPanelParam m_param;

	/// <summary>
	/// Box animator for the active panel type; Init must assign it before ResetBoxState plays Close
	/// on it.
	/// </summary>
	private Animator m_currentAC;
	private GameObject m_currentHelicopet;

	[SerializeField]
	private GameObject NextButton;

	[SerializeField]
	private GameObject OpenButton;

	[SerializeField]
	private UIGroup m_Button_Daily;

	[SerializeField]
	private Button m_Button_Ad;

	[SerializeField]
	private Button m_Button_Bigmap;

	[SerializeField]
	private Button m_Button_Litmap;

	[SerializeField]
	private GameObject m_Text_Game;

	[SerializeField]
	private GameObject m_Text_Daily;

	[SerializeField]
	private ParticleSystem Daily_vfx;

	[SerializeField]
	private RectTransform m_Image_circle2;

    protected override void InitSubMenu(object param)
    {
        // A missing parameter becomes a main-type panel with no gadgets and no coins.
        if (param == null)
        {
            m_param = new GadgetPanelParam();
            m_param.type = GadgetPanelType.Main;
            m_param.gadgetList = new List<ChestRewardConfig>();
			m_param.coinCount = 0;
        }else{
            m_param = (GadgetPanelParam)param;
        }
        Init();
    }

	private void Init()
    {
		if(UIRoot.FindInChild<UITopDisplay>() != null)
        {
			UIRoot.FindInChild<UITopDisplay>().CloseTop();
		}
		int num = 0;
		// All listed helicopters start hidden; only the game and limit-level cases show the chosen
		// one again.
		for (int i = 0; i < m_Helicopterlist.Length; i++)
		{
			m_Helicopterlist[i].SetActive(false);
		}
		if (P_GameManager.instance.m_GameData != null)
		{
			string m_CurrrentHelicopterId = P_GameManager.instance.m_GameData.m_CurrrentHelicopterId;
			// Only the last character of the stored helicopter id is parsed, so an id ending in
			// "3" selects m_Helicopterlist[3]; an index outside the list falls back to 0, and a
			// last character that is not a digit makes int.Parse throw.
			num = int.Parse(m_CurrrentHelicopterId.Substring(m_CurrrentHelicopterId.Length - 1));
			if (num >= m_Helicopterlist.Length || num < 0)
			{
				num = 0;
			}
		}
		m_currentHelicopet = m_Helicopterlist[num];
		m_Helicopter_Dailylogin.SetActive(false);
		m_BoxAC.gameObject.SetActive(false);
		m_BoxAC_Dailylogin.gameObject.SetActive(false);

		m_Text_Game.gameObject.SetActive(false);
		m_Text_Daily.gameObject.SetActive(false);
		// Each case picks which helicopter, box animator and text are visible, and needs Line1,
		// Line2 and LineStartPos children under that helicopter.
		switch (m_param.type)
        {
			case GadgetPanelType.Game:
				m_currentHelicopet.SetActive(true);
				m_BoxAC.gameObject.SetActive(true);
				SetText(true);
				m_currentAC = m_BoxAC;
				m_Line1 = m_currentHelicopet.transform.Find("Line1").GetComponent<LineRenderer>();
				m_Line2 = m_currentHelicopet.transform.Find("Line2").GetComponent<LineRenderer>();
				m_lineStartPos = m_currentHelicopet.transform.Find("LineStartPos").gameObject;
				m_Line1.startWidth = 0.1f;
				m_Line2.startWidth = 0.1f;
				
				m_Line1.endWidth = 0.1f;
				m_Line2.endWidth = 0.1f;
				break;
			case GadgetPanelType.Main:
				m_Helicopter_Dailylogin.SetActive(true);
				m_BoxAC_Dailylogin.gameObject.SetActive(true);
				SetText(false);
				m_currentAC = m_BoxAC_Dailylogin;
				m_Line1 = m_Helicopter_Dailylogin.transform.Find("Line1").GetComponent<LineRenderer>();
				m_Line2 = m_Helicopter_Dailylogin.transform.Find("Line2").GetComponent<LineRenderer>();
				m_lineStartPos = m_Helicopter_Dailylogin.transform.Find("LineStartPos").gameObject;
				m_Line1.startWidth = 3.5f;
				m_Line2.startWidth = 3.5f;

				m_Line1.endWidth = 3.5f;
				m_Line2.endWidth = 3.5f;

				// ButtonOpenFunc writes this flag as "true"; once set, only the big-map button
				// shows, otherwise the ad and small-map buttons show and the ad impression is
				// logged.
				if (PlayerPrefs.GetString("DailyDataIs", "false").Equals("true")){
					m_Button_Ad.gameObject.SetActive(false);

					m_Button_Litmap.gameObject.SetActive(false);
					m_Button_Bigmap.gameObject.SetActive(true);
				}
				else {
					m_Button_Bigmap.gameObject.SetActive(false);
					m_Button_Ad.gameObject.SetActive(true);
					P_AnalyticsManager.VideoADShow(AnalyticeVideoType.SignIn);
					m_Button_Litmap.gameObject.SetActive(true);
				}
				P_AnalyticsManager.ButtonClick("behavior.signIn.Show");
				break;
			case GadgetPanelType.LimitLevel:
				m_currentHelicopet.SetActive(true);
				m_BoxAC.gameObject.SetActive(true);
				SetText(true);
				m_currentAC = m_BoxAC;
				m_Line1 = m_currentHelicopet.transform.Find("Line1").GetComponent<LineRenderer>();
				m_Line2 = m_currentHelicopet.transform.Find("Line2").GetComponent<LineRenderer>();
				m_lineStartPos = m_currentHelicopet.transform.Find("LineStartPos").gameObject;
				m_Line1.startWidth = 0.1f;
				m_Line2.startWidth = 0.1f;

				m_Line1.endWidth = 0.1f;
				m_Line2.endWidth = 0.1f;
				break;
		}

		m_Line1.startColor = Color.white;
		m_Line1.endColor = Color.white;
		m_Line2.startColor = Color.white;
		m_Line2.endColor = Color.white;
		// Ropes are shown again here because LineCut and LineCut22 hide them on the previous run.
		m_Line1.gameObject.SetActive(true);
		m_Line2.gameObject.SetActive(true);

		// The reward panel and next button stay hidden until a reveal path turns them on.
		m_GadgetPanel.SetActive(false);
		m_Button_Next.SetActiveState(false);
		ResetBoxState();
		m_Animator.Play("Fly");
	}

	private void SetText(bool Isgame)
    {
		if (Isgame)
        {
			m_Text_Game.gameObject.SetActive(true);
			m_Text_Daily.gameObject.SetActive(false);
		}
        else
        {
			m_Text_Game.gameObject.SetActive(false);

			m_Text_Daily.gameObject.SetActive(true);
		}	
	}

	/// <summary>
	/// Opens the box for game and limit-level panels, credits the rewards and reveals their icons;
	/// started from OnAnimEvent.
	/// </summary>
	IEnumerator LineCut()
    {
		// Reparenting to this panel detaches the box from the helicopter rig; ResetBoxState moves
		// it back under m_BoxParent.
		m_Box.transform.SetParent(transform);
		m_Line1.gameObject.SetActive(false);
		m_Line2.gameObject.SetActive(false);
		m_Box.transform.localPosition = new Vector3(0f, -275f, 0f);
		m_BoxAC.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		m_BoxAC.transform.localPosition = new Vector3(0f, -189f, -150f);
		m_currentAC.Play("Open", 0, 0);
		// A real-time wait, so a zero Time.timeScale does not stall the reveal.
		yield return new WaitForSecondsRealtime(2.2f);
		m_Box.SetActive(false);
		m_GadgetPanel.SetActive(true);
		// A loop count of -1 repeats the rotation without end at a constant, linear rate.
		m_Image_circle.DORotate(new Vector3(0f, 0f, 90f), 1f, RotateMode.Fast).SetLoops(-1).SetEase(Ease.Linear);
		m_GadgetPanel.transform.localScale = new Vector3(0f, 0f, 0f);
		// Scales from zero to 1.2 over 0.5 s, then settles to 1 over 0.1 s, giving an overshoot
		// pop.
		m_GadgetPanel.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).onComplete = () =>
		{
			m_GadgetPanel.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
		};

		Transform currentItem = null;
		// The layout is picked by reward count: two gadgets plus coins make childCount 3 and show
		// m_Layout[2], so each layout entry needs that many item slots.
		int childCount = m_param.gadgetList.Count;
		// With no gadgets the first layout is used, and its first child fades in only when coins
		// were awarded.
		if (childCount == 0)
        {
			Debug.LogError("Chest Gagget Item Is Zero");
			currentItem = m_Layout[0];
			m_Layout[0].gameObject.SetActive(true);
			if (m_param.coinCount > 0)
			{
				P_GameManager.instance.m_GameData.m_NumCredits += m_param.coinCount;
				m_Layout[0].GetChild(0).GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutBack);
			}
		}
        else
        {
			foreach (ChestRewardConfig item in m_param.gadgetList)
            {
				// Each recognised id adds its amount to the matching gadget type; other ids are
				// only logged.
				switch (item.m_id)
				{
					case "900001":
						P_GadgetManager.AddGadgetCount(GadgetType.Radar, item.m_amount);
						break;
					case "900002":
						P_GadgetManager.AddGadgetCount(GadgetType.ThrusterPack, item.m_amount);
						break;
					case "900003":
						P_GadgetManager.AddGadgetCount(GadgetType.HazardRepulsorUnit, item.m_amount);
						break;
					case "900004":
						P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, item.m_amount);
						break;
					case "900005":
						P_GadgetManager.AddGadgetCount(GadgetType.ExtraGripHook, item.m_amount);
						break;
				}
				Debug.Log("<color=green>Get Award </color>" + item.m_id + "Amount:" + item.m_amount);
			}
			//金币
			if(m_param.coinCount > 0)
            {
				childCount++;
				P_GameManager.instance.m_GameData.m_NumCredits += m_param.coinCount;
			}
			m_Layout[childCount - 1].gameObject.SetActive(true);
			currentItem = m_Layout[childCount - 1];
		}

		if(currentItem != null)
        {
			// With coins the last slot shows them: three slots give Gadgetlength 2, slots 0 and 1
			// take gadgetList[0] and [1], and slot 2 takes the coin sprite and count.
			var iconArr = currentItem.GetComponentsInChildren<UIGetgadgetItem>();
			int Gadgetlength = 0;
			if (m_param.coinCount > 0)
            {
				//金币
				Gadgetlength = iconArr.Length-1;
				Sprite tempSprite = Resources.Load<Sprite>("Textures/Coin/UI_Icon_Coin");
				iconArr[Gadgetlength].SetIcon(tempSprite, m_param.coinCount);
			}
            else
            {
				Gadgetlength = iconArr.Length;
			}
			for (int i = 0; i < Gadgetlength; i++)
			{
				GadgetConfigItem temp = Global.GadgetConfig.FindGadgetById(m_param.gadgetList[i].m_id);
				iconArr[i].SetIcon(temp.Icon, m_param.gadgetList[i].m_amount, temp);
			}


			// Icons appear one at a time every 0.3 real seconds, growing from the 0.8 scale and
			// zero alpha set in ResetBoxState.
			for (int i = 0; i < Gadgetlength; i++)
			{
				yield return new WaitForSecondsRealtime(0.3f);
				iconArr[i].transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
				iconArr[i].GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutBack);
				if (m_param.coinCount > 0)
				{
					//金币
					yield return new WaitForSecondsRealtime(0.3f);
					iconArr[Gadgetlength].GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutBack);
				}
			}
		}
		m_Button_Next.SetActiveStateWithFade(true);
		// Credits are reported after the icons are revealed, using the updated total.
		P_EconomyManager.instance.SendEventCreditsAwarded((long)P_GameManager.instance.m_GameData.m_NumCredits);
	}

	/// <summary>
	/// Returns the box, anchors and both animators to their pre-drop poses and hides every layout
	/// with its icons at zero alpha, so a reveal can animate them from scratch.
	/// </summary>
	private void ResetBoxState()
	{
		m_Box.transform.SetParent(m_BoxParent.transform);
		m_Box.transform.localPosition = new Vector3(0f, -345f, 0f);
		m_Box.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		m_Box.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		m_anchor1.transform.localPosition = new Vector3(-159f, 37f, 0f);
		m_anchor2.transform.localPosition = new Vector3(159f, 37f, 0f);
		m_BoxAC.transform.localPosition = new Vector3(0f, -189f, 0f);
		m_BoxAC.transform.localRotation = Quaternion.Euler(0, 155f, 0f);

		m_BoxAC_Dailylogin.transform.localPosition = new Vector3(0f, -189f, 0f);
		m_BoxAC_Dailylogin.transform.localRotation = Quaternion.Euler(0, 155f, 0f);
		for (int i = 0; i < m_Layout.Length; i++)
		{
			var iconArr = m_Layout[i].GetComponentsInChildren<UIGetgadgetItem>();
			for (int j = 0; j < iconArr.Length; j++)
			{
				iconArr[j].GetComponent<CanvasGroup>().alpha = 0;
				iconArr[j].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
			m_Layout[i].gameObject.SetActive(false);
		}
		m_currentAC.Play("Close", 0, 0);
		m_Box.SetActive(true);

		m_Button_Daily.SetActiveState(false);
		m_Button_Next.SetActiveState(false);

		OpenButton.gameObject.SetActive(false);
		NextButton.gameObject.SetActive(true);
		if(Daily_vfx != null)
        {
			Daily_vfx.Stop();
		}
		m_Image_circle2.gameObject.SetActive(false);
	}

	/// <summary>
	/// Restores the top bar that Init hid, closes this panel and raises the follow-up event that
	/// matches the panel type.
	/// </summary>
	public void Button_Next()
    {
		if(UIRoot.FindInChild<UITopDisplay>() != null)
        {
			UIRoot.FindInChild<UITopDisplay>().ShowTop();
		}
		SetActiveState(false);
		switch(m_param.type)
        {
			case GadgetPanelType.Main:
				GlobalEvents.OnShowNext.Invoke(NextPanelType.Dingyueka);
				break;
			case GadgetPanelType.Game:
				GlobalEvents.OnGetGadgetComplete.Invoke();
				break;
			case GadgetPanelType.LimitLevel:
				GlobalEvents.OnShowNext.Invoke(NextPanelType.LimitLevel);
				break;
		}
	}

	public void ButtonOpen()
    {
		// Stops the repeating Down animation and the delayed effect queued by LineCut22 so they do
		// not play over the open sequence.
		CancelInvoke("PlayDD");
		CancelInvoke("PlayDelayPar");
		m_Image_circle2.gameObject.SetActive(false);
		P_AnalyticsManager.ButtonClick("behavior.signIn.Click");
		m_Image_circle2.gameObject.SetActive(false);
		StartCoroutine(ButtonOpenFunc());
	}

	/// <summary>
	/// The panel closes at once; the daily follow-up is shown only if the ad callback reports Show.
	/// </summary>
	public void PlayAd()
	{
		P_AnalyticsManager.VideoADClick(AnalyticeVideoType.SignIn);
		P_AdManager.instance.AttemptToPlayAd(PlayADCallback, AdType.SignIn);
		SetActiveState(false);
	}

	private void PlayADCallback(AdResult res)
	{
		switch(res)
        {
			case AdResult.Show:
				GlobalEvents.OnShowNext.Invoke(NextPanelType.Daily);
				break;
		}
	}


	/// <summary>
	/// Main-panel reveal: the same crediting and icon layout as LineCut, plus storing today's date
	/// as yyyyMMdd and setting the flag Init reads to choose buttons.
	/// </summary>
	IEnumerator ButtonOpenFunc()
    {
		m_currentAC.Play("Open", 0, 0);
		OpenButton.gameObject.SetActive(false);
		NextButton.gameObject.SetActive(false);
		m_Button_Next.SetActiveState(false);
		yield return new WaitForSecondsRealtime(2.2f);
		m_Button_Daily.SetActiveState(true);
		m_Box.SetActive(false);

		string today = System.DateTime.Now.ToString("yyyyMMdd");
		PlayerPrefs.SetString("DailyData", today);
		PlayerPrefs.SetString("DailyDataIs", "true");

		m_GadgetPanel.SetActive(true);
		m_Image_circle.DORotate(new Vector3(0f, 0f, 90f), 1f, RotateMode.Fast).SetLoops(-1).SetEase(Ease.Linear);
		m_GadgetPanel.transform.localScale = new Vector3(0f, 0f, 0f);
		m_GadgetPanel.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).onComplete = () =>
		{
			m_GadgetPanel.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
		};
		Transform currentItem = null;
		int childCount = m_param.gadgetList.Count;
		// Here coins are added to credits even with an empty gadget list, and the first child
		// fades in whatever the coin count.
		if (childCount == 0)
		{
			Debug.LogError("Chest Gagget Item Is Zero");
			currentItem = m_Layout[0];
			m_Layout[0].gameObject.SetActive(true);
			m_Layout[0].GetChild(0).GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutBack);
			P_GameManager.instance.m_GameData.m_NumCredits += m_param.coinCount;
		}
		else
		{
			foreach (ChestRewardConfig item in m_param.gadgetList)
			{
				switch (item.m_id)
				{
					case "900001":
						P_GadgetManager.AddGadgetCount(GadgetType.Radar, item.m_amount);
						break;
					case "900002":
						P_GadgetManager.AddGadgetCount(GadgetType.ThrusterPack, item.m_amount);
						break;
					case "900003":
						P_GadgetManager.AddGadgetCount(GadgetType.HazardRepulsorUnit, item.m_amount);
						break;
					case "900004":
						P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, item.m_amount);
						break;
					case "900005":
						P_GadgetManager.AddGadgetCount(GadgetType.ExtraGripHook, item.m_amount);
						break;
				}
				Debug.Log("<color=green>Get Award </color>" + item.m_id + "Amount:" + item.m_amount);
			}
			Debug.Log("<color=green>Get Award </color>" + m_param.coinCount );
			//金币
			if (m_param.coinCount > 0)
            {
				childCount++;
				P_GameManager.instance.m_GameData.m_NumCredits += m_param.coinCount;
			}
			m_Layout[childCount - 1].gameObject.SetActive(true);
			currentItem = m_Layout[childCount - 1];
		}

		if (currentItem != null)
		{
			var iconArr = currentItem.GetComponentsInChildren<UIGetgadgetItem>();
			int Gadgetlength = 0;
			if (m_param.coinCount > 0)
			{
				//金币
				Gadgetlength = iconArr.Length - 1;
				Sprite tempSprite = Resources.Load<Sprite>("Textures/Coin/UI_Icon_Coin");
				iconArr[Gadgetlength].SetIcon(tempSprite, m_param.coinCount);
			}
			else
			{
				Gadgetlength = iconArr.Length;
			}
			for (int i = 0; i < Gadgetlength; i++)
			{
				GadgetConfigItem temp = Global.GadgetConfig.FindGadgetById(m_param.gadgetList[i].m_id);
				iconArr[i].SetIcon(temp.Icon, m_param.gadgetList[i].m_amount, temp);
			}

			for (int i = 0; i < Gadgetlength; i++)
			{
				yield return new WaitForSecondsRealtime(0.3f);
				iconArr[i].transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
				iconArr[i].GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutBack);
				if (m_param.coinCount > 0)
				{
					//金币
					yield return new WaitForSecondsRealtime(0.3f);
					iconArr[Gadgetlength].GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutBack);
				}
			}
		}
		m_Button_Next.SetActiveStateWithFade(true);
		P_EconomyManager.instance.SendEventCreditsAwarded((long)P_GameManager.instance.m_GameData.m_NumCredits);
	}

	/// <summary>
	/// Parks the main-panel box under the helicopter without opening it: Down replays every 3 s,
	/// the glow starts after 1 s, and the Open button replaces Next until ButtonOpen runs.
	/// </summary>
	private void LineCut22()
    {
		m_Box.transform.SetParent(transform);
		m_Line1.gameObject.SetActive(false);
		m_Line2.gameObject.SetActive(false);
		m_Box.transform.localPosition = new Vector3(0f, -275f, 0f);
		m_BoxAC_Dailylogin.gameObject.transform.localPosition = new Vector3(0f, -189f, -150f);
		InvokeRepeating("PlayDD", 0f, 3f);
		m_BoxAC_Dailylogin.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		Invoke("PlayDelayPar", 1f);
		 m_Button_Next.SetActiveState(true);
		NextButton.gameObject.SetActive(false);
		OpenButton.gameObject.SetActive(true);
	}

	private void PlayDD()
    {
		m_currentAC.Play("Down", 0, 0);
	}

	private void PlayDelayPar()
    {
		// Without a particle system the glow circle is skipped as well.
		if(Daily_vfx != null)
        {
			Daily_vfx.Play();
			m_Image_circle2.gameObject.SetActive(true);
			m_Image_circle2.localScale = new Vector3(0f, 0f, 0f);
			m_Image_circle2.DOScale(2f,1f);
			m_Image_circle2.DORotate(new Vector3(0f, 0f, 180f), 3f, RotateMode.Fast).SetLoops(-1).SetEase(Ease.Linear);
		}
	}

	/// <summary>
	/// Receives animation events; only the "linecut" key is handled and any other key is ignored.
	/// </summary>
	public void OnAnimEvent(string key)
    {
		if (key == "linecut")
        {
			if (m_param.type == GadgetPanelType.Game || m_param.type == GadgetPanelType.LimitLevel)
            {
				StartCoroutine(LineCut());
			}
            else
            {
				LineCut22();
			}
		}
	}

    private void Update()
    {
		UpdateLines();
	}

	void UpdateLines()
    {
		// Nothing is drawn until Init has found both ropes.
		if (m_Line1 != null && m_Line2 != null && m_anchor1 != null && m_anchor2 != null)
        {
			UpdateLineRenderer(m_Line1, m_anchor1);
			UpdateLineRenderer(m_Line2, m_anchor2);
		}
	}

	/// <summary>
	/// Converts the world positions of the start point and the target anchor into the line's own
	/// space and writes them as its two points, so the rope follows the helicopter and box as they
	/// animate.
	/// </summary>
	void UpdateLineRenderer(LineRenderer line, GameObject target)
    {
		line.SetPosition(0, line.transform.InverseTransformPoint(m_lineStartPos.transform.position));
		line.SetPosition(1, line.transform.InverseTransformPoint(target.transform.position));
	}
}
