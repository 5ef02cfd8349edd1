// Stand-in for UnityEngine.Renderer (Unity engine rendering): holds its materials and render settings; nothing
// is drawn. `material(s)` hand out this renderer's own copies of the shared materials, as Unity does; bounds come
// from the object's mesh; isVisible is true when an enabled camera's view holds the bounds.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool[] m_OwnedMaterials = new bool[0];
        int m_SortingOrder;
        int m_SortingLayerID;
        string m_SortingLayerName = "Default";
        ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
        bool m_ReceiveShadows = true;
        LightProbeUsage m_LightProbeUsage = LightProbeUsage.BlendProbes;
        ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        Transform m_ProbeAnchor;
        int m_LightmapIndex = -1;
        Vector4 m_LightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        bool m_AllowOcclusionWhenDynamic = true;
        bool m_ForceRenderingOff;
        int m_RendererPriority;
        uint m_RenderingLayerMask = 1u;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isVisible
        {
            get
            {
                // The visibility here comes only from this check and a camera test of the bounds,
                // made at the moment of the read. Unity instead reports whether the renderer was
                // drawn in the last rendered frame, which also counts drawing that is needed only
                // for shadows.
                if (!m_Enabled || m_ForceRenderingOff || gameObject == null || !gameObject.activeInHierarchy) return false;
                return Camera.AnyCameraSees(bounds, gameObject.layer);
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) { SetMaterials(new[] { value }); return; }
                m_Materials[0] = value;
                m_OwnedMaterials[0] = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { SetMaterials(value); }
        }

        // The first read copies the first shared material for this renderer and keeps the copy.
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set
            {
                if (m_Materials.Length == 0) { SetMaterials(new[] { value }); return; }
                m_Materials[0] = value;
                m_OwnedMaterials[0] = false;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set { SetMaterials(value); }
        }

        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }
        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_Materials); }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public ShadowCastingMode shadowCastingMode { get { return m_ShadowCastingMode; } set { m_ShadowCastingMode = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public LightProbeUsage lightProbeUsage { get { return m_LightProbeUsage; } set { m_LightProbeUsage = value; } }
        public ReflectionProbeUsage reflectionProbeUsage { get { return m_ReflectionProbeUsage; } set { m_ReflectionProbeUsage = value; } }
        public Transform probeAnchor { get { return m_ProbeAnchor; } set { m_ProbeAnchor = value; } }
        public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
        public Vector4 lightmapScaleOffset { get { return m_LightmapScaleOffset; } set { m_LightmapScaleOffset = value; } }
        public bool allowOcclusionWhenDynamic { get { return m_AllowOcclusionWhenDynamic; } set { m_AllowOcclusionWhenDynamic = value; } }
        public bool forceRenderingOff { get { return m_ForceRenderingOff; } set { m_ForceRenderingOff = value; } }
        public int rendererPriority { get { return m_RendererPriority; } set { m_RendererPriority = value; } }
        public uint renderingLayerMask { get { return m_RenderingLayerMask; } set { m_RenderingLayerMask = value; } }
        /// <summary>
        /// Always false in this stub, since nothing is ever batched; Unity returns true for a
        /// renderer that has been combined into a static batch.
        /// </summary>
        public bool isPartOfStaticBatch { get { return false; } }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        // World-space box around what the renderer draws: its local box carried through the transform.
        public Bounds bounds { get { return ComputeWorldBounds(); } }

        internal virtual Bounds ComputeWorldBounds()
        {
            Bounds local;
            if (!TryGetLocalBounds(out local)) return new Bounds(transform.position, Vector3.zero);
            return TransformBounds(local, BoundsSpace);
        }

        // The space that the local box is in.
        internal virtual Matrix4x4 BoundsSpace { get { return transform.localToWorldMatrix; } }

        // The box in the renderer's own space; false when there is nothing to draw from (the box is then a point).
        internal virtual bool TryGetLocalBounds(out Bounds local)
        {
            MeshFilter filter = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
            Mesh m = filter != null ? filter.sharedMesh : null;
            local = m != null ? m.bounds : new Bounds();
            return m != null;
        }

        internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
        {
            Vector3 c = local.center, e = local.extents;
            var result = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                result.Encapsulate(m.MultiplyPoint3x4(c + corner));
            }
            return result;
        }

        Material Own(int i)
        {
            if (m_OwnedMaterials.Length != m_Materials.Length) Array.Resize(ref m_OwnedMaterials, m_Materials.Length);
            Material m = m_Materials[i];
            if (m == null || m_OwnedMaterials[i]) return m;
            var copy = new Material(m);
            copy.name = m.name + " (Instance)";
            m_Materials[i] = copy;
            m_OwnedMaterials[i] = true;
            return copy;
        }

        void SetMaterials(Material[] value)
        {
            m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
            m_OwnedMaterials = new bool[m_Materials.Length];
        }
    }
}
