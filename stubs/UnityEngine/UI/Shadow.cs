// Stand-in for UnityEngine.UI.Shadow (Unity UI effect): holds its colour, distance and useGraphicAlpha; draws
// nothing.
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        const float kMaxEffectDistance = 600f;

        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        protected Shadow() { }

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                value.x = Mathf.Clamp(value.x, -kMaxEffectDistance, kMaxEffectDistance);
                value.y = Mathf.Clamp(value.y, -kMaxEffectDistance, kMaxEffectDistance);
                if (m_EffectDistance == value) return;
                m_EffectDistance = value;
                if (graphic != null) graphic.SetVerticesDirty();
            }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); }
        }
    }
}
