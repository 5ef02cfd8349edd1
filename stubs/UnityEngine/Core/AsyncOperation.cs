// Stand-in for UnityEngine.AsyncOperation and ResourceRequest (Unity engine loading): the work is done at the
// end of the frame after it was asked for (held back while allowSceneActivation is false), then isDone is true.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action m_Work;
        bool m_AllowActivation = true;
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : (m_AllowActivation ? 0.5f : 0.9f); } }
        public int priority { get; set; }
        public bool allowSceneActivation { get { return m_AllowActivation; } set { m_AllowActivation = value; } }
        public event Action<AsyncOperation> completed;

        internal void Begin(Action work)
        {
            m_Work = work;
            PlayerLoop.AddFrameEndHook(Tick);
        }
        void Tick()
        {
            if (isDone || !m_AllowActivation) return;
            PlayerLoop.RemoveFrameEndHook(Tick);
            m_Work?.Invoke();
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
}
