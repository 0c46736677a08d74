// Stand-in for the Unity engine's player loop, and the host's handle on it: frames in real time,
// the lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy),
// coroutines, object lookup, cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame, under the sync lock, advances Time from the real clock, loads any pending scene
    /// and calls Start on eligible behaviours until none are left unstarted. It then sends Update,
    /// resumes coroutines that are due, sends LateUpdate and OnGUI, resumes end-of-frame coroutines
    /// and finally destroys what Destroy queued. Messages are found by reflection and cached per
    /// type and name, and an exception thrown inside one is logged. Build holds back Awake and
    /// OnEnable until its builder returns, and Clone runs inside it, so clones wake only once the
    /// whole copy is made.
    /// </summary>
    public class YieldInstruction { }

    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting { get { return false; } }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal int readyFrame;
        internal bool endOfFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    /// <summary>The host's player: builds time, frames, input and output around the scripts.</summary>
    public static class Player
    {
        internal static readonly object sync = new object();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly List<string> output = new List<string>();
        static List<Component> deferred;
        static Thread mainThread;
        static double lastFrame;
        static bool inEndOfFrame;

        public static int frameCount { get; private set; }
        static bool inFrame;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit { get; set; }
        /// <summary>When false, printed lines are kept but not written to the console.</summary>
        public static bool echo = true;

        /// <summary>Every line printed since the last Reset.</summary>
        public static string[] Output { get { lock (output) return output.ToArray(); } }

        public static void Print(string line)
        {
            lock (output) output.Add(line);
            if (echo) Console.WriteLine(line);
        }

        /// <summary>
        /// A fresh start of the app: every object is destroyed, time and input start again, and the
        /// device's data folder is dataFolder (a new temporary one when null), its PlayerPrefs read back.
        /// </summary>
        public static void Reset(string dataFolder = null)
        {
            lock (sync)
            {
                mainThread = Thread.CurrentThread;
                foreach (GameObject go in SceneManager.AllRoots().ToList()) DestroyNow(go);
                coroutines.Clear();
                toDestroy.Clear();
                SceneManager.Clear();
                lock (output) output.Clear();
                quit = false;
                frameCount = 0;
                lastFrame = clock.Elapsed.TotalSeconds;
                Time.Restart();
                Input.Clear();
                Application.SetDataFolder(dataFolder);
            }
        }

        /// <summary>Plays frames in real time, about sixty a second, for the given seconds.</summary>
        public static void Play(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (!quit && clock.Elapsed.TotalSeconds < end)
            {
                double next = clock.Elapsed.TotalSeconds + 1.0 / 60;
                Frame();
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Plays frames until the condition holds or the seconds run out; true when it held.</summary>
        public static bool PlayUntil(Func<bool> condition, float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (!condition())
            {
                if (quit || clock.Elapsed.TotalSeconds > end) return false;
                Play(1f / 60);
            }
            return true;
        }

        public static void Frame()
        {
            lock (sync)
            {
                inFrame = true;
                frameCount++;
                double now = clock.Elapsed.TotalSeconds;
                Time.Advance((float)(now - lastFrame));
                lastFrame = now;
                SceneManager.LoadPending();
                Input.NextFrame();

                List<Behaviour> live;
                do
                {
                    live = FindAll<Behaviour>().Where(b => !b.started && Eligible(b)).ToList();
                    foreach (Behaviour b in live)
                    {
                        if (b.started || !Eligible(b)) continue;
                        b.started = true;
                        object r = Send(b, "Start");
                        if (r is IEnumerator routine) ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                } while (live.Count > 0);

                SendAll("Update");
                foreach (Coroutine c in coroutines.ToList())
                {
                    if (!c.finished && !c.endOfFrame && c.readyFrame <= frameCount && (c.waiting == null || c.waiting())) Resume(c);
                }
                SendAll("LateUpdate");
                SendAll("OnGUI");
                inEndOfFrame = true;
                foreach (Coroutine c in coroutines.ToList())
                {
                    if (!c.finished && c.endOfFrame && c.readyFrame <= frameCount) { c.endOfFrame = false; Resume(c); }
                }
                inEndOfFrame = false;
                foreach (Object o in toDestroy.ToList()) DestroyNow(o);
                toDestroy.Clear();
                inFrame = false;
            }
        }

        static bool Eligible(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void SendAll(string message)
        {
            foreach (Behaviour b in FindAll<Behaviour>().ToList())
            {
                if (b.started && Eligible(b)) Send(b, message);
            }
        }

        static MethodInfo Message(Type type, string message)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (found != null) break;
                }
                messages[(type, message)] = found;
                return found;
            }
        }

        internal static object Send(Component c, string message)
        {
            MethodInfo m = Message(c.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Creates a component as the engine does and gives its serialised fields their defaults.</summary>
        internal static Component Create(Type type)
        {
            Component c = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Component)Activator.CreateInstance(type, true)
                : (Component)RuntimeHelpers.GetUninitializedObject(type);
            FillDefaults(c, 0);
            return c;
        }

        static bool Serialised(FieldInfo f)
        {
            return !f.IsStatic && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
            }
        }

        static void FillDefaults(object target, int depth)
        {
            if (depth > 4) return;
            foreach (FieldInfo f in Fields(target.GetType()).Where(Serialised))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = string.Empty;
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false))
                {
                    value = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>
        /// Brings the lifecycle of a hierarchy up to date: Awake on first activation, OnEnable and
        /// OnDisable as components become live or not. While a scene is built this waits until the
        /// builder returns. Deactivation stops the object's coroutines.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (go.isAsset) return;
            List<Component> all = go.transform.GetComponentsInChildren<Component>(true).ToList();
            if (deferred != null) { deferred.AddRange(all); return; }
            foreach (Component c in all) Refresh(c);
        }

        static void Refresh(Component c)
        {
            if (c.destroyed) return;
            bool active = c.gameObject.activeInHierarchy;
            if (!active)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            else if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed) return;
            }
            bool live = active && (!(c is Behaviour b) || b.enabled);
            if (live == c.enabledState) return;
            c.enabledState = live;
            Send(c, live ? "OnEnable" : "OnDisable");
        }

        /// <summary>Runs a builder, then wakes everything it made, as a scene load does.</summary>
        internal static void Build(Action builder)
        {
            List<Component> outer = deferred;
            deferred = new List<Component>();
            try
            {
                builder();
            }
            finally
            {
                List<Component> made = deferred.Distinct().ToList();
                deferred = outer;
                foreach (Component c in made) Refresh(c);
            }
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            return SceneManager.AllRoots().SelectMany(r => r.transform.GetComponentsInChildren<Component>(false)).OfType<T>();
        }

        /// <summary>The engine's scripting calls throw off the thread that plays the frames.</summary>
        internal static void OnMainThread(string call)
        {
            // A call from another thread throws InvalidOperationException here, where Unity throws
            // UnityException with a message of this form.
            if (mainThread != null && Thread.CurrentThread != mainThread) throw new InvalidOperationException(call + " can only be called from the main thread.");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            OnMainThread("StartCoroutine");
            lock (sync)
            {
                var c = new Coroutine(owner, routine);
                coroutines.Add(c);
                Resume(c);
                return c;
            }
        }

        internal static void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.finished = true;
            coroutines.Remove(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            lock (sync)
            {
                foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner)) c.finished = true;
                coroutines.RemoveAll(c => c.finished);
            }
        }

        static void Resume(Coroutine c)
        {
            c.waiting = null;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.stack.Clear();
                    break;
                }
                if (c.finished) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.readyFrame = frameCount + 1;
                if (y is WaitForSeconds w)
                {
                    float until = Time.time + w.seconds;
                    c.waiting = () => Time.time >= until;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.endOfFrame = true;
                    if (inFrame && !inEndOfFrame) c.readyFrame = frameCount;
                }
                else if (y is CustomYieldInstruction custom) c.waiting = () => !custom.keepWaiting;
                else if (y is AsyncOperation op) c.waiting = () => op.isDone;
                else if (y is Coroutine other) c.waiting = () => other.finished;
                return;
            }
            c.finished = true;
            coroutines.Remove(c);
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            lock (sync) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component comp && !(comp is Transform))
            {
                Finish(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            List<Component> all = go.transform.GetComponentsInChildren<Component>(true).ToList();
            foreach (Component c in all) Finish(c);
            foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else SceneManager.RemoveRoot(go);
        }

        static void Finish(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>
        /// Clones a whole hierarchy: values copied, references into the hierarchy pointed at the
        /// clones, the root named "X(Clone)"; the clones wake once all are made.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            lock (sync)
            {
                GameObject source = original as GameObject ?? (original as Component).gameObject;
                var map = new Dictionary<Object, Object>();
                GameObject copy = null;
                Build(() =>
                {
                    copy = CopyObject(source.transform, parent, map);
                    copy.name = source.name + "(Clone)";
                    foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    {
                        if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                    }
                    if (position.HasValue) copy.transform.position = position.Value;
                    if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                });
                return (T)map[original];
            }
        }

        static GameObject CopyObject(Transform from, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = from.gameObject.tag;
            go.layer = from.gameObject.layer;
            go.SetActive(from.gameObject.activeSelf);
            Transform t = go.transform;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            if (from is RectTransform rect) ((RectTransform)t).sizeDelta = rect.sizeDelta;
            map[from.gameObject] = go;
            map[from] = t;
            foreach (Component c in from.gameObject.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                ConstructorInfo ctor = c.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) ctor.Invoke(made, null);
                go.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in from.children) CopyObject(child, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Namespace?.StartsWith("UnityEngine") == true;
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.IsStatic || f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component)) continue;
                if (!engine && f.DeclaringType != typeof(Behaviour) && !Serialised(f)) continue;
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        /// <summary>
        /// Only engine objects, UnityEvent targets and lists or arrays of engine objects are
        /// remapped or copied. A serialised class instance, or a list or array of plain values, is
        /// handed over as is, so the clone shares it with the original. Unity's Instantiate gives
        /// the clone its own copy of these.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is UnityEventBase e) return e.CopyFor(d => d.Target is Object t && map.TryGetValue(t, out Object m) ? m : d.Target);
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
