// Stand-in for UnityEngine.UI.BaseMeshEffect (Unity UI): the base of effects that modify a Graphic's mesh
// (Shadow, Outline). There is no mesh here; it knows its Graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        [System.NonSerialized] Graphic m_Graphic;

        protected BaseMeshEffect() { }

        protected Graphic graphic { get { return m_Graphic != null ? m_Graphic : (m_Graphic = GetComponent<Graphic>()); } }

        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
    }
}
