// Stand-in for UnityEngine.EventSystems.BaseInputModule (Unity event system): the base of input modules. There is
// no input device, so Process does nothing and no pointer is ever over an object.
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        EventSystem m_EventSystem;

        protected EventSystem eventSystem { get { return m_EventSystem != null ? m_EventSystem : (m_EventSystem = GetComponent<EventSystem>()); } }

        public abstract void Process();

        public virtual bool IsPointerOverGameObject(int pointerId) { return false; }
        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void ActivateModule() { }
        public virtual void DeactivateModule() { }
        public virtual void UpdateModule() { }
        public virtual bool IsModuleSupported() { return true; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (eventSystem != null) eventSystem.UpdateModules();
        }

        protected override void OnDisable()
        {
            if (eventSystem != null) eventSystem.UpdateModules();
            base.OnDisable();
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y) { return DetermineMoveDirection(x, y, 0.6f); }
        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone) return MoveDirection.None;
            if (Mathf.Abs(x) > Mathf.Abs(y)) return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }

        protected static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null) return null;
            for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
                for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        /// <summary>
        /// Each call here builds a new event object. Unity instead reuses one cached object per
        /// module and calls Reset on it, so data kept from an earlier call is overwritten there but
        /// not here.
        /// </summary>
        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            var data = new AxisEventData(eventSystem);
            data.moveVector = new Vector2(x, y);
            data.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return data;
        }

        protected virtual BaseEventData GetBaseEventData() { return new BaseEventData(eventSystem); }
    }
}
