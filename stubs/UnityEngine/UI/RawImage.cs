// Stand-in for UnityEngine.UI.RawImage (Unity UI): holds its texture and uvRect; no rendering, SetNativeSize does
// nothing.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { }

        public Texture texture
        {
            get { return m_Texture; }
            set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); }
        }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                if (m_Material != null && m_Material.mainTexture != null) return m_Material.mainTexture;
                return Texture2D.whiteTexture;
            }
        }

        /// <summary>
        /// Does nothing in this stub; Unity sizes the rect to the texture's width and height scaled
        /// by uvRect.
        /// </summary>
        public override void SetNativeSize() { }
    }
}
