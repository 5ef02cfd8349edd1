// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine rendering): holds its mesh, bones and bounds; no
// skinning is computed, so BakeMesh copies the mesh as it is.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh m_Mesh;
        Transform[] m_Bones = new Transform[0];
        Transform m_RootBone;
        SkinQuality m_Quality = SkinQuality.Auto;
        bool m_UpdateWhenOffscreen;
        bool m_SkinnedMotionVectors = true;
        bool m_HasLocalBounds;
        Bounds m_LocalBounds;
        List<float> m_BlendShapeWeights = new List<float>();

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; } }
        public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
        public SkinQuality quality { get { return m_Quality; } set { m_Quality = value; } }
        public bool updateWhenOffscreen { get { return m_UpdateWhenOffscreen; } set { m_UpdateWhenOffscreen = value; } }
        public bool skinnedMotionVectors { get { return m_SkinnedMotionVectors; } set { m_SkinnedMotionVectors = value; } }

        // The box in the space of the root bone (or the renderer when it has none); the mesh's box until set.
        public Bounds localBounds
        {
            get { return m_HasLocalBounds ? m_LocalBounds : (m_Mesh != null ? m_Mesh.bounds : new Bounds()); }
            set { m_LocalBounds = value; m_HasLocalBounds = true; }
        }

        public float GetBlendShapeWeight(int index) { return index >= 0 && index < m_BlendShapeWeights.Count ? m_BlendShapeWeights[index] : 0f; }
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0) return;
            while (m_BlendShapeWeights.Count <= index) m_BlendShapeWeights.Add(0f);
            m_BlendShapeWeights[index] = value;
        }

        /// <summary>
        /// Blend-shape weights set on this renderer are ignored here as well, whereas Unity's
        /// BakeMesh bakes the current blend-shape weights into the result.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null || m_Mesh == null) return;
            Mesh copy = m_Mesh.Duplicate();
            mesh.Clear();
            mesh.vertices = copy.vertices;
            mesh.normals = copy.normals;
            mesh.tangents = copy.tangents;
            mesh.colors = copy.colors;
            mesh.uv = copy.uv;
            mesh.uv2 = copy.uv2;
            mesh.subMeshCount = copy.subMeshCount;
            for (int i = 0; i < copy.subMeshCount; i++) mesh.SetIndices(copy.GetIndices(i), copy.GetTopology(i), i);
        }

        internal override bool TryGetLocalBounds(out Bounds local)
        {
            local = localBounds;
            return m_HasLocalBounds || m_Mesh != null;
        }

        internal override Matrix4x4 BoundsSpace { get { return (m_RootBone != null ? m_RootBone : transform).localToWorldMatrix; } }
    }
}
