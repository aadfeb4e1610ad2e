// Stand-in for UnityEngine.Application, Screen and SleepTimeout: device settings the host may change.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; }
        public static string dataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static string identifier { get; set; }
        public static string version { get; set; }

        // Every address OpenURL was asked to open, in order.
        public static readonly List<string> OpenedUrls = new List<string>();

        static Application()
        {
            Reset();
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            dataPath = Path.Combine(System.AppContext.BaseDirectory, "Data");
            streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets");
            persistentDataPath = Path.Combine(Path.GetTempPath(), "PersistentData");
            identifier = "com.example.game";
            version = "1.0";
            OpenedUrls.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static int sleepTimeout { get; set; }

        static Screen()
        {
            Reset();
        }

        // A portrait phone screen.
        internal static void Reset()
        {
            width = 1080;
            height = 1920;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
