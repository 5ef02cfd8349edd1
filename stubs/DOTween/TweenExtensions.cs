// Stand-in for DOTween (DG.Tweening), the tween engine: control of a tween (Kill, Complete, Play, Pause, Restart,
// Rewind) and its state (IsActive, IsPlaying, IsComplete).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: the tween first jumps to its end and fires OnComplete; then OnKill fires.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        // Sends the tween to its end and fires OnComplete (a Sequence's own callbacks only withCallbacks);
        // nothing for infinite loops.
        public static void Complete(this Tween t) { t.Complete(false); }
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null && t.m_Parent == null) t.DoComplete(withCallbacks);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active && t.m_Parent == null && !t.m_Complete) t.m_Playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active && t.m_Parent == null) t.m_Playing = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.m_Active || t.m_Parent != null) return;
            t.ResetToStart();
            if (!includeDelay) t.m_DelayElapsed = t.m_Delay;
            t.m_Playing = true;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.m_Active || t.m_Parent != null) return;
            t.ResetToStart();
            if (!includeDelay) t.m_DelayElapsed = t.m_Delay;
            t.m_Playing = false;
        }

        public static bool IsActive(this Tween t) { return t != null && t.m_Active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.m_Active && t.m_Playing; }
        public static bool IsComplete(this Tween t) { return t != null && t.m_Complete; }
    }
}
