// Stand-in for the Unity engine (headless): Application, Debug, PlayerPrefs, JsonUtility, WWW, Android Java binding, Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        /// <summary>
        /// The platform is fixed at Android here, whatever machine runs the code, while Unity
        /// reports the platform it is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.game";
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("save");
        /// <summary>
        /// Only logs and sets a flag for the harness to read, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.Log("Application.Quit"); Engine.QuitRequested = true; }
        public static void OpenURL(string url) => Engine.Log("Application.OpenURL: " + url);
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here, unlike Unity, which returns true in development builds and the
        /// Editor.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
        public static void LogError(object message) => Engine.Log("Error: " + message);
    }

    // Kept in <persistentDataPath>/playerprefs.json, written after every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Reload()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var v = p.Value.GetProperty("v");
                string t = p.Value.GetProperty("t").GetString();
                values[p.Name] = t == "i" ? v.GetInt32() : t == "f" ? (object)v.GetSingle() : v.GetString();
            }
        }
        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var o = values.ToDictionary(kv => kv.Key, kv => new Dictionary<string, object> { ["t"] = kv.Value is int ? "i" : kv.Value is float ? "f" : "s", ["v"] = kv.Value });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(o, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void SetInt(string key, int value) { values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { values[key] = value; Write(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Write(); }
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) Write(); }
        public static void DeleteAll() { values.Clear(); Write(); }
        public static void Save() => Write();
    }

    // Public and [SerializeField] fields by name; unknown keys are ignored.
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return (T)Read(doc.RootElement, typeof(T), null);
            }
        }
        static object Read(JsonElement e, Type t, object current)
        {
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (e.ValueKind != JsonValueKind.Object || t.IsArray || Serialized.IsList(t))
                return Values.FromJson(e, t, current, Read);
            object o = current ?? Cloner.New(t);
            var fields = Serialized.Fields(t);
            foreach (var p in e.EnumerateObject())
            {
                var f = fields.FirstOrDefault(x => x.Name == p.Name);
                if (f != null) f.SetValue(o, Read(p.Value, f.FieldType, null));
            }
            return o;
        }
    }

    // file:// reads the file; http(s) is tried for real (at most 5 s). Either way it is done on the next frame.
    public class WWW : CustomYieldInstruction
    {
        static readonly List<WWW> pending = new List<WWW>();
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<byte[]> task;
        readonly int startFrame;
        byte[] data;
        public string url { get; }
        public bool isDone { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            startFrame = Engine.frameCount;
            if (url != null && url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                task = Task.Run(() => http.GetByteArrayAsync(url));
            pending.Add(this);
        }
        internal static void PollAll()
        {
            foreach (var w in pending.ToArray()) if (w.startFrame < Engine.frameCount) w.Finish();
        }
        void Finish()
        {
            pending.Remove(this);
            if (isDone) return;
            try
            {
                if (task != null)
                {
                    if (!task.Wait(TimeSpan.FromSeconds(5))) throw new TimeoutException();
                    data = task.Result;
                }
                else
                {
                    string path = url != null && url.StartsWith("file://") ? url.Substring(7) : url ?? "";
                    if (!File.Exists(path)) throw new FileNotFoundException("Cannot connect to destination host");
                    data = File.ReadAllBytes(path);
                }
            }
            catch (Exception e)
            {
                var inner = e is AggregateException a ? a.GetBaseException() : e;
                // Any failure other than a missing local file becomes the same message, so HTTP
                // status errors such as 404 show up as an unresolved host, unlike Unity, which
                // reports the server's status.
                error = inner is FileNotFoundException ? inner.Message : "Cannot resolve destination host";
                data = new byte[0];
            }
            isDone = true;
        }
        public override bool keepWaiting => !isDone;
        public byte[] bytes { get { if (!isDone) Finish(); return data; } }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture { get { var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing here; on a phone Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate() { }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }

    // "com.x.y.Name" -> the public static class Android.Name of the stand-ins; none -> ClassNotFoundException.
    // CallStatic calls its public static method by name and argument count.
    public class AndroidJavaClass
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            string last = className.Substring(className.LastIndexOfAny(new[] { '.', '$' }) + 1);
            // No JNI is used: only the part after the last dot or dollar sign is matched, so two
            // Java classes with the same short name resolve to one type.
            type = typeof(AndroidJavaClass).Assembly.GetTypes().FirstOrDefault(t => t.Namespace == "Android" && t.Name == last && t.IsPublic)
                ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args, typeof(void));
        public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(methodName, args, typeof(T));

        object Invoke(string name, object[] args, Type ret)
        {
            args ??= new object[0];
            // The overload is chosen by argument count alone, not by parameter types as a Java
            // signature lookup would.
            var m = type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + name + "' in class " + type.Name);
            var ps = m.GetParameters();
            var conv = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                conv[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
            object r;
            try { r = m.Invoke(null, conv); }
            catch (TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
            if (ret == typeof(void) || r == null) return null;
            return ret.IsInstanceOfType(r) ? r : Convert.ChangeType(r, ret);
        }
    }
}
