// Stand-in for the engine's Application, Resources, PlayerPrefs and Debug: data from the Assets folder
// beside the program, preferences kept in one plain file, the log on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

    public enum ThreadPriority { Low, BelowNormal, Normal }

    public static class Application
    {
        public static string dataPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"); } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static bool runInBackground { get; set; }

        public static void LoadLevelAdditive(string name)
        {
            Debug.Log("Scene '" + name + "' is not here: nothing loaded");
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            // Unlike Unity, nothing loads and the returned operation already reports isDone, so a
            // coroutine waiting on it resumes the next frame.
            LoadLevelAdditive(levelName);
            return new AsyncOperation();
        }

        /// <summary>
        /// Unity saves PlayerPrefs when the application quits, but here only the flag that
        /// RunFrames checks is set, so preferences not passed to Save are lost.
        /// </summary>
        public static void Quit() { Engine.s_QuitRequested = true; }

        /// <summary>
        /// The stand-in's entry for a host: runs up to <paramref name="frames"/> frames of the given
        /// length, stopping early once the game asked to quit. Returns the number of frames run.
        /// </summary>
        public static int RunFrames(int frames, float deltaTime)
        {
            int run = 0;
            while (run < frames && !Engine.s_QuitRequested)
            {
                Engine.RunFrame(deltaTime);
                run++;
            }
            return run;
        }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from Assets/Resources/&lt;path&gt;.txt; art and sound are not here (null).</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path + ".txt");
            if (!File.Exists(file)) return null;
            byte[] bytes = File.ReadAllBytes(file);
            return new TextAsset(bytes) { name = Path.GetFileName(path) };
        }

        /// <summary>
        /// Nothing is freed here, and the operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                // A leading byte-order mark is dropped, as the engine does.
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;

        /// <summary>The file: $PLAYERPREFS_FILE, or playerprefs.txt beside the program.</summary>
        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "playerprefs.txt") : path;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return s_Values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void DeleteAll() { Values.Clear(); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>
        /// Unity keeps ints and strings apart, but here a value stored with SetString that parses
        /// as a number is returned, and GetString returns the digits of an int.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        /// <summary>
        /// This draws nothing here, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}
