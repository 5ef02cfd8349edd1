// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): the raycaster of a Canvas. Holds its settings and
// reports its canvas's camera and sort order; with no rendering its Raycast hits nothing.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        [SerializeField] bool m_IgnoreReversedGraphics = true;
        [SerializeField] BlockingObjects m_BlockingObjects = BlockingObjects.None;
        [SerializeField] protected LayerMask m_BlockingMask = -1;

        [NonSerialized] Canvas m_Canvas;

        protected GraphicRaycaster() { }

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
        public LayerMask blockingMask { get { return m_BlockingMask; } set { m_BlockingMask = value; } }

        Canvas canvas { get { return m_Canvas != null ? m_Canvas : (m_Canvas = GetComponent<Canvas>()); } }

        public override int sortOrderPriority
        {
            get { return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority; }
        }

        public override int renderOrderPriority
        {
            get { return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.renderOrder : base.renderOrderPriority; }
        }

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                // A world space canvas without a worldCamera gives null here, where Unity falls
                // back to Camera.main.
                return c.worldCamera;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
