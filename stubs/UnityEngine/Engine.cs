// Stand-in for UnityEngine (Unity cannot be had here): Engine, the frame loop the host drives (Awake,
// Start, Update, coroutines, Destroy, LoadLevel), with Time and the coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<string> reported = new HashSet<string>();
        static bool inStep;
        static int pendingLevel = -1;

        public static Action<int> onLoadLevel;
        public static bool quit;
        // Every exception thrown by game code the engine called (Unity logs them and goes on); kept across Reset.
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static IReadOnlyList<GameObject> gameObjects => objects;
        public static float frameTime => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;

        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); toDestroy.Clear();
            pendingLevel = -1; quit = false;
            Time.Reset(); Input.Reset();
            Application.targetFrameRate = -1;
            UI.InputField.focused = null;
        }

        /// <summary>
        /// Unlike Unity's player loop, a frame here calls only Awake, Start and Update on
        /// behaviours, never FixedUpdate, LateUpdate, OnEnable, OnDisable or OnDestroy. Coroutines
        /// resume after every Update, and those waiting on WaitForEndOfFrame go last. Destruction
        /// and level loads happen after all of that.
        /// </summary>
        public static void Step()
        {
            inStep = true;
            try
            {
                Time.Advance(frameTime);
                Input.BeginFrame();
                AwakeAndStart();
                int n = objects.Count;
                for (int i = 0; i < n; i++)
                {
                    GameObject g = objects[i];
                    int m = g.components.Count;
                    for (int j = 0; j < m && g.activeInHierarchy; j++)
                        if (g.components[j] is MonoBehaviour b && b.started && b.enabled && !b.destroyed) Call(b, "Update");
                }
                int frame = Time.frameCount;
                foreach (Coroutine c in coroutines.ToArray())
                    if (!c.done && c.frame != frame && Ready(c)) Advance(c);
                List<(Coroutine, int)> endOfFrame = new List<(Coroutine, int)>();
                foreach (Coroutine c in coroutines)
                    if (!c.done && c.wait is WaitForEndOfFrame) endOfFrame.Add((c, c.yields));
                foreach ((Coroutine c, int y) in endOfFrame)
                    if (!c.done && c.yields == y) Advance(c);
            }
            finally { inStep = false; }
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            coroutines.RemoveAll(c => c.done);
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                onLoadLevel?.Invoke(level);
            }
        }

        // Awake every active behaviour not yet awoken (repeating while Awakes create more), then Start the enabled ones.
        static void AwakeAndStart()
        {
            for (int round = 0; round < 100; round++)
            {
                while (AwakePending(objects)) { }
                bool any = false;
                int n = objects.Count;
                for (int i = 0; i < n; i++)
                {
                    GameObject g = objects[i];
                    int m = g.components.Count;
                    for (int j = 0; j < m && g.activeInHierarchy; j++)
                        if (g.components[j] is MonoBehaviour b && b.awoken && !b.started && b.enabled && !b.destroyed)
                        {
                            any = true;
                            b.started = true;
                            if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e, null);
                        }
                }
                if (!any) return;
            }
        }

        static bool AwakePending(List<GameObject> list)
        {
            bool any = false;
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                GameObject g = list[i];
                int m = g.components.Count;
                for (int j = 0; j < m && g.activeInHierarchy; j++)
                    if (g.components[j] is MonoBehaviour b && !b.awoken && !b.destroyed)
                    {
                        any = true;
                        b.awoken = true;
                        Call(b, "Awake");
                    }
            }
            return any;
        }

        internal static void Register(GameObject g) => objects.Add(g);

        // SetActive(true) during a frame wakes the object and its children at once, as Unity does.
        internal static void ActivatedTree(GameObject g)
        {
            if (!inStep || !g.activeInHierarchy) return;
            List<GameObject> tree = new List<GameObject>();
            Tree(g, tree);
            AwakePending(tree);
        }

        static void Tree(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform t in g.transform.children.ToArray()) Tree(t.gameObject, into);
        }

        internal static void StopCoroutinesInTree(GameObject g)
        {
            List<GameObject> tree = new List<GameObject>();
            Tree(g, tree);
            StopCoroutines(c => tree.Contains(c.owner.gameObject));
        }

        // Private methods of base classes too; the most derived one wins.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[(type, name)] = found;
            return found;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            // Unity's console logs every occurrence, but here an exception with the same type,
            // message and method is written to standard error only once. Every exception is still
            // added to exceptions.
            if (reported.Add(e.GetType() + e.Message + e.TargetSite)) Console.Error.WriteLine("Exception: " + e);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines) if (!c.done && which(c)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.exactTime + 1e-6 >= c.resumeAt;
                case WaitForEndOfFrame _: return false;
                case Coroutine child: return child.done;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            if (c.done) return;
            c.frame = Time.frameCount;
            c.yields++;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.wait = y;
            if (y is WaitForSeconds w) c.resumeAt = Time.exactTime + w.seconds;
            else if (y is IEnumerator nested)
            {
                Coroutine child = new Coroutine { owner = c.owner, routine = nested, parent = c };
                c.wait = child;
                coroutines.Add(child);
                Advance(child);
            }
            else if (y is Coroutine other && !other.done) other.parent = c;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            if (c.parent != null && !c.parent.done && c.parent.wait == c) Advance(c.parent);
        }

        // ---- Destroy and Instantiate ----

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed) return;
            // Outside a Step the object is destroyed at once, whereas Unity always delays
            // destruction until after the current Update loop.
            if (inStep) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
            else DestroyNow(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                g.transform.SetParent(null, false);
                StopCoroutines(c => c.owner.gameObject == g);
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
                if (UI.InputField.focused != null && UI.InputField.focused.gameObject == g) UI.InputField.focused = null;
            }
            else if (o is Component c && !(o is Transform))
            {
                c.gameObject.components.Remove(c);
                StopCoroutines(x => x.owner == c);
            }
            else if (o is Transform) return;
            o.destroyed = true;
        }

        // Clones the GameObject (or a component's GameObject) with its children. Engine components are copied
        // whole; game behaviours are made anew and get the public fields (lists and arrays copied), as Unity's
        // serialization does. References to the original's own objects are pointed at the clone's.
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return (T)original.CloneRaw();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component from) CopyFields(from, (Component)p.Value, map);
            copy.transform.SetParent(null, false);
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            // Awake runs at once only during a Step; an object instantiated between steps is
            // awoken at the start of the next one, whereas Unity calls Awake inside Instantiate
            // for an active object.
            if (inStep && copy.activeInHierarchy) ActivatedTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(g.name, false) { layer = g.layer, tag = g.tag };
            copy.activeSelf = g.activeSelf;
            map[g] = copy;
            foreach (Component c in g.components)
            {
                Component n = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.CloneRaw();
                n.gameObject = copy;
                copy.components.Add(n);
                if (n is Transform t) copy.transform = t;
                map[c] = n;
            }
            foreach (Transform child in g.transform.children) CloneTree(child.gameObject, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Namespace == "UnityEngine" || t.Namespace == "UnityEngine.UI";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || (f.IsPublic && !f.IsInitOnly))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            if (to is MonoBehaviour b) { b.awoken = false; b.started = false; }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(n.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in l) n.Add(CopyValue(item, map));
                return n;
            }
            return v;
        }

        // ---- Application ----

        internal static void LoadLevel(int level) => pendingLevel = level;

        internal static void Quit()
        {
            if (quit) return;
            foreach (GameObject g in objects.ToArray())
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            quit = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal double resumeAt;
        internal bool done;
        internal int frame, yields;
        internal Coroutine parent;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Simulated time: each Engine.Step is one frame of Engine.frameTime.
    public static class Time
    {
        static double scaled, unscaled;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static double exactTime => scaled;

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            unscaled += frame;
            scaled += deltaTime;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
