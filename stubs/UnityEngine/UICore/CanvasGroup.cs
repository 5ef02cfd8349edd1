// Stand-in for UnityEngine.CanvasGroup and UnityEngine.ICanvasRaycastFilter (Unity UI): holds alpha,
// interactable, blocksRaycasts and ignoreParentGroups; Selectable reads them for IsInteractable.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        float m_Alpha = 1f;
        bool m_Interactable = true;
        bool m_BlocksRaycasts = true;
        bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return m_BlocksRaycasts; }
    }
}
