/*
 * A single gadget row shows a UserGadget's name, count and icon, and reports clicks on its select
 * and add buttons as the gadget's type through onSelected and onAddCount. Init only stores the
 * data; the row is drawn in OnEnable through UpdateView. Only the count text is refreshed when
 * GlobalEvents.OnGadgetCountChanged fires for the same type. That subscription is made in Start
 * and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIGadgetListViewItem : MonoBehaviour
{
    [SerializeField] private Image m_background;
    [SerializeField] private Button m_selectButton;
    [SerializeField] private Button m_addButton;
    [SerializeField] private Outline m_selectOutline;
    [SerializeField] private Text m_textCount;
    [SerializeField] private Text m_textName;
    [SerializeField] private Image m_iconImage;

    // event callback
    public System.Action<GadgetType> onSelected;
    public System.Action<GadgetType> onAddCount;

    private UserGadget m_data;
    private bool m_selectedFlag; // flag to indecite selecting item

    // unity method : start
    private void Start()
    {
        if (m_selectButton != null)
        {
            m_selectButton.onClick.AddListener(OnClickSelectButton);
        }
        if (m_addButton != null)
        {
            m_addButton.onClick.AddListener(OnClickAddButton);
        }
        m_selectedFlag = false;

        // The handler stays subscribed while the row sits in the list view's cache.
        GlobalEvents.OnGadgetCountChanged += OnCountChange;
    }

    // unity method - OnDestory
    private void OnDestroy()
    {
        GlobalEvents.OnGadgetCountChanged -= OnCountChange;
    }

    // init this item -
    public void Init(UserGadget data)
    {
        m_data = data;
    }

    // unity method : OnEnable
    private void OnEnable()
    {
        UpdateView();
    }

    private void OnClickSelectButton()
    {
        if (onSelected != null) { onSelected(m_data.Type); }
    }

    private void OnClickAddButton()
    {
        if (onAddCount != null) { onAddCount(m_data.Type); }
    }


    public void SetParent(Transform p)
    {
        transform.SetParent(p);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
    }

    public void UpdateView()
    {
        if (m_data == null) { return; }
        m_textName.text = m_data.Name;
        m_textCount.text = m_data.Count.ToString();
        m_iconImage.sprite = m_data.Icon;
        // A selected gadget gets the outline and a non-clickable select button.
        bool selectable = !m_data.IsSelected;
        m_selectOutline.enabled = !selectable;
        m_selectButton.interactable = selectable;
        // The add button is shown only when the gadget IsEmpty.
        m_addButton.gameObject.SetActive(m_data.IsEmpty);
    }

    public void ChangeBackgroundColor()
    {
        // Colours the Image on the outline's object, not m_background, and does nothing if that
        // object has no Image.
        Image image = m_selectOutline.gameObject.GetComponent<Image>();
        if (image != null)
        {
            // shuld change white1 to light gray
            image.color = new Color(0.35f, 0.35f, 0.35f, 1.0f);
        }
    }

    // eventcallback handler: OnCountChange
    private void OnCountChange(GadgetType type, int count)
    {
        // The text is read back from m_data.Count; the count argument is not used.
        if (m_data.Type.Equals(type))
        {
            m_textCount.text = m_data.Count.ToString();
        }
    }
}
