// Stand-in for UnityEngine.LayerMask (Unity engine layer bit mask and layer name table).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Bit mask of the 32 layers (bit i = layer i), convertible to and from int, plus the
    /// project's layer name table (Unity's built-in names; others can be registered).
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // ---- layer names ----
        private static readonly object s_Lock = new object();

        private static readonly string[] s_LayerNames = CreateDefaultNames();

        private static string[] CreateDefaultNames()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++) names[i] = "";
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        /// <summary>
        /// Gives layer (0..31) a name, like a project's Tags and Layers settings do. An empty or
        /// null name clears it. Layer numbers outside 0..31 are ignored.
        /// </summary>
        public static void RegisterLayerName(int layer, string layerName)
        {
            if (layer < 0 || layer >= 32) return;
            lock (s_Lock) s_LayerNames[layer] = layerName ?? "";
        }

        /// <summary>Name of layer (0..31), or "" when it has none or is out of range.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            lock (s_Lock) return s_LayerNames[layer];
        }

        /// <summary>Layer index for a layer name, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Lock)
            {
                for (int i = 0; i < s_LayerNames.Length; i++)
                {
                    if (s_LayerNames[i] == layerName) return i;
                }
            }
            return -1;
        }

        /// <summary>Mask with the bits of the named layers set; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
