// Stand-in for the Unity engine: Resources from a folder beside the program, PlayerPrefs in a file,
// Application settings the host may set, and Debug log lines on the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The Resources folder: beside the program unless the host points elsewhere.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        /// <summary>Host: a prefab (an inactive GameObject it built) served under a Resources path.</summary>
        public static void RegisterPrefab(string path, GameObject prefab) { prefabs[path] = prefab; }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/');
            if (loaded.TryGetValue((path, type), out var cached) && cached) return cached;
            Object result = null;
            var file = Path.Combine(root, path);
            if (type == typeof(GameObject)) result = prefabs.TryGetValue(path, out var p) ? p : null;
            else if (type == typeof(Sprite)) result = File.Exists(file + ".png") ? new Sprite(Path.GetFileName(path)) : null;
            else if (type == typeof(AudioClip)) result = File.Exists(file + ".wav") ? new AudioClip { name = Path.GetFileName(path) } : null;
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
                    result = (Object)JsonFields.Read(doc.RootElement, type);
                result.name = Path.GetFileName(path);
            }
            if (result != null) loaded[(path, type)] = result;
            return result;
        }

        /// <summary>Every asset of T at the path: a single file, or the files of a folder in name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(root, path);
            var names = Directory.Exists(dir)
                ? Directory.GetFiles(dir).Select(f => path + "/" + Path.GetFileNameWithoutExtension(f)).Distinct().OrderBy(x => x, StringComparer.Ordinal)
                : new[] { path }.AsEnumerable();
            return names.Select(n => Load<T>(n)).Where(x => x != null).ToArray();
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            // Any type and any path gives a new Font named by the path here, cached under that
            // pair, where Unity looks up a built-in asset of the requested type.
            if (!loaded.TryGetValue((path, type), out var font)) loaded[(path, type)] = font = new Font(path);
            return font;
        }

        /// <summary>Frees loaded assets; whatever still holds one keeps it.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            loaded.Clear();
            return new AsyncOperation();
        }
    }

    /// <summary>
    /// Empty in this stub; Unity's AsyncOperation reports isDone and progress and raises completed,
    /// none of which exist here.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    /// <summary>Unity's serialization rules for a ScriptableObject read from JSON.</summary>
    static class JsonFields
    {
        public static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(int)) return e.GetInt32();
            if (type == typeof(float)) return e.GetSingle();
            if (type == typeof(double)) return e.GetDouble();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt32());
            if (type == typeof(Sprite)) return new Sprite(e.GetString());
            if (type == typeof(Font)) return new Font(e.GetString());
            if (type.IsArray)
            {
                var items = e.EnumerateArray().ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Read(items[i], type.GetElementType()), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in e.EnumerateArray()) list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            var obj = Cloner.New(type);
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && e.TryGetProperty(f.Name, out var v))
                        f.SetValue(obj, Read(v, f.FieldType));
            return obj;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                var file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        /// <summary>
        /// Each SetString, and so each SetInt, rewrites the JSON file at once here, where Unity
        /// writes only on Save or on quit; also, SetInt stores the number as invariant-culture
        /// text.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, Thai = 36, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>Settings of the host: version, device language, data folders, network.</summary>
    public static class Application
    {
        public static string version = "1.0";
        public static SystemLanguage systemLanguage = FromCulture(CultureInfo.CurrentUICulture);
        /// <summary>
        /// A writable field here, so the host can point saves elsewhere; Unity's
        /// persistentDataPath, version and systemLanguage are read-only properties filled by the
        /// platform.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "neko");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// A fixed field the host or a test sets, where Unity asks the device; it stays reachable
        /// until something assigns NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        static SystemLanguage FromCulture(CultureInfo c)
        {
            // Only seven language codes are mapped, so a device in any other language reads as
            // Unknown here where Unity would name that language.
            switch (c.TwoLetterISOLanguageName)
            {
                case "ja": return SystemLanguage.Japanese;
                case "en": return SystemLanguage.English;
                case "ko": return SystemLanguage.Korean;
                case "ru": return SystemLanguage.Russian;
                case "es": return SystemLanguage.Spanish;
                case "th": return SystemLanguage.Thai;
                case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                default: return SystemLanguage.Unknown;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
