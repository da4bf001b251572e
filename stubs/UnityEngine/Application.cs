// Stand-in for Unity's Application (an Android build on a LAN), Screen (1280x720), SystemInfo and scene loading.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        public static string persistentDataPath
        {
            get { return StandIn.DataPath; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static SystemLanguage systemLanguage
        {
            // Always English here, where Unity reports the device's language setting.
            get { return SystemLanguage.English; }
        }

        public static string version
        {
            // Fixed, where Unity returns the version set in Player Settings.
            get { return "1.0"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            Engine.RequestLoad(name, true);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.RequestLoad(levelName, false);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Engine.RequestLoad(levelName, true);
        }

        /// <summary>
        /// Records and prints the link but opens nothing; Unity passes it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            StandIn.OpenedUrls.Add(url);
            StandIn.Output.WriteLine("[url] " + url);
        }

        /// <summary>
        /// Sets a flag and saves PlayerPrefs but, unlike Unity's Quit, leaves the player running.
        /// </summary>
        public static void Quit()
        {
            StandIn.QuitRequested = true;
            PlayerPrefs.Save();
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            targetFrameRate = -1;
            runInBackground = false;
        }
    }

    public enum RuntimePlatform
    {
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        Japanese,
        Korean
    }

    public sealed class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class SystemInfo
    {
        // Stable per player id: a hex digest of StandIn.PlayerId.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(StandIn.PlayerId ?? ""));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public sealed class Shader
    {
        /// <summary>
        /// Does nothing, where Unity preloads all shaders.
        /// </summary>
        public static void WarmupAllShaders()
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type required;

        public RequireComponent(Type requiredComponent)
        {
            required = requiredComponent;
        }
    }
}
