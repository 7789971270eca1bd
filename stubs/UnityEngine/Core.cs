// Stand-in for the core of the Unity engine (UnityEngine): objects, components, the transform tree,
// Instantiate / Destroy, messages, coroutines, the player loop, time, input, screen and the debug log.
// Unity itself does not run here: EngineHost is the host's handle on the loop (example/ and tests/ drive it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] internal sealed class NotCopiedAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public class Object
    {
        [NotCopied] internal bool isDestroyed;
        [NotCopied] string objectName = "";
        public string name
        {
            get { return this is Component c && c.owner != null ? c.owner.name : objectName; }
            set { if (this is Component c && c.owner != null) c.owner.name = value; else objectName = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : (!IsNull(b) && ReferenceEquals(a, b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) EngineHost.destroyQueue.Add((obj, Time.time + t)); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Unlike Unity, which applies DontDestroyOnLoad only to root GameObjects (or
            // components on them) and otherwise just warns, this stub walks up to the root and
            // marks the whole hierarchy to be kept.
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.objects.Where(g => !g.isDestroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        [NotCopied] internal List<Component> components = new List<Component>();
        [NotCopied] internal bool keepOnLoad;
        [NotCopied] bool active = true;
        [NotCopied] Transform ownTransform;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity only accepts tags defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineHost.objects.Add(this);
            ownTransform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
            active = value;
            foreach (GameObject g in transform.SelfAndDescendants().Select(t => t.gameObject).ToList())
            {
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (now && !was) g.Activated();
                else if (!now && was) foreach (var b in g.components.OfType<Behaviour>().ToList()) if (b.enabled) EngineHost.Message(b, "OnDisable");
            }
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }
        internal void SetActiveQuietly(bool value) { active = value; }
        internal void Activated()
        {
            foreach (Component c in components.ToList())
                if (!EngineHost.awoken.Contains(c)) EngineHost.Wake(c);
                else if (c is Behaviour b && b.enabled) EngineHost.Message(c, "OnEnable");
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            if (activeInHierarchy) EngineHost.Wake(c);
            return c;
        }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants().Select(t => t.gameObject)
                .Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in EngineHost.objects.ToList())
            {
                if (g.isDestroyed || !g.activeInHierarchy || g.name != parts[0]) continue;
                if (path.StartsWith("/") && g.transform.parent != null) continue;
                Transform found = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // A missing receiver only adds a plain line to EngineHost.log, where Unity reports it
            // as an error.
            if (!EngineHost.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        [NotCopied] internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.SendMessage(methodName, value, options);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent) received |= EngineHost.Send(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && EngineHost.awoken.Contains(this))
                    EngineHost.Message(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            if (EngineHost.Advance(co)) EngineHost.coroutines.Add(co);
            else co.done = true;
            return co;
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        [NotCopied] internal Transform parentTransform;
        [NotCopied] internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
                rotation = rot;
                position = pos;
            }
            if (!wasActive && gameObject.activeInHierarchy) foreach (Transform t in SelfAndDescendants()) if (t.gameObject.activeInHierarchy) t.gameObject.Activated();
        }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part && !c.isDestroyed)) == null) return null;
            return t;
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList()) foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = Unit(value); } }
        static Quaternion Unit(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0 ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : Quaternion.identity;
        }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? Unit(value) : Quaternion.Inverse(parentTransform.rotation) * Unit(value); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint(p); }
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Here anchoredPosition is simply the local position, so anchors and pivot play no part,
        /// unlike Unity, where it is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// The rect is built from sizeDelta and pivot alone, as if the anchors always coincided.
        /// With the defaults it is (-50, -50, 100, 100). In Unity, spread anchors also add the
        /// parent's size.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }

    public class YieldInstruction { internal virtual bool KeepWaiting { get { return false; } } }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until = float.NaN;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
        /// <summary>
        /// The deadline is fixed on the first check and never cleared. A WaitForSeconds object
        /// yielded a second time therefore no longer waits once that deadline has passed. Unity
        /// waits again each time a cached instance is yielded.
        /// </summary>
        internal override bool KeepWaiting { get { if (float.IsNaN(until)) until = Time.time + seconds; return Time.time < until; } }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int frame;
        internal bool done;
        internal override bool KeepWaiting { get { return !done; } }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Real time here is the sum of the dt values passed to Frame, so it stands still between
        /// frames, unlike Unity's wall-clock value.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        internal static bool held, down, up;
        public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }
        public static Vector3 acceleration { get { return EngineHost.acceleration; } }
        /// <summary>
        /// Only button 0 is simulated; buttons 1 and 2, which Unity reports, always read false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public struct Resolution { public int width, height; }
    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and Screen.height are read-only; here they can be set, and
        /// EngineHost.Reset puts them back to 1080 by 1920.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.log.Add(message == null ? "Null" : message.ToString()); }
    }

    public static class EngineHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<Component> awoken = new HashSet<Component>();
        internal static List<Component> toStart = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static Dictionary<string, Action> scenesByName = new Dictionary<string, Action>();
        static Dictionary<int, string> sceneNames = new Dictionary<int, string>();
        static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static string pendingLevel;
        static bool inFrame;
        static bool lastHeld;

        public static string loadedLevelName;
        public static List<string> levelRequests = new List<string>();
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static Vector3 acceleration;
        public static List<string> log = new List<string>();

        public static void RegisterScene(string name, int index, Action build) { scenesByName[name] = build; sceneNames[index] = name; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object FindRegisteredResource(string path) { return resources.TryGetValue(path, out Object o) ? o : null; }

        public static void Reset()
        {
            foreach (GameObject g in objects) { g.isDestroyed = true; foreach (Component c in g.components) c.isDestroyed = true; }
            objects.Clear(); awoken.Clear(); toStart.Clear(); coroutines.Clear(); destroyQueue.Clear();
            scenesByName.Clear(); sceneNames.Clear(); resources.Clear(); levelRequests.Clear(); log.Clear();
            pendingLevel = loadedLevelName = null;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            mousePosition = acceleration = Vector3.zero; mouseHeld = lastHeld = Input.held = Input.down = Input.up = false;
            Screen.width = 1080; Screen.height = 1920;
            DG.Tweening.DOTween.EngineReset();
            PlayerPrefs.DeleteAll();
            AndroidJavaObject.calls.Clear(); AudioSource.played.Clear();
            Application.lastOpenedURL = null; Application.systemLanguage = SystemLanguage.English;
            QualitySettings.SetQualityLevel(0);
            Lean.Localization.LeanLocalization.CurrentLanguage = "English";
        }

        public static void Frames(int count, float dt = 1f / 60f) { for (int i = 0; i < count; i++) Frame(dt); }
        public static void RunSeconds(float seconds, float dt = 1f / 60f) { Frames((int)Math.Ceiling(seconds / dt - 1e-4), dt); }
        public static void Frame(float dt = 1f / 60f)
        {
            inFrame = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt; Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale; Time.time += Time.deltaTime;
            Input.held = mouseHeld; Input.down = mouseHeld && !lastHeld; Input.up = !mouseHeld && lastHeld; lastHeld = mouseHeld;

            foreach (Component c in toStart.ToList())
                if (Live(c) && ((Behaviour)c).enabled) { toStart.Remove(c); Message(c, "Start"); }
            foreach (GameObject g in objects.ToList())
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour m && awoken.Contains(m) && !toStart.Contains(m) && Live(m) && m.enabled) Message(m, "Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !Live(co.owner)) { co.done = true; continue; }
                if (co.frame == Time.frameCount || co.waitingOn is YieldInstruction y && y.KeepWaiting) continue;
                if (!Advance(co)) co.done = true;
            }
            coroutines.RemoveAll(co => co.done);
            DG.Tweening.DOTween.EngineStep(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            inFrame = false;
            if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadNow(level); }
        }

        static bool Live(Component c) { return c && c.gameObject.activeInHierarchy; }

        // Runs a coroutine until its next wait; false when it has finished.
        internal static bool Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = top.Current;
                if (co.waitingOn is YieldInstruction y && !y.KeepWaiting && !(y is WaitForSeconds)) continue;
                co.frame = Time.frameCount;
                return true;
            }
            return false;
        }

        internal static void Wake(Component c)
        {
            if (c.isDestroyed || !awoken.Add(c)) return;
            Message(c, "Awake");
            if (c is Behaviour b && b.enabled) Message(c, "OnEnable");
            if (c is MonoBehaviour) toStart.Add(c);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }
        internal static bool Message(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }
        internal static bool Send(GameObject g, string name, object arg)
        {
            bool any = false;
            // Only enabled MonoBehaviours are reached here, and the GameObject's active state is
            // not checked. Unity instead also delivers messages to disabled scripts but skips
            // inactive GameObjects.
            foreach (Component c in g.components.ToList())
                if (c is MonoBehaviour m && m.enabled && Method(m.GetType(), name) != null) any |= Message(m, name, arg);
            return any;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform t in g.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components) DestroyComponent(c);
                    t.gameObject.isDestroyed = true;
                    objects.Remove(t.gameObject);
                }
                g.transform.parentTransform?.children.Remove(g.transform);
            }
            else if (obj is Component c && !(c is Transform)) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.isDestroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (awoken.Contains(c)) Message(c, "OnDestroy");
            c.isDestroyed = true;
            awoken.Remove(c); toStart.Remove(c);
        }

        /// <summary>
        /// An index with no registered scene is turned into its decimal text, so index 3 asks for a
        /// scene named "3".
        /// </summary>
        internal static void LoadLevel(int index) { LoadLevel(sceneNames.TryGetValue(index, out string n) ? n : index.ToString()); }
        internal static void LoadLevel(string name)
        {
            levelRequests.Add(name);
            if (inFrame) pendingLevel = name; else LoadNow(name);
        }
        static void LoadNow(string name)
        {
            // Roots are destroyed before the name is looked up, so an unregistered name leaves an
            // empty scene whose loadedLevelName is still updated. Unity instead refuses to load a
            // scene that is not in the build and keeps the current one.
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(g);
            loadedLevelName = name;
            if (scenesByName.TryGetValue(name, out Action build)) build();
        }
    }

    // Object.Instantiate: copies a hierarchy like Unity, remapping references inside it to the copies.
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source.transform, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            if (copy.activeInHierarchy) foreach (Transform t in copy.transform.SelfAndDescendants()) if (t.gameObject.activeInHierarchy) t.gameObject.Activated();
            return (Object)map[original];
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.name = parent == null ? src.name + "(Clone)" : src.name;
            g.tag = src.gameObject.tag;
            g.SetActiveQuietly(src.gameObject.activeSelf);
            map[src.gameObject] = g; map[src] = g.transform;
            foreach (Component c in src.gameObject.components) if (!(c is Transform)) map[c] = g.Attach(c.GetType());
            if (parent != null) { g.transform.parentTransform = parent; parent.children.Add(g.transform); }
            foreach (Transform child in src.children) CopyTree(child, g.transform, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NotCopiedAttribute))) continue;
                    if (!engineType && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engineType && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType))) continue;
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            if (value is Delegate d)
                return d.GetInvocationList().Length == 1 && d.Target != null && map.TryGetValue(d.Target, out object target)
                    ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            Type type = value.GetType();
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object o in list) copy.Add(Map(o, map));
                return copy;
            }
            if (type.Assembly != typeof(object).Assembly && (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly))
            {
                object copy = Activator.CreateInstance(type, true);
                map[value] = copy;
                for (Type t = type; t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Map(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
