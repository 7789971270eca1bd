// Stand-in for the platform side of the Unity engine (UnityEngine): Application, SystemLanguage,
// QualitySettings, PlayerPrefs (in memory), Resources and TextAsset, the Android device
// (AndroidJavaClass / AndroidJavaObject: calls are only recorded, nothing ever answers), the
// script attributes, Canvas / CanvasGroup / RectTransformUtility, Animation, Animator,
// ParticleSystem, AudioSource and AudioClip.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;   // the host sets it
        public static string lastOpenedURL;
        /// <summary>
        /// Always false in this stub, so code guarded by an editor check never runs here, unlike
        /// inside the Unity editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string persistentDataPath
        {
            get { string p = Path.Combine(Path.GetTempPath(), "unity-standin-persistent"); Directory.CreateDirectory(p); return p; }
        }
        public static void OpenURL(string url) { lastOpenedURL = url; }
        public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }
        public static void LoadLevel(int index) { EngineHost.LoadLevel(index); }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() { return level; }
        /// <summary>
        /// The applyExpensiveChanges argument is ignored and no settings change; only the stored
        /// level moves, whereas Unity applies the chosen quality level.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static T Get<T>(string key, T defaultValue) { return prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public class TextAsset : Object
    {
        byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        public byte[] bytes { get { return data; } }
        public string text { get { using (var r = new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true)) return r.ReadToEnd(); } }
    }

    // Assets: first what the host registered under the path, else files in <output>/Resources.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            Object registered = EngineHost.FindRegisteredResource(path);
            if (registered)
            {
                if (type.IsInstanceOfType(registered)) return registered;
                if (registered is GameObject go && typeof(Component).IsAssignableFrom(type) && go.GetComponent(type)) return go.GetComponent(type);
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                    if (File.Exists(file + ext))
                        return Cached(file + ext, () => new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) });
            bool sprite = type.IsAssignableFrom(typeof(Sprite));
            if ((sprite || type.IsAssignableFrom(typeof(Texture2D))) && File.Exists(file + ".png"))
                return Cached(file + ".png|" + sprite, () =>
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file + ".png"));
                    tex.name = Path.GetFileName(path);
                    if (!sprite) return tex;
                    Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    s.name = tex.name;
                    return s;
                });
            return null;
        }

        // Unity hands out the same asset object for every load of a path while it lives.
        static Object Cached(string key, Func<Object> create)
        {
            if (!loaded.TryGetValue(key, out Object o) || !o) loaded[key] = o = create();
            return o;
        }
    }

    // The Android device: no Java runs here. Every Call is recorded in `calls` and answered with
    // nothing, so no purchase, price or sign-in ever comes back to the game.
    public class AndroidJavaObject
    {
        public struct RecordedCall { public string method; public object[] args; }
        public static readonly List<RecordedCall> calls = new List<RecordedCall>();

        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(new RecordedCall { method = methodName, args = args ?? new object[] { null } });
        }
        public ReturnType GetStatic<ReturnType>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            return default(ReturnType);
        }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is discarded, so nothing adds the required component when the
        /// component is added, unlike Unity.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { protected PropertyAttribute() { } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        // The Canvas closest to the root among this one and its parents.
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c) root = c;
                }
                return root;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public static class RectTransformUtility
    {
        // Screen space is the world space of a screen-space-overlay canvas when no camera is given.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            Rect r = rect.rect;
            var corners = new Vector2[4];
            Vector3[] local = {
                new Vector3(r.x, r.y, 0), new Vector3(r.x + r.width, r.y, 0),
                new Vector3(r.x + r.width, r.y + r.height, 0), new Vector3(r.x, r.y + r.height, 0) };
            for (int i = 0; i < 4; i++)
            {
                Vector3 world = rect.TransformPoint(local[i]);
                corners[i] = cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
            }
            float area = 0;
            bool anyNeg = false, anyPos = false;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = corners[i], b = corners[(i + 1) % 4];
                area += a.x * b.y - b.x * a.y;
                float cross = (b.x - a.x) * (screenPoint.y - a.y) - (b.y - a.y) * (screenPoint.x - a.x);
                if (cross < 0) anyNeg = true;
                if (cross > 0) anyPos = true;
            }
            return Math.Abs(area) > 1e-6f && !(anyNeg && anyPos);
        }
    }

    public sealed class Animation : Behaviour
    {
        [NotCopied] public List<string> played = new List<string>();   // clip names, in order
        public string lastPlayed { get { return played.Count > 0 ? played[played.Count - 1] : null; } }
        /// <summary>
        /// Any name succeeds while the component is active and enabled; Unity returns false when no
        /// clip of that name exists.
        /// </summary>
        public bool Play(string animation)
        {
            if (!isActiveAndEnabled) return false;
            played.Add(animation);
            return true;
        }
    }

    public sealed class Animator : Behaviour { }

    public sealed class ParticleSystem : Component { }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        /// <summary>
        /// The channels and stream arguments are ignored and no sample data is created, unlike
        /// Unity, which keeps the channel count.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    // Every Play is recorded in `played`.
    public sealed class AudioSource : Behaviour
    {
        public static readonly List<(string name, float length)> played = new List<(string, float)>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>
        /// Only a record is kept and no sound plays; a missing clip or an inactive or disabled
        /// source records nothing.
        /// </summary>
        public void Play()
        {
            if (!clip || !isActiveAndEnabled) return;
            played.Add((clip.name, clip.length));
        }
    }
}
