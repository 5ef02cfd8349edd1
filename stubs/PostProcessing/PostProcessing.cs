// Stand-in for Unity's Post Processing Stack v1 (UnityEngine.PostProcessing), the camera image effects: the
// behaviour holds its profile, the profile its color grading model (enabled, settings with basic saturation).
// No rendering: the values are kept, nothing is drawn.
using System;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField]
        bool m_Enabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        [Serializable]
        public struct BasicSettings
        {
            public float saturation;

            public static BasicSettings defaultSettings
            {
                get { return new BasicSettings { saturation = 1f }; }
            }
        }

        [Serializable]
        public struct Settings
        {
            public BasicSettings basic;

            public static Settings defaultSettings
            {
                get { return new Settings { basic = BasicSettings.defaultSettings }; }
            }
        }

        [SerializeField]
        Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            // The setter only stores the value here; in Post Processing v1 it also marks the model
            // dirty so grading is rebuilt.
            set { m_Settings = value; }
        }
    }
}
