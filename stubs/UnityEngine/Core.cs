// Stand-in for the Unity engine: objects, components, transforms, lifecycle, coroutines, time, input, scenes, resources, prefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        public string name { get; set; } = "";

        public override string ToString() => name;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.destroyQueue.Add((obj, Time.time + t));
        }
        /// <summary>
        /// Here the root of whatever object is passed is kept, even for a child, unlike Unity,
        /// which applies DontDestroyOnLoad only to root objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.persistent = true;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
                return Engine.Scene().Where(g => g.activeInHierarchy).Cast<T>().ToArray();
            return Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool engineAwoken;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public new string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        /// <summary>Called once when the owning object first wakes, before any script's Awake there.</summary>
        internal virtual void EngineAwake() { }
        /// <summary>Called each rendered frame (after LateUpdate) on live components of active objects.</summary>
        internal virtual void EngineUpdate(float dt) { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && go != null && go.live && go.activeInHierarchy && mb.awoken && !destroyed)
                {
                    if (value && !mb.enabledState) { mb.enabledState = true; Engine.Call(mb, "OnEnable"); }
                    else if (!value && mb.enabledState) { mb.enabledState = false; Engine.Call(mb, "OnDisable"); }
                }
            }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<(string name, float at, float rate)> invokes = new List<(string, float, float)>();

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(e, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (go == null || destroyed || (go.live && !go.activeInHierarchy))
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive");
                return null;
            }
            var c = new Coroutine { owner = this, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop();
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToList()) c.Stop();
        }
        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.name == methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// The new object is named after its type, unlike Unity, which leaves it unnamed. Neither
        /// Awake nor OnEnable is called on it here, unlike Unity, which calls both on creation.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool live, isPrefab, persistent;
        bool _active = true;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            tf = new Transform { go = this };
            components.Add(tf);
            Engine.objects.Add(this);
            live = !Engine.building;
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform => tf;
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !destroyed && (tf.parent == null || tf.parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            var all = tf.Hierarchy().Select(t => t.go).ToList();
            var before = all.Select(g => g.activeInHierarchy).ToList();
            _active = value;
            for (int i = 0; i < all.Count; i++)
            {
                var g = all[i];
                if (!g.live || g.isPrefab || g.destroyed || before[i] == g.activeInHierarchy) continue;
                if (g.activeInHierarchy) Engine.Wake(g); else Engine.Deactivate(g);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is Transform nt)
            {
                nt.CopyFrom(tf);
                components[components.IndexOf(tf)] = nt;
                tf = nt;
                return nt;
            }
            components.Add(c);
            if (live && !isPrefab && activeInHierarchy) Engine.WakeComponent(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            tf.Hierarchy().Where(t => includeInactive || t.go.activeInHierarchy || !live)
              .SelectMany(t => t.go.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = tf; t != null; t = t.parent)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public bool CompareTag(string t) => tag == t;
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            if (!Engine.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => Engine.Scene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public enum Space { Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform o)
        {
            localPosition = o.localPosition; localRotation = o.localRotation; localScale = o.localScale;
            _parent = o._parent; children = o.children;
            foreach (var c in children) c._parent = this;
            if (_parent != null) _parent.children[_parent.children.IndexOf(o)] = this;
        }
        internal IEnumerable<Transform> Hierarchy()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.Hierarchy()) yield return d;
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += rotation * t;
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self) => localRotation = localRotation * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z));
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    // ---------- coroutines and yields ----------
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        float until;
        int frame;

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
        internal bool Ready()
        {
            switch (wait)
            {
                case null: return Time.frameCount > frame;
                case WaitForSeconds _: return Time.time >= until;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return Time.frameCount > frame;
            }
        }
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; }
                else if (y is IEnumerator inner) { stack.Push(inner); continue; }
                wait = y;
                if (y is WaitForSeconds w) until = Time.time + w.seconds;
                frame = Time.frameCount;
                return;
            }
        }
        internal void Tick()
        {
            if (done) return;
            if (!Ready()) return;
            Advance();
        }
    }

    // ---------- time, input, prefs, screen, app ----------
    public static class Time
    {
        /// <summary>
        /// These advance only inside EngineHost.Step, by the dt it is given. Unlike Unity, no time
        /// passes between steps, so realtimeSinceStartup is not wall-clock time.
        /// </summary>
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime, realtimeSinceStartup, fixedTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public enum KeyCode
    {
        Alpha1, Alpha2, Alpha3, Alpha4, B, C, F1, F2, J, K, U
    }

    public static class Input
    {
        internal static Dictionary<string, float> held = new Dictionary<string, float>();
        internal static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>(), pressOnly = new HashSet<string>();
        /// <summary>
        /// The held value is returned at once, unlike Unity, which eases keyboard axes toward it
        /// over several frames, so GetAxisRaw matches GetAxis here.
        /// </summary>
        public static float GetAxis(string axisName) => held.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => held.ContainsKey(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        /// <summary>
        /// This is always empty, as if no controller were connected, unlike Unity, which lists the
        /// connected ones.
        /// </summary>
        public static string[] GetJoystickNames() => new string[0];
    }

    /// <summary>Keys in memory; once the host names a file (EngineHost.KeepPrefsInFile) they are loaded from it and
    /// Save writes them back, one "key=int:VALUE" or "key=float:VALUE" line each.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs = new Dictionary<string, object>();
        internal static string file;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void Save()
        {
            if (file == null) return;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)));
            System.IO.File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + (p.Value is int ? "int:" : "float:") + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
        internal static void Load()
        {
            if (!System.IO.File.Exists(file)) return;
            foreach (var line in System.IO.File.ReadAllLines(file))
            {
                int eq = line.LastIndexOf('=');
                var typed = line.Substring(eq + 1).Split(':');
                prefs[line.Substring(0, eq)] = typed[0] == "int" ? int.Parse(typed[1], CultureInfo.InvariantCulture) : (object)float.Parse(typed[1], CultureInfo.InvariantCulture);
            }
        }
    }

    public enum CursorLockMode { None, Locked }
    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }
    public static class Screen
    {
        public static int width = 1920, height = 1080;
        static bool _full;
        /// <summary>
        /// Setting this only stores the flag and reports it, unlike Unity, which switches the
        /// window mode.
        /// </summary>
        public static bool fullScreen { get => _full; set { _full = value; EngineHost.Report("screen", width + "x" + height + (value ? " full screen" : " windowed")); } }
        public static void SetResolution(int w, int h, bool full)
        {
            width = w; height = h; fullScreen = full;
        }
    }
    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// The URL is only reported to the host, and no browser opens as it would in Unity.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Report("url", url);
        /// <summary>
        /// This only sets QuitRequested and reports it, unlike a Unity player, which closes.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; EngineHost.Report("quit", "Application.Quit"); }
    }
    public static class Debug
    {
        /// <summary>
        /// Messages go to EngineHost.Report rather than to Unity's console.
        /// </summary>
        public static void Log(object message) => EngineHost.Report("log", message?.ToString());
        public static void LogWarning(object message) => EngineHost.Report("warning", message?.ToString());
        public static void LogError(object message) => EngineHost.Report("error", message?.ToString());
        public static void LogException(Exception e) => EngineHost.Report("error", e.ToString());
    }

    public static class Resources
    {
        internal static Dictionary<string, Func<Object>> makers = new Dictionary<string, Func<Object>>();
        internal static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var o) && o) return o;
            if (!makers.TryGetValue(path, out var make)) return null;
            bool was = Engine.building;
            Engine.building = true;
            try { o = make(); }
            finally { Engine.building = was; }
            if (o is GameObject g) EngineHost.Prefab(g);
            return loaded[path] = o;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    // ---------- attributes ----------
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }

    // ---------- the engine loop ----------
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static bool building, inFrame;
        internal static float fixedAccumulator;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Scene() => objects.Where(g => g.live && !g.destroyed && !g.isPrefab).ToList();
        internal static IEnumerable<T> Live<T>() where T : Component =>
            Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>().Where(c => !c.destroyed)).ToList();

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }
        internal static bool Call(Component c, string name, object arg = null)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb && name == "Start") mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
        /// <summary>Calls a method by name on every script of the object, enabled or not.</summary>
        internal static bool Message(GameObject go, string method, object arg)
        {
            if (go == null || go.destroyed) return false;
            bool any = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) any |= Call(mb, method, arg);
            return any;
        }

        internal static void WakeComponent(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.engineAwoken) { c.engineAwoken = true; c.EngineAwake(); }
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && !mb.enabledState && !mb.destroyed && mb.go.activeInHierarchy) { mb.enabledState = true; Call(mb, "OnEnable"); }
            }
        }
        internal static void Wake(GameObject g)
        {
            g.live = true;
            if (!g.activeInHierarchy) return;
            foreach (var c in g.components.ToList()) WakeComponent(c);
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                mb.StopAllCoroutines();
            }
        }
        internal static void WakePending()
        {
            foreach (var g in objects.Where(g => !g.live && !g.isPrefab && !g.destroyed).ToList()) g.live = true;
            foreach (var g in objects.ToList()) if (g.live && !g.isPrefab && !g.destroyed && g.components.Any(c => !c.engineAwoken || c is MonoBehaviour m && !m.awoken)) Wake(g);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                var all = g.transform.Hierarchy().Reverse().Select(t => t.go).ToList();
                foreach (var x in all)
                    foreach (var c in x.components.ToList()) DestroyComponent(c, false);
                foreach (var x in all) { x.destroyed = true; objects.Remove(x); }
                g.transform._parent?.children.Remove(g.transform);
                g.transform._parent = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.go); return; }
                DestroyComponent(c, true);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c, bool remove)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                mb.invokes.Clear();
            }
            c.destroyed = true;
            if (remove) c.go.components.Remove(c);
        }

        // ----- cloning -----
        internal static Object Clone(Object original, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool was = building;
            building = true;
            GameObject root;
            try
            {
                root = CloneObject(srcGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
                root.transform._parent = null;
            }
            finally { building = was; }
            root.name = srcGo.name + "(Clone)";
            var rt = root.transform;
            if (parent != null) { rt._parent = parent; parent.children.Add(rt); }
            rt.position = pos;
            rt.rotation = rot;
            if (!building) foreach (var t in rt.Hierarchy().ToList()) Wake(t.go);
            return (Object)map[original];
        }
        static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, isStatic = src.isStatic };
            if (!src.activeSelf) g.SetActive(false);
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component n;
                if (c is Transform && c.GetType() == typeof(Transform)) n = g.transform;
                else n = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (var child in src.transform.children) CloneObject(child.go, map);
            return g;
        }
        static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;
        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (var b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component) && b != typeof(Object) && b != typeof(object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsEngineType(b) && (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))) continue;
                    yield return f;
                }
        }
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var x in list) nl.Add(CopyValue(x, map));
                return nl;
            }
            if (t.IsGenericType && v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            if (t.IsValueType) return v;
            if (t.IsSerializable || IsEngineType(t))
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        // ----- frames -----
        static void StartPass()
        {
            foreach (var mb in Live<MonoBehaviour>())
                if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
        }
        static void Each(string method)
        {
            // As Unity: a behaviour enabled during this pass is first called next pass.
            foreach (var mb in Live<MonoBehaviour>().Where(m => m.started && m.enabled).ToList())
                if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, method);
        }
        internal static void Frame(float dt)
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = dt;
                Time.unscaledTime += dt;
                Time.realtimeSinceStartup += dt;
                Time.deltaTime = dt * Time.timeScale;
                Time.time += Time.deltaTime;
                StartPass();
                fixedAccumulator += Time.deltaTime;
                // Unlike Unity, whose Time.maximumDeltaTime bounds a frame's step, nothing bounds
                // dt here: Step(1f) at the default fixedDeltaTime of 0.02 runs 50 FixedUpdate
                // passes in one frame.
                while (fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.fixedTime += Time.fixedDeltaTime;
                    var keep = Time.deltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Each("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Time.deltaTime = keep;
                    StartPass();
                }
                StartPass();
                Each("Update");
                foreach (var mb in Live<MonoBehaviour>())
                {
                    foreach (var inv in mb.invokes.ToList())
                    {
                        if (Time.time < inv.at || mb.destroyed || !mb.invokes.Contains(inv)) continue;
                        mb.invokes.Remove(inv);
                        if (inv.rate >= 0) mb.invokes.Add((inv.name, inv.at + Math.Max(inv.rate, 0.0001f), inv.rate));
                        Call(mb, inv.name);
                    }
                    foreach (var c in mb.coroutines.ToList()) c.Tick();
                }
                Each("LateUpdate");
                foreach (var c in Live<Component>()) c.EngineUpdate(Time.deltaTime);
                foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
                Input.down.Clear(); Input.up.Clear();
                foreach (var p in Input.pressOnly) { Input.held.Remove(p); Input.up.Add(p); }
                Input.pressOnly.Clear();
                SceneManagement.SceneManager.RunPending();
            }
            finally { inFrame = false; }
        }
    }

    /// <summary>The host's side of the engine stand-in: scenes, resources, input, frames and reports.</summary>
    public static class EngineHost
    {
        public static event Action<string, string> Reported;
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;

        public static void Report(string kind, string text)
        {
            Log.Add(kind + ": " + text);
            Reported?.Invoke(kind, text);
        }
        public static void RegisterScene(string name, int buildIndex, Action build) => SceneManagement.SceneManager.Register(name, buildIndex, build);
        public static void AddResource(string path, Func<Object> make) => Resources.makers[path] = make;
        /// <summary>Marks a built object (and its children) as a prefab asset: it never runs until instantiated.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (var t in go.transform.Hierarchy()) { t.go.isPrefab = true; Engine.objects.Remove(t.go); }
            return go;
        }
        /// <summary>Runs code that builds objects without waking them, as a scene load does.</summary>
        public static void Build(Action build)
        {
            bool was = Engine.building;
            Engine.building = true;
            try { build(); }
            finally { Engine.building = was; }
        }
        public static void Step(float dt = 1f / 60f) => Engine.Frame(dt);
        public static void Press(string name) { Input.down.Add(name); Input.held[name] = 1f; Input.pressOnly.Add(name); }
        public static void Hold(string name, float value = 1f) { if (!Input.held.ContainsKey(name)) Input.down.Add(name); Input.held[name] = value; Input.pressOnly.Remove(name); }
        public static void Release(string name) { if (Input.held.Remove(name)) Input.up.Add(name); Input.pressOnly.Remove(name); }
        public static IEnumerable<GameObject> SceneObjects => Engine.Scene();
        /// <summary>Keeps PlayerPrefs in a plain file, as a built game keeps them on disk: the file GAME_PREFS_FILE names,
        /// else prefs.txt under the user's local application-data folder. Loads what it holds now.</summary>
        public static void KeepPrefsInFile()
        {
            PlayerPrefs.file = Environment.GetEnvironmentVariable("GAME_PREFS_FILE")
                ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                    Environment.SpecialFolderOption.DoNotVerify), "Game", "prefs.txt");
            PlayerPrefs.Load();
        }
        /// <summary>Clears every object, time, input, prefs and reports, for a fresh run.</summary>
        public static void Reset()
        {
            foreach (var g in Engine.objects.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            Engine.objects.Clear(); Engine.destroyQueue.Clear(); Engine.fixedAccumulator = 0;
            SceneManagement.SceneManager.pending.Clear();
            Physics.Clear();
            Resources.loaded.Clear();
            PlayerPrefs.prefs.Clear();
            Input.held.Clear(); Input.down.Clear(); Input.up.Clear(); Input.pressOnly.Clear();
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.fixedTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Log.Clear(); QuitRequested = false;
            SceneManagement.SceneManager.Reset();
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }
    public static class SceneManager
    {
        static readonly List<(string name, int index, Action build)> scenes = new List<(string, int, Action)>();
        static Scene active;
        internal static readonly List<(Scene scene, AsyncOperation op, int frame)> pending = new List<(Scene, AsyncOperation, int)>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>Drops the last run's sceneLoaded handlers.</summary>
        internal static void Reset() { sceneLoaded = null; }

        internal static void Register(string name, int index, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, index, build));
        }
        static Scene Get(string name)
        {
            var s = scenes.FirstOrDefault(x => x.name == name);
            // A scene name or build index that was never registered throws here, unlike Unity,
            // which logs an error and loads nothing.
            if (s.name == null) throw new ArgumentException("Scene '" + name + "' is not in the build");
            return new Scene { name = s.name, buildIndex = s.index };
        }
        static Scene Get(int index)
        {
            var s = scenes.FirstOrDefault(x => x.index == index);
            if (s.name == null) throw new ArgumentException("Scene with build index " + index + " is not in the build");
            return new Scene { name = s.name, buildIndex = s.index };
        }
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Queue(Get(sceneName), null, 0);
        public static void LoadScene(int sceneBuildIndex) => Queue(Get(sceneBuildIndex), null, 0);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(Get(sceneBuildIndex), new AsyncOperation(), 1);
        static AsyncOperation Queue(Scene s, AsyncOperation op, int frames)
        {
            if (!Engine.inFrame && op == null) { Load(s); return null; }
            pending.Add((s, op, Time.frameCount + frames));
            return op;
        }
        internal static void RunPending()
        {
            var due = pending.Where(p => p.frame <= Time.frameCount).ToList();
            if (due.Count == 0) return;
            foreach (var p in due) pending.Remove(p);
            var last = due.Last();
            Load(last.scene);
            foreach (var p in due) if (p.op != null) p.op.isDone = true;
        }
        static void Load(Scene s)
        {
            foreach (var g in Engine.objects.Where(g => g.transform.parent == null && !g.transform.root.gameObject.persistent).ToList())
                Engine.DestroyNow(g);
            Engine.destroyQueue.RemoveAll(d => !d.obj);
            active = s;
            EngineHost.Report("scene", s.name);
            bool was = Engine.building;
            Engine.building = true;
            try { scenes.First(x => x.name == s.name).build(); }
            finally { Engine.building = was; }
            Engine.WakePending();
            sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        }
    }
}
