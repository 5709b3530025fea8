// Stand-in for the Unity engine: SystemInfo (plain values from the environment), QualitySettings and ColorSpace.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine {
    public static class SystemInfo {
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string processorType => Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        /// <summary>
        /// These graphics values are fixed, while Unity reports those of the device in use.
        /// </summary>
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "None";
        public static string graphicsDeviceVersion => "Null";
        public static int graphicsMemorySize => 1024;
        public static int graphicsShaderLevel => 50;
        public static bool supportsImageEffects => true;
        public static bool supportsShadows => true;
        public static int supportedRenderTargetCount => 8;
    }

    public enum ColorSpace {
        Uninitialized = -1,
        Gamma = 0,
        Linear = 1
    }

    public static class QualitySettings {
        static int level = 5;

        /// <summary>
        /// A fixed list, while Unity gives the levels set up in the project.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static float shadowDistance { get; set; } = 150f;
        public static ColorSpace activeColorSpace => ColorSpace.Gamma;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) {
            level = Math.Clamp(index, 0, names.Length - 1);
        }
    }
}
