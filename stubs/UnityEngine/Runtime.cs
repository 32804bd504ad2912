// Stand-in for the Unity engine's runtime services (UnityEngine.Time, Application, Screen, Input,
// PlayerPrefs, Resources, Debug, LayerMask, QualitySettings, yield instructions, Gizmos) and
// UnityEngine.SceneManagement. Not Unity's code: written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;

        public static float time { get { return (float)(Engine.s_inFixed ? Engine.s_fixedTime : Engine.s_time); } }
        public static float deltaTime { get { return Engine.s_inFixed ? fixedDeltaTime : Engine.s_deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Mathf.Max(0f, value); }
        }
    }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, WindowsPlayer, IPhonePlayer, Android }

    public enum SystemLanguage { English, Polish, Russian, Unknown }

    public static class Application
    {
        internal static string s_persistentDataPath = string.Empty;

        public static string persistentDataPath { get { return s_persistentDataPath; } }
        /// <summary>
        /// These are fixed values: isEditor is always false and platform is always LinuxPlayer on
        /// whatever machine runs this; Unity reports where it is really running.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string bundleIdentifier { get; set; } = "com.example.tankdefence";

        /// <summary>The machine's language: .NET's UI culture (from LC_ALL or LANG); others than these read Unknown.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "pl": return SystemLanguage.Polish;
                    case "ru": return SystemLanguage.Russian;
                }
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.s_mouse; } }
        public static int touchCount { get { return Engine.s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])Engine.s_touches.Clone(); } }

        /// <summary>
        /// Only button 0 is tracked, so right and middle buttons always read false here; Unity
        /// reports all mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && Engine.s_mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.s_mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Engine.s_mouseUp;
        }
    }

    /// <summary>Kept in memory and written to a plain text file under Application.persistentDataPath on Save.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            s_values.Clear();
            if (!File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        /// <summary>
        /// With no persistentDataPath set, nothing is written and values live only in memory; Unity
        /// stores preferences in its platform store, such as the registry or a preferences file,
        /// not in a text file.
        /// </summary>
        public static void Save()
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath))
                return;
            StringBuilder sb = new StringBuilder();
            foreach (var pair in s_values)
                sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    sb.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
            }
            return sb.ToString();
        }

        public static void SetString(string key, string value) { s_values[key] = value; }
        public static void SetInt(string key, int value) { s_values[key] = value.ToString(); }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteAll() { s_values.Clear(); }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return s_values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return s_values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }
    }

    /// <summary>Serves the assets the start program registered.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            Object o;
            return Engine.s_resources.TryGetValue(path, out o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is T)
                return (T)o;
            GameObject go = o as GameObject;
            return go != null ? go.GetComponent<T>() : null;
        }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Engine.Errors.Add(Convert.ToString(message));
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.LogException(exception);
        }

        /// <summary>
        /// These draw nothing; Unity draws the lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(Engine.s_layers, layerName);
        }
    }

    /// <summary>There is no renderer here: the level is accepted and changes nothing.</summary>
    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) { }
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string m_name;
        readonly int m_buildIndex;

        internal Scene(string name, int buildIndex)
        {
            m_name = name;
            m_buildIndex = buildIndex;
        }

        public string name { get { return m_name; } }
        public int buildIndex { get { return m_buildIndex; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Takes effect at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(Engine.SceneName(sceneBuildIndex));
        }

        public static Scene GetActiveScene()
        {
            return Engine.s_activeScene;
        }

        /// <summary>Unloading the only loaded scene is refused, as Unity refuses it.</summary>
        public static bool UnloadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex == Engine.s_activeScene.buildIndex)
            {
                Debug.LogWarning("Unloading the last loaded scene is not supported.");
                return false;
            }
            return false;
        }

        /// <summary>
        /// The mode passed is always Single; Unity passes the mode the scene was actually loaded
        /// with.
        /// </summary>
        internal static void RaiseLoaded(Scene scene)
        {
            try { if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single); }
            catch (Exception e) { Engine.LogException(e); }
        }

        internal static void RaiseUnloaded(Scene scene)
        {
            try { if (sceneUnloaded != null) sceneUnloaded(scene); }
            catch (Exception e) { Engine.LogException(e); }
        }
    }
}
