/*
 * Runs the daily-login reward screen. It builds one zone item for each unlocked zone that has
 * collected helpers and stacks them downward in a content panel. The first press of the collect
 * button plays the zone animations while the content scrolls down and back. The second press
 * awards the coins, restarts the DailyBonus timer and spawns a coin-flight animation. Progress is
 * tracked by m_ButtonCollectState, which moves Show, CollectAnim, Collect, Close, and Update sets
 * it back to Show once the timer completes; a watched ad doubles the reward before collection, and
 * a coroutine drains queued helper-prefab load jobs.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyLoginScreen : UIGroupSubMenu
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static AddLoadCallback depends on it being
    /// non-null to queue jobs.
    /// </summary>
    private static UIDailyLoginScreen _instance;

    /// <summary>
    /// Passed to every zone item's Init so the items can lay themselves out.
    /// </summary>
    [SerializeField]
    private UIAnchorLayoutTool m_AnchorLayoutTool;

    public GameObject m_AdsBanner;
    public Text m_CollectCoinText;
    public GameObject m_CollectStep1;
    public GameObject m_BottomTipBanner;

    [SerializeField]
    private ParticleSystem m_WinParticles;
    [SerializeField]
    private ParticleSystem m_RainingCoins;

    [SerializeField]
    private GameObject m_DailyLoginContent;
    [SerializeField]
    private GameObject m_BtnAds;
    [SerializeField]
    private GameObject m_BtnSkip;
    [SerializeField]
    private GameObject m_BannerInfo;

    [SerializeField]
    private GameObject m_ScrollViewCollectHuman;

    [SerializeField]
    private GameObject m_EableDailyLoginButtom;
    [SerializeField]
    private GameObject m_DisableDailyLoginButtom;

    /// <summary>
    /// Countdown label refreshed every frame by OnDaliyLoginCDUpdate, which null-checks it first.
    /// </summary>
    [SerializeField]
    private Text mBannerNextBounsSeconds;
    [SerializeField]
    private Text mBannerNextBounsCount;

    [SerializeField]
    private Text mBannerInfoStep1;
    [SerializeField]
    private Text mBannerDoubleCoinStep2;
    [SerializeField]
    private Text mBannerInfoStep2;

    [SerializeField]
    private Text m_DoubleCoinText;

    /// <summary>
    /// Static hooks: OnRoleJumpAction fires when coins are awarded, OnRoleShining(true) when the
    /// scroll starts, OnMoveOverAction when the scroll finishes, and OnNotificationOverAction when
    /// the push-notification dialog is confirmed or closed.
    /// </summary>
    public static System.Action OnRoleJumpAction;
    public static System.Action<bool> OnRoleShining;
    public static System.Action OnMoveOverAction;
    public static System.Action OnNotificationOverAction;

    public GameObject m_CoinTags;
    public GameObject m_ShowTxt;

    public AnimCoinTag m_AnimCoinTag;
    public RectTransform m_CoinAnimStart;
    public RectTransform m_CoinAnimEnd;

    private GameData m_gameData;

    /// <summary>
    /// Zone items in display order (descending zone ID), rebuilt on every activation; AnimtionMove
    /// pairs index i here with animDelay[i].
    /// </summary>
    private List<DailyLoginMountainZoneItem> m_ZoneItems = new List<DailyLoginMountainZoneItem>();

    public DailyLoginMountainZoneItem m_ZonePrefab;

    /// <summary>
    /// Content's resting local Y, captured in Start after ScreenAdaptation; the skip and
    /// scroll-start tweens return to it.
    /// </summary>
    private float originY;
    /// <summary>
    /// Seconds of animation per helper; a zone with 10 helpers gets a delay of 10 * 0.12 + 0.4 =
    /// 1.6 s in MoveContent.
    /// </summary>
    public static float animSpeed = 0.12f;

    /// <summary>
    /// Stays false until game data exists, so an early InitMountainZones call without data simply
    /// retries on the next call.
    /// </summary>
    private bool m_IsInit;
    public bool m_NeedToMoveContent = true;

    /// <summary>
    /// Per-zone wait between starting consecutive zone animations, filled by MoveContent and also
    /// summed to time the scroll.
    /// </summary>
    private float[] animDelay;
    private float firstDelay;

    /// <summary>
    /// m_totalRewards is the amount actually awarded and is doubled by a successful ad;
    /// m_totalRewardsShow is the running figure shown while zones animate.
    /// </summary>
    private int m_totalRewards;
    private int m_totalRewardsShow;

    /// <summary>
    /// Built once in InitMountainZones; MoveContent and UpdateDailyLoginPanel dereference it, so
    /// game data must have loaded before the screen is shown.
    /// </summary>
    private DailyLoginVO dvo;

    /// <summary>
    /// Collect-button stage: Show starts the animation, CollectAnim ignores presses during it,
    /// Collect awards coins, Close ignores presses until the timer completes.
    /// </summary>
    private enum ButtonCollectState
    {
        Show        = 0,
        CollectAnim = 1,
        Collect     = 2,
        Close       = 3
    }

    /// <summary>
    /// Zone ID to instantiated item, so later activations reuse items instead of instantiating
    /// again; Hashtable.Add throws if an ID is added twice.
    /// </summary>
    private Hashtable latestZones = new Hashtable();

    /// <summary>
    /// itemDis is the gap added after every zone but the first; itemDis0 replaces it for the single
    /// zone ID checked in the layout loops.
    /// </summary>
    private float itemDis = 64.75f;
    private float itemDis0 = 192.5f;

    /// <summary>
    /// Running downward offset; each item is placed at -beforePos after its own height and gap are
    /// added.
    /// </summary>
    private float beforePos = 0f;

    private ButtonCollectState m_ButtonCollectState;

    /**********************************/
    /** Singleton
    /**********************************/

    public static UIDailyLoginScreen Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Registers the singleton before the base class's Awake runs.
    /// </summary>
    protected override void Awake()
    {
        _instance = this;
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Zones are built when game data finishes loading; the handler is removed again in
        // OnDestroy.
        P_GameManager.OnGameDataInitialised += OnGameDataReady;

        ScreenAdaptation();

        originY = m_DailyLoginContent.transform.localPosition.y;

        // Font sizes are fixed here, overriding whatever the prefab holds.
        mBannerInfoStep1.fontSize = 42;
        mBannerInfoStep2.fontSize = 42;
        mBannerDoubleCoinStep2.fontSize = 36;

        // Prepares the AnimCoinTag pool that StartCoinAnim draws from and returns coins to.
        PoolManager.InitPool<AnimCoinTag>(m_AnimCoinTag, 10, 20);
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the countdown current and flips the button back to Show once the daily timer runs
        // out.
        OnDaliyLoginCDUpdate();
    }

    protected override void OnDestroy()
    {
        P_GameManager.OnGameDataInitialised -= OnGameDataReady;
        _instance = null;
        base.OnDestroy();
    }

    private void OnGameDataReady()
    {
        Debug.LogFormat("<color=red>-----{0}-------</color>", "OnGameDataReady");        
        // Stored before InitBaseUI, although InitMountainZones reads the same field again itself.
        m_gameData = P_GameManager.instance.m_GameData;
        InitBaseUI();
    }

    /// <summary>
    /// InitBaseUI runs first so dvo exists before UpdateDailyLoginPanel reads it. The main scene
    /// light is turned off while the screen shows and on again when it hides.
    /// </summary>
    public override void SetActiveState(bool switchOn)
    {
        InitBaseUI();

        base.SetActiveState(switchOn);

        SetMainLightSwitch(!switchOn);

        if (switchOn)
        {
            Debug.LogFormat("<color=FF4060>--------------------------- SetActiveState -----------------------------</color>");
            // Starts draining queued prefab loads; it returns at once if no job was ever queued.
            StartLoadingJob();
        }
        else
        {
            StopAllAnimInPanel();
        }

        UpdateDailyLoginPanel(switchOn);        
    }

    void SetMainLightSwitch(bool flag)
    {
        SceneVisuals.MainLightSwitch = flag;
    }

    private bool AdAvailabled
    {
        get
        {
            return P_AdManager.AreRewardedAdsAvailable;
        }
    }

    /// <summary>
    /// Stops the coroutines started by name, turns off every zone's group animation, then completes
    /// and clears every DOTween tween in the game, not only this panel's.
    /// </summary>
    public void StopAllAnimInPanel()
    {
        StopCoroutine("OnMoveContent");
        StopCoroutine("AnimtionMove");
        StopCoroutine("StartCoinAnim");
        for (int i = 0; i < m_ZoneItems.Count; i++)
        {
            m_ZoneItems[i].UpdateZoneGroupAnim(false);
        }

        DOTween.CompleteAll();
        DOTween.ClearCachedTweens();
        DOTween.Clear();
    }

    /// <summary>
    /// Jumps straight to the collect stage. It shows the ad button or the banner depending on ad
    /// availability, displays the full reward, finishes each zone's animation and sets state
    /// Collect.
    /// </summary>
    public void ButtonSkip()
    {
        P_AnalyticsManager.instance.CustomEvent("ButtonDailyAnimSkip");
        P_AnalyticsManager.ButtonClick("behavior.contribution.Skip");

        WithAds(AdAvailabled);

        m_BtnSkip.SetActive(false);
        m_BannerInfo.SetActive(true);
        StopAllAnimInPanel();
        SetRewordTxt();

        // Created after StopAllAnimInPanel so the global DOTween clear does not remove this
        // return-to-origin tween.
        Sequence seqInit = DOTween.Sequence();
        seqInit.Append(m_DailyLoginContent.transform.DOLocalMoveY(originY, 0.45f));

        if (m_ZoneItems == null)
        {
            return;
        }

        for (int i = 0; i < m_ZoneItems.Count; i++)
        {
            m_ZoneItems[i].SkipZoneSkipAnim();
        }
        m_ButtonCollectState = ButtonCollectState.Collect;
    }

    /// <summary>
    /// Uses the same zone filter and descending sort as the layout code so animDelay[i] lines up
    /// with m_ZoneItems[i]. It does nothing when m_NeedToMoveContent is false.
    /// </summary>
    private void MoveContent()
    {
        if (!m_NeedToMoveContent)
        {
            return;
        }
        List<DailyLoginZoneVO> zones = new List<DailyLoginZoneVO>();
        for (int a = 0; a < dvo.GetUnlockZones().Count; a++)
        {
            ZoneData thisZone = P_GameManager.instance.m_GameData.m_Zones[dvo.GetUnlockZones()[a].ID.ToString()];
            if (thisZone.GetHelperCollected() > 0)
            {
                zones.Add(dvo.GetUnlockZones()[a]);
            }
        }

        zones = zones.OrderByDescending(o => o.ID).ToList();

        animDelay = new float[zones.Count];
        for (int i = 0; i < zones.Count; i++)
        {
            ZoneData thisZone = P_GameManager.instance.m_GameData.m_Zones[zones[i].ID.ToString()];
            // Example: zones with helper totals 8 and 5, the first having collected 3, give
            // animDelay = [0.76, 1.0] and firstDelay = 0.36, because index 0 is overwritten below.
            animDelay[i] = thisZone.GetHelperTotal() * animSpeed + 0.4f;
            if (i == 0)
            {
                firstDelay = thisZone.GetHelperCollected() * animSpeed;
            }
        }
        if (zones.Count > 0)
        {
            // The top zone's delay is based on collected helpers rather than the total.
            animDelay[0] = firstDelay + 0.4f;
        }

        // Started by name so StopAllAnimInPanel can stop them by name.
        StartCoroutine("OnMoveContent");
        StartCoroutine("AnimtionMove");
    }

    /// <summary>
    /// Starts each zone's group animation in turn, waiting that zone's delay; zones beyond
    /// animDelay's length get one frame each.
    /// </summary>
    private IEnumerator AnimtionMove()
    {
        for (int i = 0; i < m_ZoneItems.Count; i++)
        {
            m_ZoneItems[i].UpdateZoneGroupAnim(true);
            if (i < animDelay.Length)
            {
                yield return new WaitForSeconds(animDelay[i]);
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Returns the content to originY and raises OnRoleShining(true). With more than one zone it
    /// waits firstDelay, scrolls down linearly, pauses 0.5 s, returns in 0.2 s and then calls
    /// MoveCallback; otherwise it calls MoveCallback after firstDelay.
    /// </summary>
    IEnumerator OnMoveContent()
    {
        Sequence seqInit = DOTween.Sequence();
        seqInit.Append(m_DailyLoginContent.transform.DOLocalMoveY(originY, 0.45f));

        if (OnRoleShining != null)
        {
            OnRoleShining(true);
        }

        if (m_ZoneItems.Count > 1)
        {
            yield return new WaitForSeconds(firstDelay);
            // Read after the wait, so it is wherever the 0.45 s return tween has placed the
            // content.
            float y_origin = m_DailyLoginContent.transform.localPosition.y;
            float y = m_DailyLoginContent.GetComponent<RectTransform>().sizeDelta.y;
            // Target Y comes from the content height; a height of 2000 gives 2000 - 1334 + 125 +
            // 560 = 1351.
            y = y - 1334f + 125 + 560;

            // Scroll time is each delay plus 0.5 s; delays [0.76, 1.0] give 0.76 + 0.5 + 1.0 + 0.5
            // = 2.76 s.
            float timeMove = 0f;
            for (int i = 0; i < animDelay.Length; i++)
            {
                timeMove += animDelay[i] + 0.5f;
            }

            Sequence seq = DOTween.Sequence();
            // Append returns the Sequence, so Linear easing is set on the sequence as a whole.
            seq.Append(m_DailyLoginContent.transform.DOLocalMoveY(y, timeMove)).SetEase(Ease.Linear)
                .AppendInterval(.5f)
                .Append(m_DailyLoginContent.transform.DOLocalMoveY(y_origin, .2f))
                .AppendCallback(MoveCallback);
        }
        else
        {
            yield return new WaitForSeconds(firstDelay);
            MoveCallback();
        }

        yield return null;
    }

    /// <summary>
    /// End of the animation: the skip button hides, the info banner and the ad offer show,
    /// listeners are told, and the next press awards coins.
    /// </summary>
    void MoveCallback()
    {
        m_BtnSkip.SetActive(false);
        m_BannerInfo.SetActive(true);
        WithAds(AdAvailabled);
        if (OnMoveOverAction != null)
        {
            OnMoveOverAction.Invoke();
        }
        m_ButtonCollectState = ButtonCollectState.Collect;
    }

    /// <summary>
    /// Registers with UIRoot on every call, but zones are only built the first time.
    /// </summary>
    private void InitBaseUI()
    {
        UIRoot.SetupDailyLoginScreen(this);

        InitMountainZones();
    }

    private void InitMountainZones()
    {
        if (m_IsInit)
        {
            return;
        }
        m_gameData = P_GameManager.instance.m_GameData;

        // Grab game data
        GameData aGameData = m_gameData;
        if (aGameData == null)
        {
            Debug.LogFormat("<color=red>----- UIDailyLoginScreen Load GameData failed</color>");
            return;
        }
        // Set only after game data is confirmed, so a call made before data exists does not block
        // the later build.
        m_IsInit = true;

        dvo = DailyLoginVO.Build(aGameData);
        m_totalRewards = dvo.m_totalRewards;

        // Get unlocked peak title and image
        Sprite titleSprite = dvo.UnlockedPeakTitleImage;
        string titleName = dvo.UnlockedPeakName;

        List<DailyLoginZoneVO> zones = new List<DailyLoginZoneVO>();

        for (int a = 0; a < dvo.GetUnlockZones().Count; a++)
        {
            ZoneData thisZone = P_GameManager.instance.m_GameData.m_Zones[dvo.GetUnlockZones()[a].ID.ToString()];
            if (thisZone.GetHelperCollected() > 0)
            {
                zones.Add(dvo.GetUnlockZones()[a]);
            }
        }
        Debug.LogFormat("<color=blue>>>>>>>>zones.Count:{0}  </color>", zones.Count);

        InitRewordTxt();

        zones = zones.OrderByDescending(o => o.ID).ToList();

        m_ZoneItems.Clear();

        for (int i = 0; i < zones.Count; i++)
        {
            List<DailyLoginGroupVO> groups = zones[i].m_groups;
            Sprite titleImage = zones[i].TitleImage;
            string titleNameZone = zones[i].Name;
            string thisId = zones[i].ID.ToString();

            DailyLoginMountainZoneItem zoneItem = Instantiate(m_ZonePrefab);
            zoneItem.transform.SetParent(m_DailyLoginContent.transform);
            zoneItem.transform.localScale = Vector3.one;

            // Cached by ID so UpdateDailyLoginPanel can reuse this item.
            latestZones.Add(zones[i].ID, zoneItem);

            zoneItem.Init(groups, thisId, titleImage, titleNameZone, m_AnchorLayoutTool);

            // Stacking example: heights 300 then 400 with no special ID put the first item at -300
            // and the second at -(300 + 400 + 64.75) = -764.75.
            float zoneHeight = zoneItem.GetComponent<RectTransform>().sizeDelta.y;

            beforePos = beforePos + zoneHeight;

            // This zone gets itemDis0 even when it is first; other zones get itemDis only from the
            // second onward.
            if (zones[i].ID == 1001)
            {
                beforePos = beforePos + itemDis0;
            }
            else if (i != 0)
            {
                beforePos = beforePos + itemDis;
            }

            float y = zoneItem.transform.localPosition.y;
            Vector3 newPos = new Vector3(0, -beforePos, 0);
            zoneItem.transform.localPosition = newPos;

            m_ZoneItems.Add(zoneItem);
        }

        RectTransform rect = m_DailyLoginContent.GetComponent<RectTransform>();

        float width = rect.sizeDelta.x;
        // Content height follows the final offset: 764.75 - 410 + 724 = 1078.75, plus 210 when
        // IsPad is true.
        float height = beforePos - 410f + 724f;
        if (IsPad())
        {
            height += 210f;
        }
        rect.sizeDelta = new Vector2(width, height);
        // Shows the step-1 hint and hides the ad banner and ad button until the animation ends.
        ShowCollectBtn(false);

        m_BtnSkip.SetActive(false);
        m_BannerInfo.SetActive(true);

        // Check if there is any helpers resource want to load
        CheckRemainPrefabLoadjob();
    }


    /// <summary>
    /// Sets the collect button from the timer: completed gives Show with the button enabled,
    /// otherwise Close with the disabled button.
    /// </summary>
    void UpdateDailyData()
    {
        if (P_TimerManager.IsTimerCompleted(TimerType.DailyBonus))
        {
            m_BottomTipBanner.SetActive(true);
            m_EableDailyLoginButtom.SetActive(true);
            m_DisableDailyLoginButtom.SetActive(false);
            m_CoinTags.SetActive(false);
            m_ShowTxt.SetActive(true);
            m_ButtonCollectState = ButtonCollectState.Show;
        }
        else
        {
            m_BottomTipBanner.SetActive(false);
            m_EableDailyLoginButtom.SetActive(false);
            m_DisableDailyLoginButtom.SetActive(true);
            m_ButtonCollectState = ButtonCollectState.Close;
        }
    }

    /// <summary>
    /// On show, the layout is recomputed from zero, reusing cached items and instantiating any
    /// newly qualifying zones. On both show and hide, each zone is updated and the button state is
    /// refreshed from the timer.
    /// </summary>
    private void UpdateDailyLoginPanel(bool switchOn)
    {
        // Only reinitialise the Daily Login screen if it IS being switched on
        if (switchOn)
        {
            List<DailyLoginZoneVO> zones = new List<DailyLoginZoneVO>();

            for (int c = 0; c < dvo.GetUnlockZones().Count; c++)
            {
                ZoneData thisZone = P_GameManager.instance.m_GameData.m_Zones[dvo.GetUnlockZones()[c].ID.ToString()];
                if (thisZone.GetHelperCollected() > 0)
                {
                    zones.Add(dvo.GetUnlockZones()[c]);
                }
            }
            zones = zones.OrderByDescending(o => o.ID).ToList();

            // Reset so positions are recomputed from the top rather than added to the previous
            // layout.
            beforePos = 0f;
            InitRewordTxt();
            ShowCollectBtn(false);

            // Only the list is cleared; items stay alive in latestZones and under the content.
            m_ZoneItems.Clear();
            for (int i = 0; i < zones.Count; i++)
            {
                DailyLoginMountainZoneItem zoneItem = null;
                if (!latestZones.Contains(zones[i].ID))
                {
                    List<DailyLoginGroupVO> groups = zones[i].m_groups;
                    Sprite titleImage = zones[i].TitleImage;
                    string titleNameZone = zones[i].Name;
                    string thisId = zones[i].ID.ToString();

                    zoneItem = Instantiate(m_ZonePrefab);
                    zoneItem.transform.SetParent(m_DailyLoginContent.transform);
                    zoneItem.transform.localScale = Vector3.one;

                    zoneItem.Init(groups, thisId, titleImage, titleNameZone, m_AnchorLayoutTool);
                    latestZones.Add(zones[i].ID, zoneItem);
                }
                else
                {
                    zoneItem = (DailyLoginMountainZoneItem)latestZones[zones[i].ID];
                }

                float zoneHeight = zoneItem.GetComponent<RectTransform>().sizeDelta.y;
                beforePos = beforePos + zoneHeight;

                if (zones[i].ID == 10001)
                {
                    beforePos = beforePos + itemDis0;
                }
                else if (i != 0)
                {
                    beforePos = beforePos + itemDis;
                }

                float y = zoneItem.transform.localPosition.y;
                Vector3 newPos = new Vector3(0, -beforePos, 0);
                zoneItem.transform.localPosition = newPos;

                m_ZoneItems.Add(zoneItem);
            }

            RectTransform rect = m_DailyLoginContent.GetComponent<RectTransform>();

            float width = rect.sizeDelta.x;
            float height = beforePos - 410f + 724f;
            if (IsPad())
            {
                height += 210f;
            }
            rect.sizeDelta = new Vector2(width, height);

            // Check if there is any helpers resource want to load
            CheckRemainPrefabLoadjob();

            // Restores the base reward from dvo, which was built once at init, dropping any
            // doubling from an earlier showing.
            m_totalRewards = dvo.m_totalRewards;
            mBannerNextBounsCount.text = string.Format("{0}", m_totalRewards);
        }

        if (m_ZoneItems == null)
        {
            return;
        }

        for (int i = 0; i < m_ZoneItems.Count; i++)
        {
            m_ZoneItems[i].UpdateZone(switchOn);
        }

        m_BtnSkip.SetActive(false);
        m_BannerInfo.SetActive(true);
        UpdateDailyData();
    }

    /// <summary>
    /// Two-press flow: Show starts the animation, Collect awards coins. Presses in CollectAnim or
    /// Close fall through the switch, so taps during the animation or the cooldown do nothing.
    /// </summary>
    public void ButtonCollect()
    {
        switch (m_ButtonCollectState)
        {
            case ButtonCollectState.Show:
                m_ButtonCollectState = ButtonCollectState.CollectAnim;
                ButtonCollectShowFun();
                P_AnalyticsManager.ButtonClick("behavior.contribution.Click");
                break;
            case ButtonCollectState.Collect:
                ButtonCollectAddCoinFun();
                SoundManager.Instance.PlayOneShotSound(SFXLib.Music.StingerCollectDailyLogin, this.transform);
                P_AnalyticsManager.ButtonClick("behavior.contribution.Confirm");
                break;
        }
    }

    /// <summary>
    /// Hides the tip text, shows the coin tags, starts the animation and offers Skip in place of
    /// the info banner.
    /// </summary>
    void ButtonCollectShowFun()
    {
        m_CoinTags.SetActive(true);
        m_ShowTxt.SetActive(false);
        MoveContent();

        m_BtnSkip.SetActive(true);
        m_BannerInfo.SetActive(false);
    }

    /// <summary>
    /// Spawns up to 28 pooled coins 0.02 s apart, about 0.56 s in all, then disables the collect
    /// button. After 1.5 s it handles the push-notification prompt.
    /// </summary>
    IEnumerator StartCoinAnim()
    {
        int num = 28;
        List<AnimCoinTag> animTags = new List<AnimCoinTag>();
        float scale = 10f;
        while (num > 0)
        {
            AnimCoinTag tag = PoolManager.GetPoolObject<AnimCoinTag>(m_AnimCoinTag, transform);
            if (tag != null)
            {
                // With scale 10 the random offset spans x -40..20, y 0..60 and z -20..0 in the
                // panel's local units.
                Vector3 vec = new Vector3(Random.Range(-4 * scale, 2 * scale), Random.Range(0 * scale, 6 * scale), -Random.Range(0 * scale, 2 * scale));
                tag.transform.localScale = Vector3.one;
                tag.GetComponent<RectTransform>().position = m_CoinAnimStart.position;
                // Start and end anchors are converted into this panel's local space; each coin
                // goes back to the pool when its flight completes.
                tag.StartAnimRand(transform.InverseTransformPoint(m_CoinAnimStart.position) + vec, 0.1f, transform.InverseTransformPoint(m_CoinAnimEnd.position), 1.4f, () =>
                 {
                     PoolManager.RepoolObject(m_AnimCoinTag, ref tag);
                 });
                animTags.Add(tag);
            }

            num--;
            yield return new WaitForSeconds(0.02f);
        }

        m_BottomTipBanner.SetActive(false);
        m_EableDailyLoginButtom.SetActive(false);
        m_DisableDailyLoginButtom.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // Key value 0 means never asked: it is set to 1 and the dialog shows; confirming sets 2
        // and schedules the notice. Values of 2 or more schedule it on every collect; 1 schedules
        // nothing.
        if (PlayerPrefs.GetInt("PushNotification_Confirm", 0) <= 0)
        {
            PlayerPrefs.SetInt("PushNotification_Confirm", 1);
            UIRoot.ShowSubMenu<UIMessageBox>(new UIMessageBox.MessageParam()
            {
                type = UIMessageBox.MessageType.Message,
                message = ScriptLocalization.Get("PushNotification_Confirm"),
                button1Callback = () => 
                {
                    PlayerPrefs.SetInt("PushNotification_Confirm", 2);

                    int leftTime = P_TimerManager.TimerLeftTime(TimerType.DailyBonus);

                    // Schedules the reminder for the time left on the freshly restarted DailyBonus
                    // timer.
                    P_Yodo1SDKManager.GetInstance().PushDailyLoginNotification(leftTime);
                    if (OnNotificationOverAction != null)
                    {
                        OnNotificationOverAction();
                    }

                },
                closeCallback = () => 
                {
                    if (OnNotificationOverAction != null)
                    {
                        OnNotificationOverAction();
                    }
                } }, false);
            // Saves the value 1 at once, so the prompt is not shown again even if the app quits
            // before the dialog is answered.
            PlayerPrefs.Save();
        }
        else if (PlayerPrefs.GetInt("PushNotification_Confirm", 0) >= 2)
        {
            int leftTime = P_TimerManager.TimerLeftTime(TimerType.DailyBonus);
            P_Yodo1SDKManager.GetInstance().PushDailyLoginNotification(leftTime);

        }
    }

    /// <summary>
    /// State becomes Close first so further presses are ignored. The timer restarts, data is saved,
    /// and analytics splits the coins: base 100 doubled to 200 logs 100 as DailyBonus and 100 as
    /// ADRewards.
    /// </summary>
    void ButtonCollectAddCoinFun()
    {
        m_ButtonCollectState = ButtonCollectState.Close;
        P_EconomyManager.instance.AwardCredits(m_totalRewards, true);
        P_AnalyticsManager.instance.CustomEvent("GetDailyLoginBounce");
        P_TimerManager.StartTimer(TimerType.DailyBonus);
        P_GameManager.instance.SaveAllDataRequest();
        P_AnalyticsManager.TDGetCoin(dvo.m_totalRewards, P_AnalyticsManager.GetCoinReason.DailyBonus);
        if (m_totalRewards > dvo.m_totalRewards)
        {
            P_AnalyticsManager.TDGetCoin(m_totalRewards - dvo.m_totalRewards, P_AnalyticsManager.GetCoinReason.ADRewards);
        }

        if (OnRoleJumpAction != null)
        {
            OnRoleJumpAction.Invoke();
        }
        PlayWinParticles();
        // Particles are stopped four seconds later through Invoke by method name.
        Invoke("StopWinParticles", 4);

        StartCoroutine(StartCoinAnim());
    }

    public void ButtonAds()
    {
        P_AnalyticsManager.instance.CustomEvent("AdsForDouble");
        P_AnalyticsManager.VideoADClick(AnalyticeVideoType.DoubleCoins);
        // The outcome is handled by OnAdCoinsMultipliedHandler.
        P_AdManager.instance.AttemptToPlayAd(OnAdCoinsMultipliedHandler, AdType.CoinsMultiplied);
    }

    /// <summary>
    /// Only SUCCEEDED doubles the reward; any other result leaves it and the ad button unchanged.
    /// </summary>
    void OnAdCoinsMultipliedHandler(AdResult res)
    {
        if (res == AdResult.SUCCEEDED)
        {
            P_AnalyticsManager.instance.CustomEvent("AdsForDoubleSuccess");
            m_totalRewards *= 2;
            Debug.LogFormat("<color=red>------m_totalRewards: {0}--------</color>", m_totalRewards);

            SetRewordTxt();
            // Hides the ad button so the reward cannot be doubled again from this view.
            WithAds(false);
        }
    }

    /// <summary>
    /// Shows the full reward at once, replacing the running animated count.
    /// </summary>
    private void SetRewordTxt()
    {
        m_CollectCoinText.text = string.Format("{0}", m_totalRewards);
    }

    /// <summary>
    /// Zeroes the running count before zone animations add to it.
    /// </summary>
    private void InitRewordTxt()
    {
        m_totalRewardsShow = 0;
        m_CollectCoinText.text = string.Format("{0}", 0);
    }

    /// <summary>
    /// Adds to the running count shown during animation; it does not change the amount awarded.
    /// </summary>
    public void SetRewordTxt(int addValue)
    {
        m_totalRewardsShow += addValue;
        m_CollectCoinText.text = string.Format("{0}", m_totalRewardsShow);
    }

    /// <summary>
    /// When true, shows the ad button and hides the ad banner; when false, also hides the bottom
    /// tip. In both cases it shows the doubled amount and hides the step-1 hint.
    /// </summary>
    void WithAds(bool v)
    {
        if (!v)
        {
            m_BottomTipBanner.SetActive(v);
        }        
        
        m_AdsBanner.gameObject.SetActive(!v);
        m_BtnAds.gameObject.SetActive(v);
        P_AnalyticsManager.VideoADShow(AnalyticeVideoType.DoubleCoins);
        m_DoubleCoinText.text = string.Format("{0}", m_totalRewards * 2);
        m_CollectStep1.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the ad banner and ad button together, with the step-1 hint doing the
    /// opposite.
    /// </summary>
    void ShowCollectBtn(bool v)
    {
        m_CollectStep1.SetActive(!v);
        m_AdsBanner.gameObject.SetActive(v);
        m_BtnAds.gameObject.SetActive(v);
    }

    public void PlayWinParticles()
    {
        m_WinParticles.Play();
    }

    public void StopWinParticles()
    {
        m_WinParticles.Stop();
    }

    public void PlayRainingCoins()
    {
        m_RainingCoins.Play();
    }

    public void StopRainingCoins()
    {
        m_RainingCoins.Stop();
    }

    /// <summary>
    /// Finishes and kills every DOTween tween, then puts the content at local Y 0 so the next
    /// opening starts from the top.
    /// </summary>
    protected override void OnPreSubMenuClose()
    {
        DOTween.CompleteAll();
        DOTween.ClearCachedTweens();
        DOTween.Clear();
        DOTween.KillAll();

        //using vertical group layout will caused wrong!!!
        Vector3 localPos = m_DailyLoginContent.transform.localPosition;
        localPos = new Vector3(localPos.x, 0, localPos.z);
        m_DailyLoginContent.transform.localPosition = localPos;
    }


    /// <summary>
    /// Only on IsPad ratios, moves the helper scroll view down 199.5 units and scales it by 1.3.
    /// </summary>
    void ScreenAdaptation()
    {
        if (!IsPad())
        {
            return;
        }

        if (m_ScrollViewCollectHuman == null)
        {
            return;
        }

        Vector3 locaPos = m_ScrollViewCollectHuman.transform.localPosition;
        locaPos = new Vector3(locaPos.x, locaPos.y - 199.5f, locaPos.z);
        m_ScrollViewCollectHuman.transform.localPosition = locaPos;

        float x = 1.3f;
        float y = 1.3f;
        float z = 1.3f;
        Vector3 scale = new Vector3(x, y, z);
        m_ScrollViewCollectHuman.GetComponent<RectTransform>().localScale = scale;
    }

    /// <summary>
    /// Width over height above 0.7 counts as a pad: 750x1334 gives 0.56 (false), 1536x2048 gives
    /// 0.75 (true). It logs on every call.
    /// </summary>
    public static bool IsPad()
    {
        float ratro = (float)Screen.width / Screen.height;
        Debug.LogFormat(">>>>>>> Ratro: " + ratro);
        if (ratro > 0.7f)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// While the DailyBonus timer runs, the label shows the formatted time left; a zero reading
    /// with the timer incomplete is only logged.
    /// </summary>
    public void OnDaliyLoginCDUpdate()
    {
        if (mBannerNextBounsSeconds != null)
        {
            if (P_TimerManager.IsTimerCompleted(TimerType.DailyBonus) == false)
            {
                int time = P_TimerManager.TimerLeftTime(TimerType.DailyBonus);
                if (time > 0)
                {
                    mBannerNextBounsSeconds.text = P_TimerManager.GetButtonFormatTimer(time, true);
                }
                else
                {
                    Debug.LogError("===============IsTimerCompleted==============");
                }
            }
        }

        // Only switches from Close, so an animation or pending collect in progress is not
        // interrupted.
        if (P_TimerManager.IsTimerCompleted(TimerType.DailyBonus) && m_ButtonCollectState == ButtonCollectState.Close)
        {
            m_BottomTipBanner.SetActive(true);
            m_EableDailyLoginButtom.SetActive(true);
            m_DisableDailyLoginButtom.SetActive(false);
            m_CoinTags.SetActive(false);
            m_ShowTxt.SetActive(true);
            m_ButtonCollectState = ButtonCollectState.Show;
        }
    }

    #region PrefabLoading

    /// <summary>
    /// Static entry point for queuing helper prefab loads; with no live screen the request is only
    /// logged and dropped.
    /// </summary>
    public static void AddLoadCallback(string id, System.Action<string, GameObject> onLoadComplete)
    {
        if (Instance != null)
        {
            Instance.AddPrefabLoadJob(id, onLoadComplete);
        }
        else
        {
            Debug.LogError("AddLoadCallback Fail!!");
        }
    }

    Queue<string> m_loadQueue;

    /// <summary>
    /// Queue and callback map are created lazily on the first request.
    /// </summary>
    void AddPrefabLoadJob(string id, System.Action<string, GameObject> onLoadComplete)
    {
        if (m_loadQueue == null)
        {
            m_loadQueue = new Queue<string>();
        }

        if (m_jobDict == null)
        {
            m_jobDict = new Dictionary<string, System.Action<string, GameObject>>();
        }

        // An ID already waiting is ignored, keeping its first callback.
        if (!m_loadQueue.Contains(id))
        {
            m_loadQueue.Enqueue(id);
            m_jobDict[id] = onLoadComplete;
        }
    }

    /// <summary>
    /// With pending jobs, starts the loader unless it is already running; with none, dismisses the
    /// UI loading screen if it is showing.
    /// </summary>
    void CheckRemainPrefabLoadjob()
    {
        if (m_loadQueue != null && m_jobDict != null && m_loadQueue.Count > 0)
        {
            if (!m_isOnLoading)
            {
                StartLoadingJob();
            }
        }
        else
        {
            if (UIRoot.IsInLoading)
            {
                UIRoot.LoadingScreenOut(false);
            }
        }
    }

    Dictionary<string, System.Action<string, GameObject>> m_jobDict;
    /// <summary>
    /// Set true when loading starts; StopLoadingJob sets it false.
    /// </summary>
    bool m_isOnLoading;



    void StartLoadingJob()
    {
        if (m_loadQueue == null)
        {
            return;
        }
        m_isOnLoading = true;
        StartCoroutine("OnLoadingJob");
    }

    /// <summary>
    /// Waits one frame, then for each queued ID looks up its callback and member config and hands
    /// the callback a new instance of the model prefab, yielding a frame per item. Afterwards it
    /// keeps any loading screen up for at least 0.8 s from the start before dismissing it.
    /// </summary>
    IEnumerator OnLoadingJob()
    {
        // Unscaled time, so the minimum loading-screen time is unaffected by Time.timeScale.
        float t1 = Time.unscaledTime;
        yield return null;
        while (m_loadQueue.Count > 0)
        {
            string id = m_loadQueue.Dequeue();
            System.Action<string, GameObject> callback = null;

            if (m_jobDict != null)
            {
                m_jobDict.TryGetValue(id, out callback);
            }

            MemberConfigItem cfg = Global.MemberConfig.FindItemById(id);

            if (cfg != null)
            {
                if (!cfg.IsModelPrefabReady)
                {
                    if (cfg.ModelPrefab)
                    {                        
                    }

                    // Gives an extra frame when the config reports its model prefab not yet ready.
                    yield return null;
                }

                if (callback != null)
                {
                    callback(id, Instantiate(cfg.ModelPrefab));
                    yield return null;
                }
            }
            else
            {
                Debug.LogError(">>> Find Member config fail !!!!");
            }
        }

        if (UIRoot.IsInLoading)
        {
            while (Time.unscaledTime - t1 < 0.8f)
            {
                yield return null;
            }

            UIRoot.LoadingScreenOut(true);
        }
    }

    /// <summary>
    /// Stops the coroutine, discards every pending job and callback, and dismisses the loading
    /// screen.
    /// </summary>
    void StopLoadingJob()
    {
        m_isOnLoading = false;
        StopCoroutine("OnLoadingJob");
        m_loadQueue.Clear();
        m_jobDict.Clear();
        UIRoot.LoadingScreenOut(true);
    }

    #endregion PrefabLoading

    public override void ButtonClose()
    {
        base.ButtonClose();

        // The cancel click is logged after the base close has run.
        P_AnalyticsManager.ButtonClick("behavior.contribution.Cancel");
    }
}
