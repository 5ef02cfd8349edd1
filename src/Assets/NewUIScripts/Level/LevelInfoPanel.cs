/*
 * Drives one level's button on the map. IntialisePanel loads the level's data and the data of the
 * level it requires, builds a star-rating widget under the icon anchor, and shows parts of the
 * button according to the level's status. SetVisibilityOfEachComponent turns a status into visible
 * groups and an icon, and RefreshColor turns it into a button style, scale and highlight. The
 * global level-select and level-unlock events, subscribed only while the panel is enabled, drive
 * the selection highlight and a delayed unlock animation. A star-completion animation is armed by
 * PreparePlayLevelCompletedAnim and starts on the next OnEnable. The static m_AnimPanel blocks
 * clicks on every panel while it is set, and while it is set a level-select event highlights only
 * the animating panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class LevelInfoPanel : UIGroup
{
    /// <summary>
    /// Instantiated in IntialisePanel and null until then, so drawing and animation code must not
    /// run before initialisation.
    /// </summary>
    private LevelStarRating m_StarRatingPanel;

    [SerializeField]
    private LevelStarRating m_Prefab_StarRatingPanel;

    [SerializeField]
    private ParticleSystem m_LevelUnlockedParticleAnim;

    [SerializeField]
    private Transform m_AnchorIcon;

    [SerializeField]
    private UIGroup m_UIGroupLevelCompleted;

    [SerializeField]
    private UIGroup m_UIGroupNormalButton;

    [SerializeField]
    private UIGroup m_UIGroupEndlessButton;

    [SerializeField]
    private Image m_IconDefault;

    [SerializeField]
    private UIGroup m_UIGroupLevelSelector;

    [SerializeField]
    private UIGroup m_UIGroupUnlockCoin;

    [SerializeField]
    private Text m_TextUnlockCoin;

    [SerializeField]
    private UIGroup m_UIGroupUnlockCoin2;

    [SerializeField]
    private Text m_TextUnlockCoin2;

    [SerializeField]
    private Sprite m_SpriteLocked;

    [SerializeField]
    private Sprite m_SpriteSearch;

    [SerializeField]
    private Sprite m_SpriteEndLess;

    [SerializeField]
    private UIStyler m_ButtonStyler;


    [SerializeField]
    private List<Image> m_SelectBorders;

    [SerializeField]
    private Button m_ButtonSelecter;

    [SerializeField]
    private Image m_ImageNormal;

    [SerializeField]
    private Image m_ImageEndless;

    [SerializeField]
    private Image m_ImageCloud;

    /// <summary>
    /// One entry is picked at random for a Hidden level, so the list needs at least one sprite
    /// before any level can be shown as Hidden.
    /// </summary>
    [SerializeField]
    private List<Sprite> m_RandomClouds;

    [SerializeField]
    private GameObject m_TutorialImage;

    [SerializeField]
    private Animation m_AniIcon;

    [SerializeField]
    private Image m_ImageComplete;


    //Variables
    private LevelData m_LevelData;
    /// <summary>
    /// Data for the level named by requireLevelId. Null is treated as the level having no
    /// prerequisite.
    /// </summary>
    private LevelData m_RequireLevelData;

    /// <summary>
    /// Set by PreparePlayLevelCompletedAnim. The coroutine starts on the next OnEnable, not at
    /// once.
    /// </summary>
    private bool m_WaitForCompleteAnim;
    /// <summary>
    /// True while CR_PlayCompletedAnim runs. OnDisable checks it and, if the animation was cut
    /// short, jumps straight to the final star state.
    /// </summary>
    private bool m_PlayingCompleteAnim;
    /// <summary>
    /// Set from the unlock event until its delayed handler runs. PlayUnlockAni does nothing while
    /// it is set.
    /// </summary>
    private bool m_WaitForUnlockAnim;

    /// <summary>
    /// Static, so all panels share it. It is non-null from the moment a panel arms its completion
    /// animation until that animation ends or the panel is disabled.
    /// </summary>
    private static LevelInfoPanel m_AnimPanel;
    /// <summary>
    /// The status the visuals currently show, which can differ from m_LevelData.m_Status, for
    /// example Locked drawn for a newly playable level. RefreshColor styles from this value.
    /// </summary>
    private LevelStatus m_DisplayLevelStatus;
    private float m_lastClickTime;

    //Init Functions
    protected override void Awake()
    {
        base.Awake();
        Util.WarnIfObjectNull(() => m_Prefab_StarRatingPanel);
        Util.WarnIfObjectNull(() => m_UIGroupLevelCompleted);
        Util.WarnIfObjectNull(() => m_UIGroupLevelSelector);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        GlobalEvents.OnLevelSelect += OnLevelSelect;
      
        GlobalEvents.OnLevelUnlocked += OnLevelUnlocked;

        // An animation already in progress must not be started a second time.
        if (m_PlayingCompleteAnim)
        {
            return;
        }
        if (m_WaitForCompleteAnim)
        {
            // The flag is cleared before starting, so enabling the panel again cannot launch a
            // second coroutine.
            m_WaitForCompleteAnim = false;
            StartCoroutine(CR_PlayCompletedAnim());
        }
    }

    protected override void OnDisable()
    {
        GlobalEvents.OnLevelSelect -= OnLevelSelect;
        GlobalEvents.OnLevelUnlocked -= OnLevelUnlocked;
        // If the panel is disabled mid-animation, the result is applied at once: the new rating is
        // stored and saved, the final stars are shown, and m_AnimPanel is released so clicks work
        // again.
        if(m_PlayingCompleteAnim)
        {
            m_LevelData.m_PreviousStarRating = m_LevelData.GetNumPickupsCollected();
            P_GameManager.instance.SaveAllDataRequest();
            m_StarRatingPanel.SetActiveState(true);
            m_StarRatingPanel.SetInitialStarRating(m_LevelData.m_PreviousStarRating);
            m_PlayingCompleteAnim = false;
            m_AnimPanel = null;

            RefreshColor(true);
        }
        base.OnDisable();
        
    }

    void OnDestroy()
    {
        
    }
    /// <summary>
    /// Creates a new star widget on every call, so this is meant to run once per panel. The
    /// animation flags are cleared at the end.
    /// </summary>
    public void IntialisePanel(string levelId)
    {
        m_LevelData = P_GameManager.GetLevelData(levelId);
        m_RequireLevelData = P_GameManager.GetLevelData(m_LevelData.Config().requireLevelId);
        name = "Button_" + m_LevelData.m_LevelName;
        // Both labels show the same price. SetVisibilityOfEachComponent chooses which one is
        // visible.
        m_TextUnlockCoin.text = m_LevelData.Config().requireCoinCount.ToString();

        m_TextUnlockCoin2.text = m_LevelData.Config().requireCoinCount.ToString();
     

        // The Button's targetGraphic is switched so its transition tints whichever image is
        // visible.
        if (m_LevelData.Config().leveltype == LevelType.Endless)
        {
            m_UIGroupNormalButton.SetActiveState(false);
            m_UIGroupEndlessButton.SetActiveState(true);
            m_ButtonSelecter.targetGraphic = m_ImageEndless;
        }
        else
        {
            m_UIGroupNormalButton.SetActiveState(true);
            m_UIGroupEndlessButton.SetActiveState(false);
            m_ButtonSelecter.targetGraphic = m_ImageNormal;
        }

        m_StarRatingPanel = Instantiate(m_Prefab_StarRatingPanel);
        // Passing false keeps the prefab's local layout relative to the anchor.
        m_StarRatingPanel.transform.SetParent(m_AnchorIcon, false);

        // A Playable level with a negative m_PreviousStarRating has not been revealed yet. While
        // another panel is animating, it is drawn Locked so the unlock can be shown on a later
        // selection. With no prerequisite it is shown as it is and marked revealed with 0.
        if (m_LevelData.m_Status == LevelStatus.Playable && m_LevelData.m_PreviousStarRating < 0 && m_AnimPanel != null)
        {
            if (m_RequireLevelData == null)
            {
                SetVisibilityOfEachComponent(LevelStatus.None);
                m_LevelData.m_PreviousStarRating = 0;
            }
            else
            {
                SetVisibilityOfEachComponent(LevelStatus.Locked);
            }
        }
        else
        {
            SetVisibilityOfEachComponent(LevelStatus.None);
        }

        // Two fixed level ids attach a TutorialObject to the tutorial image, each with a single
        // step index.
        if (levelId == "100103")
        {
            TutorialObject tutorialObject = m_TutorialImage.AddComponent<TutorialObject>();
            tutorialObject.m_TutorialIndexs = new string[]{"7_1"};
            tutorialObject.RegistObject();
        }

        else if (levelId == "100202")
        {
            TutorialObject tutorialObject = m_TutorialImage.AddComponent<TutorialObject>();
            tutorialObject.m_TutorialIndexs = new string[] { "23_1"};
            tutorialObject.RegistObject();
        }
        m_WaitForCompleteAnim = false;
        m_PlayingCompleteAnim = false;
        m_WaitForUnlockAnim = false;
    }


    //Util Function
    private void SetVisibilityOfEachComponent(LevelStatus displayStatus = LevelStatus.None)
    {
        // None means the level's real status is used. Any other value overrides what is displayed.
        m_DisplayLevelStatus = displayStatus == LevelStatus.None? m_LevelData.m_Status : displayStatus;
        
        if(m_DisplayLevelStatus == LevelStatus.Hidden)
        {
            m_UIGroupLevelSelector.SetActiveState(false);
            m_ImageCloud.gameObject.SetActive(true);
            // A Hidden level is covered by a random cloud with a scale of 0.9–1.3 and an alpha of
            // 0.5–0.8, rolled again on every redraw.
            m_ImageCloud.sprite = m_RandomClouds[Random.Range(0, m_RandomClouds.Count)];
            var scale = Random.Range(0.9f, 1.3f);
            m_ImageCloud.transform.localScale = new Vector3(scale, scale, 1f);
            m_ImageCloud.color = new Color(1, 1, 1, Random.Range(0.5f, 0.8f));
        }
        else
        {
            m_UIGroupLevelSelector.SetActiveState(true);
            m_ImageCloud.gameObject.SetActive(false);
        }

        m_UIGroupUnlockCoin.SetActiveState(false);
       

        m_UIGroupUnlockCoin2.SetActiveState(false);
        // A price shows only for a Locked level that costs more than 0: the first group once the
        // prerequisite is Completed, the second group otherwise, including when there is no
        // prerequisite.
        if (m_DisplayLevelStatus == LevelStatus.Locked && m_LevelData.Config().requireCoinCount > 0)
        {
            if(m_RequireLevelData != null && m_RequireLevelData.m_Status == LevelStatus.Completed)
                m_UIGroupUnlockCoin.SetActiveState(true);
            else
                m_UIGroupUnlockCoin2.SetActiveState(true);
        }


        // Everything is reset to a plain icon first. The switch below turns on what the status
        // needs, and statuses it does not list keep the default icon.
        m_UIGroupLevelCompleted.SetActiveState(false);
        m_StarRatingPanel.SetActiveState(false);
        m_IconDefault.gameObject.SetActive(true);
        switch (m_DisplayLevelStatus)
        {
            case LevelStatus.Locked:
                m_IconDefault.sprite = (m_LevelData.Config().requireCoinCount > 0 ? m_SpriteSearch : m_SpriteLocked);
                break;
            case LevelStatus.Completed:
            case LevelStatus.Playable:

                // Normal and Bonus levels show stars in place of the icon. Any other type gets the
                // endless sprite.
                if (m_LevelData.Config().leveltype == LevelType.Normal || m_LevelData.Config().leveltype == LevelType.Bonus)
                {
                    m_StarRatingPanel.SetActiveState(true);
                    m_StarRatingPanel.SetInitialLevel(m_LevelData);
                    m_IconDefault.gameObject.SetActive(false);
                }
                else
                {
                    m_IconDefault.gameObject.SetActive(true);
                    m_IconDefault.sprite = m_SpriteEndLess;
                    m_StarRatingPanel.SetActiveState(false);
                }
                break;
        }

        // Always drawn unselected here. The highlight comes from OnLevelSelect.
        RefreshColor(false);
    }

    public void PreparePlayLevelCompletedAnim(bool force = false)
    {
        // Unless forced, the animation is skipped for Endless levels, for no pickups, or when
        // there is no gain (2 collected against a stored 2 skips it). Stars start at the old
        // rating so the coroutine can reveal the new ones.
        if (!force)
        {
            if (m_LevelData.Config().leveltype == LevelType.Endless || m_LevelData.GetNumPickupsCollected() == 0 || m_LevelData.GetNumPickupsCollected() <= m_LevelData.m_PreviousStarRating)
            {
                return;
            }
        }
        m_StarRatingPanel.SetInitialStarRating(m_LevelData.m_PreviousStarRating);

        m_UIGroupLevelSelector.SetActiveState(false);
        m_UIGroupLevelCompleted.SetActiveState(false);
        m_WaitForCompleteAnim = true;
        m_PlayingCompleteAnim = false;
        // Claiming the static slot stops clicks on every panel until the animation ends.
        m_AnimPanel = this;
    }




    //Event Receiver
    public void ButtonSelect()
    {
        if (m_AnimPanel != null)
        {
            return;
        }
        // Two clicks within 0.25 s of unscaled time count as a double click. A single click
        // selects the level and a double click loads it.
        bool m_doubleClicked = Time.unscaledTime -  m_lastClickTime < 0.25f;
        m_lastClickTime = Time.unscaledTime;
        // While the forced tutorial guide is unfinished, every click counts as a single click.
        if (TutorialManager.Instance != null && !TutorialManager.Instance.IsForceGuideEnd())
        {
            m_doubleClicked = false;
        }
        if(m_doubleClicked)
        {
            // With this debug switch on, a double click unlocks a Hidden or Locked level and
            // returns without loading, and turns a Playable level into Completed before loading.
            if (DebugMenu.GetDebugSwitch(DebugKey.DoubleClickToUnlock))
            {
                switch (m_LevelData.m_Status)
                {
                    case LevelStatus.Hidden:
                    case LevelStatus.Locked:
                        m_LevelData.Unlock();
                        m_LevelData.m_Status = LevelStatus.Playable;
                        P_GameManager.instance.m_GameData.VerifyStatus();
                        GlobalEvents.OnLevelUnlocked(m_LevelData.m_LevelId);
                        return;
                    case LevelStatus.Playable:
                    case LevelStatus.Completed:
                        m_LevelData.m_Status = LevelStatus.Completed;
                        break;
                }

            }
            if (m_LevelData.m_Status == LevelStatus.Playable || m_LevelData.m_Status == LevelStatus.Completed)
            {
                GlobalEvents.OnLoadLevelRequest(m_LevelData.m_LevelId);
                // Clearing the time stops a third quick click from counting as another double
                // click.
                m_lastClickTime = 0;
            }
        }
        else
        {
            MapZoneManager.instance.SelectLevel(m_LevelData.m_LevelId);
        }
    }

    private void OnLevelUnlocked(string levelId)
    {
        // Every panel gets every unlock event. Only the target panel starts its icon animation and
        // blocks PlayUnlockAni until the delayed handler runs.
        if (levelId == m_LevelData.m_LevelId)
        {
            m_WaitForUnlockAnim = true;
            m_AniIcon.Play();
        }
        // Every panel schedules the delayed handler through UIRoot.CallAtNextFrame with a 2-second
        // wait.
        UIRoot.CallAtNextFrame(() =>
        {
            OnLevelUnlockedDelay(levelId);
        }, new WaitForSeconds(2f));
    }

    private void OnLevelUnlockedDelay(string levelId)
    {
        // The target panel plays its unlock and, if it is the selected level, reapplies its
        // highlight. Other panels redraw only when the shown status is out of date.
        if (levelId == m_LevelData.m_LevelId)
        {
            m_WaitForUnlockAnim = false;
            PlayUnlockAni();
            if (MapZoneManager.instance != null)
            {
                if (MapZoneManager.instance.m_currentSelectedLevel == levelId)
                    OnLevelSelect(levelId);
            }

        }
        else
        {
            if (m_LevelData.m_Status != m_DisplayLevelStatus)
            {
                SetVisibilityOfEachComponent(LevelStatus.None);
            }
        }
    }

    private void PlayUnlockAni()
    {
        if (m_WaitForUnlockAnim)
            return;

        m_AniIcon.Stop();
        SetVisibilityOfEachComponent(LevelStatus.None);
        // After the redraw, the selector scales in and the particles and sound play.
        m_UIGroupLevelSelector.SetActiveStateWithScale(true);

        m_LevelUnlockedParticleAnim.Play();
        SoundManager.Instance.PlayOneShotSound(SFXLib.FX.UnlockNewLevel, transform);

    }

    

    //Complete Anim
    System.Collections.IEnumerator CR_PlayCompletedAnim()
    {
        m_PlayingCompleteAnim = true;

        // When there is nothing new to show (Endless, or no gain after a forced call), the panel
        // only highlights and selects itself, then holds for 1.2 s.
        if (m_LevelData.Config().leveltype == LevelType.Endless || m_LevelData.GetNumPickupsCollected() <= m_LevelData.m_PreviousStarRating)
        {
            RefreshColor(true);
            m_UIGroupLevelSelector.SetActiveState(true);
            GlobalEvents.OnLevelAnimationSelect(m_LevelData.m_LevelId);
            yield return new WaitForSeconds(1.2f);
        }
        else
        {
            int rating = m_LevelData.GetNumPickupsCollected();
            float waitTime = 1f;
            yield return new WaitForSeconds(0.4f);

            GlobalEvents.OnLevelAnimationSelect(m_LevelData.m_LevelId);
            yield return new WaitForSeconds(0.4f);

            m_UIGroupLevelSelector.SetActiveStateWithScale(true);
            // More new stars give a longer hold: 1 star waits 2 − 0.9/1 = 1.1 s, and 3 stars wait
            // 2 − 0.3 = 1.7 s. This branch only runs when rating exceeds the old value, so the
            // divisor is positive.
            waitTime = 2f - 0.9f / (rating - m_LevelData.m_PreviousStarRating);
            m_StarRatingPanel.SetActiveState(true);

            m_UIGroupLevelCompleted.SetActiveState(true);
            m_UIGroupLevelCompleted.SetActiveStateWithDefaultFade(false);

            yield return new WaitForSeconds(0.5f);

            m_StarRatingPanel.MakeNewlyEarnedStarsAppearOneByOne(m_LevelData.m_PreviousStarRating, rating);
            // Storing the new rating means a later PreparePlayLevelCompletedAnim compares against
            // it.
            m_LevelData.m_PreviousStarRating = rating;

            yield return new WaitForSeconds(waitTime);

            m_UIGroupLevelCompleted.SetActiveState(false);
        }

        m_PlayingCompleteAnim = false;
        m_AnimPanel = null;

        MapZoneManager manager = MapZoneManager.instance;
        // Selection events were ignored during the animation, so the current level is selected
        // again to move the highlight to the right panel.
        if (manager != null && manager.m_currentSelectedLevel != m_LevelData.m_LevelId)
        {
            manager.SelectLevel(manager.m_currentSelectedLevel);
        }
    }

    private void OnLevelSelect(string levelId)
    {
        // An event can arrive before IntialisePanel has run. In that case the panel is just drawn
        // unselected.
        if (m_LevelData == null)
        {
            RefreshColor(false);
            return;
        }

        if (m_AnimPanel != null)
        {
            RefreshColor(m_AnimPanel == this);
        }
        else
        {
            // The first selection after a level becomes playable reveals it: with a prerequisite
            // it plays the unlock animation, otherwise it redraws plainly. It is then marked
            // revealed with 0 and saved, so this happens only once.
            if (m_LevelData.m_Status == LevelStatus.Playable && m_LevelData.m_PreviousStarRating < 0)
            {
                if (m_RequireLevelData == null)
                {
                    SetVisibilityOfEachComponent(LevelStatus.None);
                }
                else
                {
                    PlayUnlockAni();
                }

                m_LevelData.m_PreviousStarRating = 0;
                P_GameManager.instance.SaveAllDataRequest();
            }
            RefreshColor(m_LevelData.m_LevelId == levelId);
        }
    }

    private void RefreshColor(bool selected)
    {
        // Defaults are the locked style at unit scale.
        StyleType badgeStyle = StyleType.ButtonLocked;
        Vector3 badgeScale = Vector3.one;

        m_AniIcon.transform.localPosition = Vector3.zero;

        if (m_LevelData != null)
        {
            switch (m_DisplayLevelStatus)
            {
                case LevelStatus.Locked:
                    // A Locked level gets the normal style only when it can be bought, that is
                    // when its price is above 0 and its prerequisite is Completed, the same case
                    // that shows the first coin group.
                    if (m_LevelData.Config().requireCoinCount > 0 && m_RequireLevelData != null && m_RequireLevelData.m_Status == LevelStatus.Completed)
                    {
                        badgeStyle = StyleType.ButtonNormal;
                    }
                    break;
                case LevelStatus.Playable:
                case LevelStatus.Completed:
                    badgeStyle = StyleType.ButtonNormal;
                    break;
                default:
                    break;
            }
        }
        
        if(selected)
        {
            // The selected button grows to 1.2 in x and y and is moved to the last sibling so it
            // draws above its neighbours.
            badgeScale.x = badgeScale.y = 1.2f;
            transform.SetAsLastSibling();
        }

        foreach(var border in m_SelectBorders){
            border.enabled = selected;
        }
        m_ButtonStyler.SetStyleType(badgeStyle);
        transform.localScale = badgeScale;
    }
}
