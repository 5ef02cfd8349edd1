using UnityEngine;
using UnityEngine.EventSystems;

// Press feedback for a button: while its scaling is on (SetScale), the button shrinks a little as it is pressed
// and comes back when it is let go. The event screens turn it on for the reward buttons that can be taken and
// off for the others.
public class UIButtonHelper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private float m_PressedScale = 0.9f;

    private bool m_Scale = true;
    private bool m_NormalScaleKnown;
    private Vector3 m_NormalScale;

    public void SetScale(bool scale)
    {
        m_Scale = scale;
        transform.localScale = NormalScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_Scale)
        {
            transform.localScale = NormalScale * m_PressedScale;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = NormalScale;
    }

    // The button's own scale, taken the first time it is needed.
    private Vector3 NormalScale
    {
        get
        {
            if (!m_NormalScaleKnown)
            {
                m_NormalScale = transform.localScale;
                m_NormalScaleKnown = true;
            }
            return m_NormalScale;
        }
    }
}
