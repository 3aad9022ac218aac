// Stand-in for Unity: Time, Screen, Input, Application, Resources, PlayerPrefs, Debug, and the
// AndroidJavaClass/AndroidJavaObject calls into the Android activity that shows ad spots.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        /// <summary>
        /// Unity measures deltaTime from real frame time, while here every frame lasts a fixed
        /// sixtieth of a second scaled by timeScale.
        /// </summary>
        public static float deltaTime { get { return timeScale / 60f; } }
        public static float fixedDeltaTime { get { return 1 / 60f; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 640 by 1136, whereas Unity reports the actual screen size.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool down, held, up;
        internal static KeyCode key;

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode k) { return k != KeyCode.None && key == k; }
        public static bool anyKeyDown { get { return key != KeyCode.None || down; } }
    }

    public static class Application
    {
        public static void LoadLevel(int index) { Engine.RequestScene(index, index.ToString()); }
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static void LoadLevelAsync(int index) { LoadLevel(index); }

        public static void Quit()
        {
            Engine.Print("quit");
            Engine.quit = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return LoadAll<Object>(path).FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<Object> list;
            return Engine.assets.TryGetValue(path, out list) ? list.OfType<T>().ToArray() : new T[0];
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        internal static void Reset() { values = null; }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(Engine.PrefsPath))
                        foreach (string line in File.ReadAllLines(Engine.PrefsPath))
                        {
                            int eq = line.IndexOf('='), v;
                            if (eq > 0 && int.TryParse(line.Substring(eq + 1), out v))
                                values[line.Substring(0, eq)] = v;
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every SetInt rewrites the whole file at once, whereas Unity writes prefs to disk on
            // Save or quit.
            File.WriteAllLines(Engine.PrefsPath, Values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("log " + message); }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Only prints the method name; no Java method is called.
        /// </summary>
        public void Call(string methodName, params object[] args) { Engine.Print("android " + methodName); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() { return new T(); }
    }
}
