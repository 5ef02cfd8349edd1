// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine animation): what an Animator reports about the state
// a layer is in; IsName matches the state's short name or its "Layer.State" path.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        int m_FullPath;
        int m_ShortName;
        float m_NormalizedTime;
        float m_Length;
        float m_Speed;
        float m_SpeedMultiplier;
        int m_Tag;
        bool m_Loop;

        internal AnimatorStateInfo(int fullPath, int shortName, float normalizedTime, float length, float speed, bool loop)
        {
            m_FullPath = fullPath;
            m_ShortName = shortName;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
            m_SpeedMultiplier = 1f;
            m_Tag = 0;
            m_Loop = loop;
        }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return (hash == m_FullPath || hash == m_ShortName) && (m_FullPath != 0 || m_ShortName != 0);
        }
        /// <summary>
        /// The tag hash is always 0 here, so IsTag matches only a null or empty tag, while Unity
        /// compares with the tag set on the state.
        /// </summary>
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }

        public int fullPathHash { get { return m_FullPath; } }
        public int nameHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_ShortName; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return m_SpeedMultiplier; } }
        public int tagHash { get { return m_Tag; } }
        public bool loop { get { return m_Loop; } }
    }
}
