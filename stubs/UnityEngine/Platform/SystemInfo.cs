// Stand-in for UnityEngine.SystemInfo (Unity engine device information): a desktop player. What .NET can tell
// about the real machine (processors, memory, operating system, machine name and id) comes from it; the
// graphics members are fixed plain values of a desktop OpenGL device, since nothing is drawn.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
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

        // ---- the machine ----
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return s_DeviceModel.Value; } }
        public static string deviceUniqueIdentifier { get { return s_DeviceId.Value; } }
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (OperatingSystem.IsWindows()) return OperatingSystemFamily.Windows;
                if (OperatingSystem.IsMacOS()) return OperatingSystemFamily.MacOSX;
                if (OperatingSystem.IsLinux()) return OperatingSystemFamily.Linux;
                return OperatingSystemFamily.Other;
            }
        }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return s_ProcessorType.Value; } }
        // MHz; 0 when the machine does not tell.
        public static int processorFrequency { get { return s_ProcessorFrequency.Value; } }
        // MB.
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        // No battery on a desktop: -1, as Unity reports when the level is unknown.
        public static float batteryLevel { get { return -1f; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsVibration { get { return false; } }
        public static bool supportsAudio { get { return true; } }

        // ---- graphics: fixed values ----
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.OpenGLCore; } }
        public static string graphicsDeviceName { get { return "Desktop OpenGL device (stand-in)"; } }
        public static string graphicsDeviceVendor { get { return "Stand-in"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "OpenGL 4.5"; } }
        // MB.
        public static int graphicsMemorySize { get { return 2048; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static bool graphicsUVStartsAtTop { get { return false; } }
        public static bool usesReversedZBuffer { get { return false; } }
        public static int maxTextureSize { get { return 16384; } }
        public static int maxCubemapSize { get { return 16384; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 8; } }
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
        static readonly Lazy<string> s_DeviceModel = new Lazy<string>(() =>
            ReadFirstLine("/sys/class/dmi/id/product_name") ?? RuntimeInformation.OSArchitecture + " PC");

        // Stable per machine: a hash of the operating system's machine id, or of the machine name without one.
        static readonly Lazy<string> s_DeviceId = new Lazy<string>(() =>
        {
            string source = ReadFirstLine("/etc/machine-id") ?? ReadFirstLine("/var/lib/dbus/machine-id") ?? Environment.MachineName;
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
            return Convert.ToHexString(hash).ToLowerInvariant();
        });

        static readonly Lazy<string> s_ProcessorType = new Lazy<string>(() =>
            CpuInfo("model name") ?? RuntimeInformation.ProcessArchitecture.ToString());

        static readonly Lazy<int> s_ProcessorFrequency = new Lazy<int>(() =>
        {
            string maxKHz = ReadFirstLine("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq");
            if (long.TryParse(maxKHz, out long khz) && khz > 0) return (int)(khz / 1000);
            if (double.TryParse(CpuInfo("cpu MHz"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double mhz))
                return (int)Math.Round(mhz);
            return 0;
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

        // A field of /proc/cpuinfo (Linux), or null.
        static string CpuInfo(string key)
        {
            try
            {
                if (!File.Exists("/proc/cpuinfo")) return null;
                foreach (string line in File.ReadLines("/proc/cpuinfo"))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0 && line.Substring(0, colon).Trim() == key) return line.Substring(colon + 1).Trim();
                }
            }
            catch (Exception) { }
            return null;
        }
    }
}
