// Stand-in for the Unity engine: Application - an Android build; its folders are the ones the player is given.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public static class Application
    {
        /// <summary>
        /// On Android Unity's dataPath is the path of the .apk; here it is the Assets folder under
        /// the working directory, made absolute when the class is first used.
        /// </summary>
        internal static string s_DataPath = Path.GetFullPath("Assets");
        internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");
        internal static string s_StreamingAssetsPath = Path.GetFullPath(Path.Combine("Assets", "StreamingAssets"));
        internal static bool s_QuitRequested;

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string dataPath => s_DataPath;
        public static string persistentDataPath => s_PersistentDataPath;
        public static string streamingAssetsPath => s_StreamingAssetsPath;
        /// The URL of a web player's page; other builds have none.
        public static string absoluteURL => "";
        public static int targetFrameRate { get; set; } = -1;

        /// There is no browser: the request is logged.
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        /// <summary>
        /// Unity's Quit shuts the player down; this one only sets the flag and logs, leaving the
        /// stopping to the host.
        /// </summary>
        public static void Quit()
        {
            s_QuitRequested = true;
            Debug.Log("Application.Quit");
        }
        /// Whether the game asked to quit (the host stops its loop).
        public static bool quitRequested => s_QuitRequested;

        /// Nothing is rendered, so the screenshot is a blank picture of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, tex.EncodeToPNG());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which reports the device's actual screen resolution.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

    /// The machine the player runs on, described as the Android device it stands for.
    public static class SystemInfo
    {
        public static string deviceModel => "Headless Android";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unity reports an id derived from the device; here a random 32-digit hex GUID is
                // written under persistentDataPath on first use and read back after, so clearing
                // that folder yields a new id.
                string path = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(path)) { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(path, Guid.NewGuid().ToString("N")); }
                return File.ReadAllText(path).Trim();
            }
        }
        public static string operatingSystem => "Android OS (" + Environment.OSVersion + ")";
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        // No graphics device: a null renderer.
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "None";
        public static int graphicsDeviceVendorID => 0;
        public static string graphicsDeviceVersion => "NULL 1.0";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 4096;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static int supportedRenderTargetCount => 1;
        public static bool supports3DTextures => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsComputeShaders => false;
        public static bool supportsImageEffects => false;
        public static bool supportsInstancing => false;
        public static bool supportsLocationService => false;
        public static bool supportsRenderTextures => false;
        public static bool supportsRenderToCubemap => false;
        public static bool supportsShadows => false;
        public static bool supportsSparseTextures => false;
        public static int supportsStencil => 0;
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class Handheld
    {
        /// No screen to play on: the movie is reported and counts as played.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) =>
            PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path) =>
            PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
    }

    /// The memory profiler: what the process holds.
    public static class Profiler
    {
        public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, Environment.WorkingSet);
    }

    public struct NetworkPlayer
    {
        public string ipAddress;
        public override string ToString() => ipAddress;
    }

    public static class Network
    {
        /// This machine's address: the first active non-loopback IPv4 address, else the loopback one.
        public static NetworkPlayer player
        {
            get
            {
                string ip = "127.0.0.1";
                try
                {
                    foreach (var ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (ni.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up) continue;
                        foreach (var ua in ni.GetIPProperties().UnicastAddresses)
                            if (ua.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !System.Net.IPAddress.IsLoopback(ua.Address))
                                return new NetworkPlayer { ipAddress = ua.Address.ToString() };
                    }
                }
                catch (Exception) { }
                return new NetworkPlayer { ipAddress = ip };
            }
        }
    }

    /// A Java class on the device. There is no Java VM here: calls return the type's default; a static call of a
    /// payment SDK is answered by its stand-in (AndroidDevice).
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { AndroidDevice.CallStatic(m_ClassName, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
