/*
 * Detail panel for a gadget. Init fills in the icon, the localized title and description, and an
 * unlock hint naming the level that unlocks the gadget. When the gadget has more than one picture,
 * Init also starts an endlessly looping DOTween carousel. Show and hide only change the
 * CanvasGroup's alpha, interactivity and raycast blocking, so the GameObject stays active.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡每日着陆页详情
/// </summary>
public class DailyLandingGadgetDetail : MonoBehaviour
{

    public Image m_ImageIcon;
    public Localize m_TextTitle;
    public Localize m_TextDesc;
    /// <summary> 解锁关卡提示 </summary>
    [SerializeField]
    private Text m_TextUnlock;

    public ScrollRect m_ScrollRect;
    public List<Image> m_Pictures;

    /// <summary>
    /// Width of one carousel page. The carousel moves the content by this amount per step.
    /// </summary>
    float m_ContentWidth;
    /// <summary>
    /// Number of pictures taking part in the carousel after clamping.
    /// </summary>
    int m_count;
    /// <summary>
    /// The running carousel tween. It is kept so that a repeated Init can kill it before building a
    /// new one.
    /// </summary>
    DG.Tweening.Sequence m_Sequence;

    /// <summary> Canvas组, 通过修改Canvas.Alpha和Interactable实现对组件透明度和互动性的控制 </summary>
    [SerializeField]
    private CanvasGroup _canvas;

    void Start()
    {
        if (_canvas == null)
        {
            // Falls back to a CanvasGroup on the same GameObject when none is assigned in the
            // Inspector.
            _canvas = this.gameObject.GetComponent<CanvasGroup>();

        }
        ClosePanel();
    }
    /// <summary>
    /// 显示面板
    /// </summary>
    public void showPanel()
    {
        _canvas.alpha = 1;
        _canvas.interactable = true;
        _canvas.blocksRaycasts = true;
    }
    /// <summary>
    /// 关闭面板
    /// </summary>
    public void ClosePanel()
    {
        _canvas.alpha = 0;
        _canvas.interactable = false;
        _canvas.blocksRaycasts = false;
    }
    /// <summary>
    /// 初始化参数
    /// </summary>
    public void Init(GadgetConfigItem config)
    {
        m_ImageIcon.sprite = config.Icon;
        m_TextTitle.SetTerm(config.nameKey);
        m_TextDesc.SetTerm(config.descKey);

        string level = "";
        // Maps gadget ids to the level ids shown in the unlock hint. Any other id leaves level as
        // an empty string.
        switch (config.id)
        {
            case "900001": level = "100103"; break;
            case "900002": level = "100309"; break;
            case "900003": level = "100202"; break;
            case "900004": level = "100204"; break;
            case "900005": level = "100302"; break;
        }

        LevelConfigItem lvConfig = Global.Config.levelConfig.GetLevelById(level);

        string lvName = Global.Translate(lvConfig.descKey);

        m_TextUnlock.text = Global.Translate("Gadget_Detail_Unlock");
        // Puts the translated level name in place of the "{n}" placeholder.
        m_TextUnlock.text = m_TextUnlock.text.Replace("{n}", lvName);
        m_ContentWidth = (m_ScrollRect.transform as RectTransform).sizeDelta.x;
        m_count = 0;
        // Fills one slot per configured picture and hides the rest. Example: 3 pictures and 5
        // slots give m_count 3, with slots 3 and 4 hidden.
        for (int i = 0; i < m_Pictures.Count; i++)
        {
            if (i < config.Pictures.Length)
            {
                m_Pictures[i].sprite = config.Pictures[i];
                m_Pictures[i].gameObject.SetActive(true);
                m_count++;
            }
            else
            {
                m_Pictures[i].gameObject.SetActive(false);
            }

        }
        if (m_count > 1)
        {
            // Keeps one slot free for the duplicate of the first picture. With 5 slots and 6
            // pictures, m_count becomes 4 and slot 4 is overwritten.
            if (m_count >= m_Pictures.Count)
            {
                m_count = m_Pictures.Count - 1;
            }

            // The extra copy of the first picture at the end lets the loop jump back to position 0
            // without a visible change.
            m_Pictures[m_count].sprite = config.Pictures[0];
            m_Pictures[m_count].gameObject.SetActive(true);
            RectTransform rect = m_ScrollRect.content.transform as RectTransform;
            if (m_Sequence != null)
            {
                // Kills the previous carousel so that repeated Init calls do not stack tweens on
                // the same content.
                m_Sequence.Kill(false);
                m_Sequence = null;
            }
            m_Sequence = DOTween.Sequence();
            rect.localPosition = Vector3.zero;
            for (int i = 0; i < m_count; i++)
            {
                // Each step waits 2 seconds, then slides one page left in 0.5 seconds. With
                // m_count 3, the content moves to -w, -2w and -3w, where -3w shows the copied
                // first picture.
                m_Sequence.AppendInterval(2).Append(rect.DOLocalMoveX(-m_ContentWidth * (i + 1), 0.5f, true));
            }
            // Loops forever. With DOTween's default restart loop type, each pass starts again from
            // local position 0.
            m_Sequence.SetLoops(-1);
        }


    }

}
