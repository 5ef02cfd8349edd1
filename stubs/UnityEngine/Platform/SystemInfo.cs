// Stand-in for UnityEngine.SystemInfo (Unity engine device information): a mid-range Android phone (a Galaxy A5
// of 2017: eight cores at 1.9 GHz, 3 GB of memory, a Mali GPU with OpenGL ES 3.1). The figures that decide how
// the game spares a weaker phone (processorFrequency, systemMemorySize, graphicsMemorySize, graphicsShaderLevel,
// graphicsDeviceName, deviceModel) can be set: no test could set them on a device, so settable statics are the
// stand-in's test hook for another phone. deviceUniqueIdentifier is read from the machine once; the rest are
// fixed plain values of that phone, since nothing is drawn.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }
    public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, RFloat = 14, RHalf = 15, R8 = 16 }

    public sealed class SystemInfo
    {
        SystemInfo() { }

        public const string unsupportedIdentifier = "n/a";

        // ---- the phone ----
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string deviceName { get { return "Galaxy A5 (2017)"; } }
        public static string deviceModel { get; set; } = "samsung SM-A520F";
        public static string deviceUniqueIdentifier { get { return s_DeviceId.Value; } }
        public static string operatingSystem { get { return "Android OS 8.0.0 / API-26 (R16NW/A520FXXU4CRE8)"; } }
        // Unity tells Windows, macOS and Linux apart; a phone is Other.
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Other; } }
        public static int processorCount { get { return 8; } }
        public static string processorType { get { return "ARM64 FP ASIMD AES"; } }
        // MHz.
        public static int processorFrequency { get; set; } = 1872;
        // MB.
        public static int systemMemorySize { get; set; } = 2793;
        public static float batteryLevel { get { return 0.75f; } }
        public static bool supportsAccelerometer { get { return true; } }
        public static bool supportsGyroscope { get { return true; } }
        public static bool supportsLocationService { get { return true; } }
        public static bool supportsVibration { get { return true; } }
        public static bool supportsAudio { get { return true; } }

        // ---- graphics ----
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.OpenGLES3; } }
        public static string graphicsDeviceName { get; set; } = "Mali-T830";
        public static string graphicsDeviceVendor { get { return "ARM"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0x13B5; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 3.1 v1.r22p0-01rel0"; } }
        // MB.
        public static int graphicsMemorySize { get; set; } = 1024;
        public static int graphicsShaderLevel { get; set; } = 45;
        public static bool graphicsMultiThreaded { get { return true; } }
        public static bool graphicsUVStartsAtTop { get { return false; } }
        public static bool usesReversedZBuffer { get { return false; } }
        public static int maxTextureSize { get { return 8192; } }
        public static int maxCubemapSize { get { return 8192; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 4; } }
        public static bool supports2DArrayTextures { get { return true; } }
        public static bool supports3DTextures { get { return true; } }
        public static bool supports3DRenderTextures { get { return true; } }
        public static bool supportsComputeShaders { get { return true; } }
        public static bool supportsCubemapArrayTextures { get { return true; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsInstancing { get { return true; } }
        public static bool supportsMotionVectors { get { return true; } }
        public static bool supportsRawShadowDepthSampling { get { return true; } }
        public static bool supportsRenderToCubemap { get { return true; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }

        // ---- what is read from the machine, once ----
        // Stable per machine: a hash of the operating system's machine id, or of the machine name without one.
        static readonly Lazy<string> s_DeviceId = new Lazy<string>(() =>
        {
            string source = ReadFirstLine("/etc/machine-id") ?? ReadFirstLine("/var/lib/dbus/machine-id") ?? Environment.MachineName;
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
            return Convert.ToHexString(hash).ToLowerInvariant();
        });

        static string ReadFirstLine(string path)
        {
            try
            {
                if (!File.Exists(path)) return null;
                string line = File.ReadLines(path).FirstOrDefault()?.Trim();
                return string.IsNullOrEmpty(line) ? null : line;
            }
            catch (Exception) { return null; }
        }
    }
}
