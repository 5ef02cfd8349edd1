/// <summary>
/// A named FMOD event parameter and the value to give it ("velocity", "hot", "stop", "volume", "distance"),
/// handed to SoundManager.UpdateEventParameter.
/// </summary>
public class SoundManagerParameter
{
    public string m_Name;
    public float m_Value;

    public SoundManagerParameter(string name, float value)
    {
        m_Name = name;
        m_Value = value;
    }
}
