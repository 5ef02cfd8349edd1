using UnityEngine;
using UnityEngine.UI;

// An entry of the shop and collection lists: an icon, and a way to hide the entry from view while it keeps its
// place in the list (SetUIVisible) besides showing or hiding it as a group (SetActiveState).
public class UIBaseEntry : UIGroup
{
    [SerializeField]
    private Image m_Icon;

    public void SetIconSprite(Sprite sprite)
    {
        m_Icon.sprite = sprite;
    }

    public void SetUIVisible(bool visible)
    {
        CanvasGroup canvasGroup = CanvasGroup;
        canvasGroup.alpha = visible ? 1f : 0f;
        canvasGroup.interactable = visible;
        canvasGroup.blocksRaycasts = visible;
    }
}
