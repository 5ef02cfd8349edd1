/*
 * Displays one story mission as an icon and description row and can animate its completion. Init
 * picks a complete or incomplete look from the mission status. With lastValue it shows progress
 * from before the last merge with the incomplete look, the starting frame that PlayCompleteAni
 * animates to the current value and complete icon. A language change rebuilds the text from the
 * current value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryMissionItem : UIGroup
{
    [SerializeField] private Image m_ImageIcon;
    [SerializeField] private Text m_TextDesc;

    [SerializeField] private Sprite m_SpriteComplete;
    [SerializeField] private Sprite m_SpriteUncomplete;

    [SerializeField] private UIStyler m_StylerIcon;

    private UserMissionItem m_item;

    protected override void Start()
    {
        base.Start();
        GlobalEvents.OnLanguageChange += OnLanguageChange;
    }

    void OnDestroy()
    {
        GlobalEvents.OnLanguageChange -= OnLanguageChange;
    }

    /// <summary>
    /// A null item is ignored and the previous mission stays shown; the scales are reset because an
    /// interrupted completion animation can leave them changed.
    /// </summary>
    public void Init(UserMissionItem item, bool lastValue = false)
    {
        if (item == null)
        {
            return;
        }

        m_item = item;

        name = "Mission_" + m_item.id;

        switch (m_item.Status)
        {
            case MissionStatus.Completed:
            case MissionStatus.Balanced:
                if (lastValue)
                {
                    m_ImageIcon.sprite = m_SpriteUncomplete;
                    m_StylerIcon.SetStyleSubType(StyleSubType.PanelUnselect);
                }
                else
                {
                    m_ImageIcon.sprite = m_SpriteComplete;
                    m_StylerIcon.SetStyleSubType(StyleSubType.PanelSelect);
                }
                break;
            default:
                m_ImageIcon.sprite = m_SpriteUncomplete;
                m_StylerIcon.SetStyleSubType(StyleSubType.PanelUnselect);
                break;
        }

        // An override of -1 tells GetFormatedDesc to use the live DisplayValue.
        m_TextDesc.text = m_item.GetFormatedDesc(lastValue ? m_item.lastValue : -1f);
        m_ImageIcon.transform.localScale = Vector3.one;
        m_TextDesc.transform.localScale = Vector3.one;
        UIFontSizeConsts.SetFontSize(m_TextDesc, 32);
    }

    void OnLanguageChange(string languageCode)
    {
        if (m_item != null)
        {
            m_TextDesc.text = m_item.GetFormatedDesc();
        }
    }

    /// <summary>
    /// Stopping coroutines first makes a running animation restart; an inactive object can't run
    /// coroutines, so then nothing plays and onComplete is not called.
    /// </summary>
    public void PlayCompleteAni(System.Action onComplete = null)
    {
        StopAllCoroutines();

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CR_PlayCompleteAni(onComplete));
        }
    }

    /// <summary>
    /// The sequence shows the old value for 0.8 s, squashes the text to 0.95 over 0.2 s and springs
    /// it back, switching to the current value 0.1 s in. After 0.3 s the icon pops from 2.5x back
    /// to 1, and 0.2 s later it turns complete. onComplete runs 1 s after that (0.5 s more when the
    /// tutorial guide applies), about 2.6 s in total.
    /// </summary>
    private System.Collections.IEnumerator CR_PlayCompleteAni(System.Action onComplete)
    {
        var scale = 0.95f;

        m_TextDesc.text = m_item.GetFormatedDesc(m_item.lastValue);
        m_ImageIcon.sprite = m_SpriteUncomplete;
        m_StylerIcon.SetStyleSubType(StyleSubType.PanelUnselect);
        m_ImageIcon.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.8f);

        m_TextDesc.transform.DOScale(scale, 0.2f);

        yield return new WaitForSeconds(0.2f);

        m_TextDesc.transform.DOScale(1f, 0.5f).SetEase(Ease.OutElastic);

        yield return new WaitForSeconds(0.1f);

        m_TextDesc.text = m_item.GetFormatedDesc();

        yield return new WaitForSeconds(0.3f);

        scale = 2.5f;
        m_ImageIcon.transform.localScale = new Vector3(scale, scale, scale);
        m_ImageIcon.transform.DOScale(1f, 1f).SetEase(Ease.OutElastic);

        yield return new WaitForSeconds(0.2f);

        m_ImageIcon.sprite = m_SpriteComplete;
        m_StylerIcon.SetStyleSubType(StyleSubType.PanelSelect);

        if(TutorialManager.Instance.IsForceGuideEnd())
        {
            yield return new WaitForSeconds(0.5f);

            TutorialManager.Instance.SetMapGuide();
        }

        yield return new WaitForSeconds(1f);

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Cancels the sequence and redraws the mission in its final state.
    /// </summary>
    public void StopCompleteAni()
    {
        StopAllCoroutines();

        Init(m_item);
    }
}
