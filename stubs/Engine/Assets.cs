// Stand-in for the Unity engine's assets and storage: Resources (from Assets/Resources), PlayerPrefs
// (a file under persistentDataPath), Texture2D (PNG through BigGustave), WWW (http:// and file://)
// and the webcam (WebCamTexture, WebCamDevice, with devices from the player's settings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using BigGustave;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        byte[] mBgra;
        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            mBgra = new byte[width * height * 4];
        }
        /// <summary>
        /// The format and mipmap arguments are ignored, so every texture holds 32-bit BGRA pixels
        /// with no mipmaps, whereas Unity allocates the requested format and mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public byte[] EncodeToPNG() { return PngBuilder.FromBgra32Pixels(mBgra, width, height, true).Save(); }

        /// <summary>Replaces size and pixels with the decoded PNG; false when the bytes are no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            // Only PNG data decodes here. Unity's LoadImage also reads JPG, but in this stub JPG
            // bytes return false and leave the texture's size and pixels unchanged.
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            width = png.Width; height = png.Height;
            mBgra = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, y);
                    int i = (y * width + x) * 4;
                    mBgra[i] = p.B; mBgra[i + 1] = p.G; mBgra[i + 2] = p.R; mBgra[i + 3] = p.A;
                }
            return true;
        }
    }

    public class WWW : YieldInstruction
    {
        static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>Fetches at once; a yield on it resumes the next frame.</summary>
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring(7));
                else
                {
                    // The request blocks the calling thread until the response arrives or the
                    // five-second timeout passes, so isDone is already true when the constructor
                    // returns. Unity's WWW downloads in the background, and its isDone stays false
                    // until the download finishes.
                    var response = sHttp.GetAsync(url).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
            isDone = true;
        }

        /// <summary>A new texture each read; as in Unity, a small 8x8 stand-in image when the data is no image.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                return bytes != null && t.LoadImage(bytes) ? t : new Texture2D(8, 8);
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (bytes != null) tex.LoadImage(bytes); }
    }

    public struct WebCamDevice
    {
        public string name { get; set; }
    }

    public class WebCamTexture : Texture
    {
        /// <summary>Set by the player's settings.</summary>
        public static WebCamDevice[] devices = new WebCamDevice[0];
        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; width = requestedWidth; height = requestedHeight; }
        public void Stop() { isPlaying = false; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            Object o;
            if (sLoaded.TryGetValue(path, out o) && type.IsInstanceOfType(o)) return o;
            foreach (var ext in new[] { ".json", ".png", ".txt", ".csv" })
            {
                string file = Path.Combine(Root, path + ext);
                if (!File.Exists(file)) continue;
                o = LoadFile(file);
                if (o == null || !type.IsInstanceOfType(o)) continue;
                o.name = Path.GetFileName(path);
                sLoaded[path] = o;
                return o;
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(o => o != null).ToArray();
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (var key in sLoaded.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList()) sLoaded.Remove(key);
        }

        static Object LoadFile(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".png":
                    var tex = new Texture2D(2, 2);
                    return tex.LoadImage(File.ReadAllBytes(file)) ? tex : null;
                // A .json resource becomes an object of the class named by its "class" property,
                // whereas Unity loads any .json under Resources as a TextAsset.
                case ".json":
                    using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        string cls = doc.RootElement.GetProperty("class").GetString();
                        Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(cls)).FirstOrDefault(x => x != null);
                        if (t == null) { Debug.LogError("Resources: no class " + cls + " for " + file); return null; }
                        return (Object)Fill(t, doc.RootElement);
                    }
                default:
                    return new TextAsset { text = File.ReadAllText(file) };
            }
        }

        /// <summary>Fills the fields the JSON names; a GameObject field names a prefab by resource path.</summary>
        static object Fill(Type type, JsonElement json)
        {
            object target = Activator.CreateInstance(type);
            foreach (var p in json.EnumerateObject())
            {
                var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (f != null) f.SetValue(target, Value(f.FieldType, p.Value));
            }
            return target;
        }

        static object Value(Type type, JsonElement v)
        {
            if (type == typeof(GameObject))
            {
                var prefab = Engine.Prefab(v.GetString());
                if (prefab == null) Debug.LogError("Resources: no prefab " + v.GetString());
                return prefab;
            }
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type.IsArray)
            {
                var items = v.EnumerateArray().ToList();
                var arr = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Value(type.GetElementType(), items[i]), i);
                return arr;
            }
            return Fill(type, v);
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> sValues;
        static readonly Dictionary<string, object> sChanged = new Dictionary<string, object>();
        static string sLoadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static void Ensure()
        {
            if (sLoadedFrom == Application.persistentDataPath) return;
            sLoadedFrom = Application.persistentDataPath;
            sChanged.Clear();
            sValues = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        static bool TryGet(string key, out object value)
        {
            Ensure();
            if (sChanged.TryGetValue(key, out value)) return true;
            JsonElement e;
            if (!sValues.TryGetValue(key, out e)) return false;
            value = e.ValueKind == JsonValueKind.Number ? (object)e.GetInt32() : e.GetString();
            return true;
        }

        public static bool HasKey(string key) { object v; return TryGet(key, out v); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return TryGet(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return TryGet(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Ensure(); sChanged[key] = value; }
        public static void SetString(string key, string value) { Ensure(); sChanged[key] = value; }

        public static void Save()
        {
            Ensure();
            var all = sValues.ToDictionary(p => p.Key, p => (object)p.Value);
            foreach (var p in sChanged) all[p.Key] = p.Value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }
    }
}
