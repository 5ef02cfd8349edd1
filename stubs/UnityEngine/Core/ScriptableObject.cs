// Stand-in for UnityEngine.ScriptableObject and UnityEngine.TextAsset (Unity engine data assets).
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Serialization.FillDefaults(so);
            Messages.CallOnObject(so, "Awake");
            Messages.CallOnObject(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }
}
