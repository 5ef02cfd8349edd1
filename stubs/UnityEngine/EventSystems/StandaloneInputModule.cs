// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity event system): holds its axis and button
// names; with no input device it processes nothing.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
        [SerializeField] string m_HorizontalAxis = "Horizontal";
        [SerializeField] string m_VerticalAxis = "Vertical";
        [SerializeField] string m_SubmitButton = "Submit";
        [SerializeField] string m_CancelButton = "Cancel";
        [SerializeField] float m_InputActionsPerSecond = 10f;
        [SerializeField] float m_RepeatDelay = 0.5f;
        [SerializeField] bool m_ForceModuleActive;

        protected StandaloneInputModule() { }

        public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
        public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
        public string submitButton { get { return m_SubmitButton; } set { m_SubmitButton = value; } }
        public string cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }
        public float inputActionsPerSecond { get { return m_InputActionsPerSecond; } set { m_InputActionsPerSecond = value; } }
        public float repeatDelay { get { return m_RepeatDelay; } set { m_RepeatDelay = value; } }
        public bool forceModuleActive { get { return m_ForceModuleActive; } set { m_ForceModuleActive = value; } }

        /// <summary>
        /// This is empty, where Unity's version reads axes, buttons, mouse and touches to send
        /// events. forceModuleActive is never read, so the module activates whenever it is enabled
        /// and active.
        /// </summary>
        public override void Process() { }
    }
}
