// Stand-in for UnityEngine.UI.Navigation (Unity UI): how a Selectable hands focus on a move event. Explicit
// targets are followed; automatic (geometric) search is not done without layout, so it finds none.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation : IEquatable<Navigation>
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] Mode m_Mode;
        [SerializeField] bool m_WrapAround;
        [SerializeField] Selectable m_SelectOnUp;
        [SerializeField] Selectable m_SelectOnDown;
        [SerializeField] Selectable m_SelectOnLeft;
        [SerializeField] Selectable m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public bool wrapAround { get { return m_WrapAround; } set { m_WrapAround = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic, m_WrapAround = false }; } }

        public bool Equals(Navigation other)
        {
            return mode == other.mode && selectOnUp == other.selectOnUp && selectOnDown == other.selectOnDown &&
                   selectOnLeft == other.selectOnLeft && selectOnRight == other.selectOnRight;
        }
        public override bool Equals(object obj) { return obj is Navigation other && Equals(other); }
        public override int GetHashCode() { return (int)m_Mode; }
    }
}
