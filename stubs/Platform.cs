// Stand-in for the device and player services: PlayerPrefs kept in a file, Application settings from
// the environment, the screen, scene loading, and the Android Java bridge (no Java VM here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Reachable unless a test says otherwise.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>PERSISTENT_DATA_PATH, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "bird-flight");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>UNITY_PLATFORM names the platform, else Android.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;
            }
        }

        /// <summary>
        /// Only logs the address; Unity opens it in the browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed in this stub, while Unity reports the real display in pixels.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// No image file is written here; Unity saves a PNG of the frame.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("screenshot " + filename + " (no renderer)"); }
    }

    /// <summary>Values survive a restart in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        internal static string loadedFrom;

        static string File()
        {
            string path = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
            if (path != loadedFrom)
            {
                loadedFrom = path;
                values.Clear();
                if (System.IO.File.Exists(path))
                    foreach (string line in System.IO.File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                            values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
            }
            return path;
        }

        /// <summary>
        /// Every change rewrites the whole file at once; Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            string path = File();
            values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
                lines.Add(pair.Key + "\t" + pair.Value);
            System.IO.File.WriteAllLines(path, lines);
        }

        static string Get(string key)
        {
            File();
            return values.TryGetValue(key, out string v) ? v : null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    }

    public class AsyncOperation
    {
        internal int sceneIndex;
        public bool allowSceneActivation = true;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>Progress rises to 0.9 over three frames, then the scene loads once activation is allowed.</summary>
        internal void Progress()
        {
            if (progress < 0.9f)
                progress = Math.Min(0.9f, progress + 0.3f);
            else if (allowSceneActivation)
                SceneManagement.SceneManager.LoadScene(sceneIndex);
        }

        internal void Done()
        {
            progress = 1f;
            isDone = true;
            EngineHost.loads.Remove(this);
        }
    }

    #pragma warning disable CS8981
    public struct jvalue { }
#pragma warning restore CS8981

    /// <summary>There is no Java VM: every call throws, and callers fall back.</summary>
    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name) { throw new InvalidOperationException("no Java VM: " + name); }
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw new InvalidOperationException("no Java VM"); }
        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw new InvalidOperationException("no Java VM"); }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { throw new InvalidOperationException("no Java VM"); }
    }

    public class AndroidJavaObject : IDisposable
    {
        public IntPtr GetRawObject() { throw new InvalidOperationException("no Java VM"); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new InvalidOperationException("no Java VM: " + className); }
        public T GetStatic<T>(string fieldName) { throw new InvalidOperationException("no Java VM"); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { EngineHost.LoadScene(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = sceneBuildIndex };
            EngineHost.loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The namespace a script imports; nothing in it is called.</summary>
    public interface ISocialPlatform { }
}
