// Stand-in for DOTween (DG.Tweening), the tween engine: the chained settings of a tween (SetEase, SetLoops,
// OnComplete...) and the building of a Sequence (Append, Join, Insert, intervals, callbacks).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween { return t.SetAutoKill(true); }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.m_Active) t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.m_Active) t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.m_Active) t.target = target;
            return t;
        }

        // loops: -1 plays for ever; 0 counts as 1. Ignored once a tween has started or sits in a Sequence.
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t == null ? LoopType.Restart : t.m_LoopType); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_StartupDone || t.m_Parent != null) return t;
            t.m_Loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.m_Active) t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_StartupDone || t.m_Parent != null) return t;
            t.m_Delay = delay < 0f ? 0f : delay;
            return t;
        }

        // isIndependentUpdate: the tween moves by unscaled time (it plays while Time.timeScale is 0).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.m_Active) t.m_Unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.onKill = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) s.DoAppend(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null) s.DoJoin(t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null) s.DoInsert(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) s.DoAppendInterval(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null) s.DoPrependInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.DoInsertCallback(s.m_Duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null) s.DoInsertCallback(atPosition, callback);
            return s;
        }
    }
}
