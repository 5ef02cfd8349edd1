/*
 * Shows a spring event panel where a collected count climbs through the configured "step"
 * thresholds, with one reward button per threshold. InitSubMenu reads the event config and its
 * stored "reward" and "collect" values. UpdateCollect turns the count into reached thresholds plus
 * a partial fraction, and RefreshDisplay maps those onto button states and a two-part progress
 * bar. ButtonReward pays the next reward, writes back the claim index and redraws. A static
 * last-shown count lets a reopened panel animate the count upward, and a countdown coroutine
 * re-runs InitSubMenu once the event starts.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISpringEvent : UIGroupSubMenu
{
    [SerializeField] private Text m_TextDate;
    [SerializeField] private Button m_BtnGo;
    [SerializeField] private Text m_TextGo;
    [SerializeField] private Button[] m_ButtonList;
    [SerializeField] private RectTransform m_RectBar1;
    [SerializeField] private RectTransform m_RectBar2;
    [SerializeField] private AnimationCurve m_progressMap;
    [SerializeField] private GameObject m_GiftGet;
    [SerializeField] private Transform m_TransGiftLight;
    [SerializeField] private GameObject[] m_GiftList;
    [SerializeField] private ParticleSystem m_particleGift;

    private EventConfigItem m_config;
    /// <summary>
    /// Number of steps, taken from m_step.Length; RefreshDisplay and ButtonReward divide by it and
    /// take remainders of the reward counts with it.
    /// </summary>
    private int m_count;
    /// <summary>
    /// Rewards claimed so far, read from and written back to the config's "reward" data;
    /// m_rewardIndex % m_count is the only button ButtonReward accepts.
    /// </summary>
    private int m_rewardIndex;
    /// <summary>
    /// Thresholds the collect count has reached, adding m_count for each full pass through the last
    /// step; never left below m_rewardIndex.
    /// </summary>
    private int m_rewardAvailable;
    /// <summary>
    /// Fraction of the step in progress that the count fills, left by the last pass of the loop in
    /// UpdateCollect and added to the bar percent.
    /// </summary>
    private float m_lastPercent;
    private int[] m_step;

    /// <summary>
    /// Display state of one reward button: only Rewardable makes it clickable, and every state but
    /// Unavailable shows the complete image.
    /// </summary>
    private enum ButtonStatus
    {
        Unavailable,
        Completed,
        Rewardable,
        Rewarded,
    }

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_ButtonList.Length; i++)
        {
            Button btn = m_ButtonList[i];
            // Copies the loop variable so each listener keeps its own index; a lambda capturing i
            // directly would see the one shared variable at its final value.
            int index = i;
            btn.onClick.AddListener(() =>
            {
                ButtonReward(btn, index);
            });
        }
    }

    protected override void InitSubMenu(object param)
    {
        m_config = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);
        // A missing or switched-off event hides the panel and closes it at the end of the frame
        // instead of drawing anything.
        if (m_config == null || m_config.Switch == false)
        {
            SetActiveState(false);
            UIRoot.CallAtNextFrame(ButtonClose, new WaitForEndOfFrame());
            return;
        }
        m_step = m_config.GetConfigValues<int>("step");

        // 等级个数不同的时候，按钮个数不足，直接关闭
        if (m_ButtonList.Length != m_step.Length)
        {
            // RefreshDisplay pairs button i with m_step[i], so unequal lengths close the panel the
            // same way.
            SetActiveState(false);
            UIRoot.CallAtNextFrame(ButtonClose, new WaitForEndOfFrame());
            return;
        }

        // 如果活动发布了
        if (m_config.TimeAwailable())
        {
            m_BtnGo.interactable = true;
            m_TextGo.text = ScriptLocalization.Get("Event_Botton_Go");
        }
        // 活动未发布
        else
        {
            m_BtnGo.interactable = false;
            // Outside the event window: after End the go text says the event is over; before Start
            // a countdown runs on it until the event opens.
            if (DateTime.Now > m_config.End)
            {
                m_TextGo.text = ScriptLocalization.Get("Event_Over");
            }
            else
            {
                StartCoroutine(CR_UpdateTimer(m_config.Start));
            }
        }

        // 领取奖励动画
        m_GiftGet.SetActive(false);

        // 活动时间
        m_TextDate.text = string.Format("{0} ~ {1}", m_config.Start.ToString("yyyy/MM/dd"), m_config.End.ToString("yyyy/MM/dd"));

        m_count = m_step.Length;

        // 刷新进度条
        m_rewardIndex = m_config.GetDataValue("reward", 0);
        int collectCount = m_config.GetDataValue("collect", 0);

        // The count animates only when a positive earlier count was shown and the new one is
        // larger; the first showing (stored -1), a zero, or an unchanged or lower count is drawn
        // at once.
        if (m_lastDisplayCollect <= 0 || m_lastDisplayCollect >= collectCount)
        {
            UpdateCollect(collectCount);
        }
        else
        {
            StartCoroutine(CR_CollectAnim(m_lastDisplayCollect, collectCount));
        }
        // Stored after the choice above, so the next opening animates from this value.
        m_lastDisplayCollect = collectCount;
        P_AnalyticsManager.SpringEventShow();
    }

    /// <summary>
    /// Static, so it outlives closing and reopening the panel and is shared by every instance of
    /// this class; -1 means nothing has been shown yet.
    /// </summary>
    static private int m_lastDisplayCollect = -1;

    /// <summary>
    /// Rewrites the go text with the remaining time once a second; when Start passes it re-runs
    /// InitSubMenu, which now enables the go button, and asks the parent UIEvent to refresh.
    /// </summary>
    private IEnumerator CR_UpdateTimer(DateTime start)
    {
        while (start > DateTime.Now)
        {
            TimeSpan delta = start - DateTime.Now;
			m_TextGo.text = P_TimerManager.GetFormatTimer(delta.TotalSeconds, false);
            yield return new WaitForSeconds(1);
        }
        InitSubMenu(null);
        var mainUI = UIRoot.FindInChild<UIEvent>();
        if (mainUI != null)
        {
            mainUI.Refresh();
        }
    }    

    private IEnumerator CR_CollectAnim(int from, int to)
    {
        // Spreads the updates over about 0.3 s: from 20 to 26 gives 0.05 s between 7 calls. to is
        // always above from here, since InitSubMenu only starts this on an increase.
        float delta = 0.3f / (to - from);
        while (from <= to)
        {
            UpdateCollect(from);
            from++;
            yield return new WaitForSeconds(delta);
        }
    }

    private void UpdateCollect(int collectCount)
    {
        m_rewardAvailable = 0;
        if (collectCount < 0) collectCount = 0;
        // The last step is one full cycle; each whole cycle in the count adds m_count reached
        // thresholds before the remainder is tested against the steps.
        int loopCount = m_step[m_step.Length - 1];

        while (collectCount >= loopCount)
        {
            collectCount -= loopCount;
            m_rewardAvailable += m_count;
        }

        int lastStep = 0;
        // Walks the gaps between steps with the remainder. Steps {10,20,30,40,50} and count 25:
        // the first gap leaves 15 (1 reached), the second leaves 5 (2 reached), the third leaves
        // -5 and stops with m_lastPercent 0.5.
        for (int i = 0; i < m_step.Length; i++)
        {
            int delta = m_step[i] - lastStep;
            m_lastPercent = (float)collectCount / delta;
            collectCount -= delta;
            if (collectCount >= 0)
            {
                m_rewardAvailable++;
            }
            else
            {
                break;
            }
            lastStep = m_step[i];
        }

        // Claimed rewards keep counting as reached even when the stored count is lower.
        if (m_rewardAvailable < m_rewardIndex)
        {
            m_rewardAvailable = m_rewardIndex;
        }
        RefreshDisplay();
    }

    private void RefreshDisplay()
    {
        float percent = 0f;
        // Quotients tell whether a full cycle is claimed or reached; remainders give the position
        // inside the cycle.
        int loopAvailable = m_rewardIndex / m_count;
        int loopCurrent = m_rewardAvailable / m_count;

        int indexAvailable = m_rewardIndex % m_count;
        int indexCurrent = m_rewardAvailable % m_count;

        // Once a full cycle is reached the bar is full and every button counts as reached: buttons
        // below the claim index show rewarded, the one at it rewardable, the rest completed.
        if (loopCurrent >= 1)
        {
            percent = 1;
            indexAvailable = m_rewardIndex;
            if (indexAvailable > m_count)
            {
                indexAvailable = m_count;
            }

            indexCurrent = m_count;
        }
        else
        {
            // Continuing the example, 2 reached plus 0.5 over 5 steps gives (2 + 0.5) / 5 = 0.5;
            // with 1 claimed, button 0 is rewarded, button 1 rewardable and buttons 2 to 4
            // unavailable.
            percent = (indexCurrent + m_lastPercent) / m_count;
        }

        for (int i = 0; i < m_ButtonList.Length; i++)
        {
            ButtonStatus status = ButtonStatus.Unavailable;
            // After all m_count rewards are claimed every button shows rewarded whatever the
            // count.
            if (loopAvailable >= 1)
            {
                status = ButtonStatus.Rewarded;
            }
            else if (i < indexCurrent)
            {
                if (i < indexAvailable)
                {
                    status = ButtonStatus.Rewarded;
                }
                else if (i == indexAvailable)
                {
                    status = ButtonStatus.Rewardable;
                }
                else
                {
                    status = ButtonStatus.Completed;
                }
            }
            UpdateButton(m_ButtonList[i], status, m_step[i]);
        }

        // The curve reshapes the linear value, then the bar is split into halves: 0.75 fills the
        // first bar fully and the second to 0.5.
        percent = m_progressMap.Evaluate(percent);
        m_RectBar1.anchorMax = new Vector2(Mathf.Clamp01(percent / 0.5f), 1);
        m_RectBar2.anchorMax = new Vector2(Mathf.Clamp01((percent - 0.5f) / 0.5f), 1);

        // Stops the looping gift-light spin; ButtonReward calls RefreshDisplay before starting a
        // new spin, so the new one survives.
        DOTween.Kill(m_TransGiftLight);
    }

    private void UpdateButton(Button btn, ButtonStatus status, int step)
    {
        GameObject obj_complete = null;
        GameObject obj_uncomplete = null;
        GameObject obj_reward = null;
        Text text_step = null;

        // Parts are found by exact child name; a child that is not there is simply skipped.
        for (int i = 0; i < btn.transform.childCount; i++)
        {
            Transform child = btn.transform.GetChild(i);
            switch (child.name)
            {
                case "Image_Uncomplete":
                    obj_uncomplete = child.gameObject;
                    break;
                case "Image_Complete":
                    obj_complete = child.gameObject;
                    break;
                case "Image_Reward":
                    obj_reward = child.gameObject;
                    break;
                case "Text_Colllect":
                    text_step = child.GetComponent<Text>();
                    break;
                default: break;
            }
        }
        if (obj_complete != null)
        {
            obj_complete.SetActive(status != ButtonStatus.Unavailable);
        }
        if (obj_uncomplete != null)
        {
            obj_uncomplete.SetActive(status == ButtonStatus.Unavailable);
        }
        if (obj_reward != null)
        {
            obj_reward.SetActive(status == ButtonStatus.Rewarded);
        }
        if (text_step != null)
        {
            text_step.text = step + string.Empty;
        }
        btn.interactable = status == ButtonStatus.Rewardable;
        UIButtonHelper helper = btn.GetComponent<UIButtonHelper>();
        if(helper!=null)
        {
            helper.SetScale(btn.interactable);
        }

        // Searches inactive children too. A non-clickable button has its clip rewound to time 0
        // and sampled, so it rests on the first frame instead of wherever it stopped.
        Animation anim = btn.GetComponentInChildren<Animation>(true);
        if (anim != null)
        {
            if (btn.interactable)
            {
                anim.enabled = true;
            }
            else
            {
                anim.enabled = false;
                anim[anim.clip.name].time = 0;
                anim.Sample();
            }
        }
    }

    private void ButtonReward(Button sender, int buttonIndex)
    {
        // Only the button for the next unclaimed reward acts; with 3 claimed and 5 steps, clicks
        // on any button but index 3 are ignored.
        int index = m_rewardIndex % m_count;
        if (index != buttonIndex)
        {
            return;
        }

        m_rewardIndex++;

        SoundManager.Instance.PlayEvent(SFXLib.FX.OpenChest, transform);

        int stepCount = index + 1;
		P_AnalyticsManager.SpringEventGetReward(index);

        // Payout by index: 50 credits, 100 credits, 3 radar gadgets, 3 inflating zorb balls, then
        // a collection entry unlock that also marks the event finished; other indices pay nothing.
        switch (index)
        {
            case 0:
                {
                    P_EconomyManager.instance.AwardCredits(50);
                    P_AnalyticsManager.TDEventRewardCoin(50);
                }
                break;
            case 1:
                {
                    P_EconomyManager.instance.AwardCredits(100);
                    P_AnalyticsManager.TDEventRewardCoin(100);
                }
                break;
            case 2:
                {
                    UserGadget gadget = P_GadgetManager.GetGadgetByType(GadgetType.Radar);
                    gadget.Count += 3;

                }
                break;
            case 3:
                {
                    UserGadget gadget = P_GadgetManager.GetGadgetByType(GadgetType.InflatingZorbBall);
                    gadget.Count += 3;
                }
                break;
            case 4:
                {
                    UICollectionScreen.UnlockEntry(CollectionTabPanelState.Human, "1000153");
                    m_config.IsFinish = true;
                }
                break;
        }

        // The claim is written back before redrawing, so the next InitSubMenu reads the new count.
        m_config.SetDataValue("reward", m_rewardIndex);
        RefreshDisplay();

        m_GiftGet.SetActive(true);
        // Turns the light once every 20 s and loops without end until the next RefreshDisplay
        // kills it.
        m_TransGiftLight.DORotate(new Vector3(0, 0, -360), 20, RotateMode.FastBeyond360).SetLoops(-1);
        // Shows only the gift for the claimed index, popping it from half size to full over 0.5 s.
        for (int i = 0; i < m_GiftList.Length; i++)
        {
            GameObject obj = m_GiftList[i];
            if (i == index)
            {
                obj.SetActive(true);
                obj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                obj.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            }
            else
            {
                obj.SetActive(false);
            }
        }
        // The particle burst is scheduled through UIRoot.CallAtNextFrame with a 0.05 s wait.
        UIRoot.CallAtNextFrame(() =>
        {
            m_particleGift.Play();
        }, new WaitForSeconds(0.05f));
    }

    /// <summary>
    /// Loads the event's target level if one is set, otherwise the last endless level; with
    /// neither, nothing loads.
    /// </summary>
    public void ButtonGo()
    {
        if (!string.IsNullOrEmpty(m_config.m_targetLevelId))
        {
            GlobalEvents.OnLoadLevelRequest(m_config.m_targetLevelId);
        }
        else
        {
            LevelData levelData = P_GameManager.instance.m_GameData.GetLastEndlessLevelData();
            if (levelData != null)
                GlobalEvents.OnLoadLevelRequest(levelData.m_LevelId);
        }
    }
}
