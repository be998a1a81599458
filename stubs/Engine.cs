// Stand-in for the engine's player loop: the host (the example or a test) registers the scenes and
// steps frames; this class runs the messages, coroutines, physics, destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static int suspended;
        static int? pendingScene;
        internal static int frame;
        internal static double time;

        /// <summary>Exceptions that scripts threw; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        /// <summary>Ends the running game as closing the app does: every object, timer and store state goes.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            loads.Clear();
            errors.Clear();
            pendingScene = null;
            frame = 0;
            time = 0;
            Time.deltaTime = 0;
            Input.acceleration = Vector3.zero;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Purchasing.UnityPurchasing.Reset();
            Monetization.Monetization.initialized = false;
            PlayerPrefs.loadedFrom = null;
        }

        /// <summary>Loads a scene at once, outside a frame, as the app's start does.</summary>
        public static void Load(int index)
        {
            pendingScene = index;
            FinishFrame();
        }

        /// <summary>Turns a built hierarchy into a prefab: outside the live scene, never found or updated.</summary>
        public static void MakeTemplate(GameObject root)
        {
            root.live = false;
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
                MakeTemplate(child.gameObject);
        }

        public static void Step(float dt)
        {
            frame++;
            time += dt;
            Time.deltaTime = dt;
            RunStarts();
            // Each Step runs FixedUpdate exactly once and passes the whole dt to physics, whatever
            // dt is; Unity runs FixedUpdate zero or more times per frame on a fixed timestep.
            foreach (MonoBehaviour mb in Running())
                Call(() => mb.fixedUpdate?.Invoke());
            Physics.Step(dt);
            // Only Update runs in this per-frame pass, and Bind is never called for LateUpdate, so
            // a LateUpdate method is never invoked here; Unity calls LateUpdate after Update each
            // frame.
            foreach (MonoBehaviour mb in Running())
                Call(() => mb.update?.Invoke());
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.finished && frame >= c.resumeFrame && time + 1e-5 >= c.resumeTime)
                    Advance(c);
            coroutines.RemoveAll(c => c.finished);
            foreach (AsyncOperation op in loads.ToArray())
                op.Progress();
            FinishFrame();
            Input.keysDown.Clear();
        }

        /// <summary>Sends OnApplicationPause to every active behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, "OnApplicationPause", paused);
        }

        /// <summary>Calls a method by name on each behaviour of an object, as a button or animation event does.</summary>
        public static bool Send(GameObject go, string message, params object[] args)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && Find(mb.GetType(), message, args.Length) != null)
                {
                    found = true;
                    Send(mb, message, args);
                }
            return found;
        }

        /// <summary>For the host: a live object by name, active or not.</summary>
        public static GameObject FindInactive(string name)
        {
            foreach (GameObject go in LiveObjects())
                if (go.name == name)
                    return go;
            return null;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed)
                    yield return go;
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    yield return mb;
        }

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
        }

        static void RunStarts()
        {
            bool ran = true;
            while (ran)
            {
                ran = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed)
                        pendingStart.Remove(mb);
                    else if (mb.isActiveAndEnabled)
                    {
                        pendingStart.Remove(mb);
                        mb.started = true;
                        ran = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (suspended > 0)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                Wake(c as MonoBehaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (go.activeInHierarchy && child.gameObject.activeSelf)
                    Activate(child.gameObject);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb == null || suspended > 0 || !mb.gameObject.live)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                pendingStart.Add(mb);
                mb.update = Bind(mb, "Update");
                mb.fixedUpdate = Bind(mb, "FixedUpdate");
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy)
                Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enableSent)
                return;
            mb.enableSent = true;
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableSent)
                return;
            mb.enableSent = false;
            Send(mb, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            if (suspended > 0)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    Disable(mb);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        internal static void DeferDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
                pendingDestroy.Add(obj);
        }

        /// <summary>
        /// This sends OnDisable but never OnDestroy, for a GameObject and for a single component
        /// alike; Unity calls OnDestroy on each destroyed behaviour that had been awoken.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.live && go.activeInHierarchy)
                    Deactivate(go);
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    Disable(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                    behaviours.Remove(mb);
            }
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        internal static void LoadScene(int index) { pendingScene = index; }

        static void FinishFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
            if (pendingScene == null)
                return;
            int index = pendingScene.Value;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keptOnLoad)
                    DestroyNow(go);
            pendingStart.RemoveAll(mb => mb.destroyed);
            suspended++;
            try { scenes[index](); }
            finally { suspended--; }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy)
                    Activate(go);
            foreach (AsyncOperation op in loads.ToArray())
                if (op.sceneIndex == index)
                    op.Done();
        }

        internal static Dictionary<Object, Object> Clone(GameObject source, Vector3 position, Quaternion rotation, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            suspended++;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (Object o in map.Values)
                    if (o is Component c && !(c is Transform))
                        Remap(c, map);
                copy.transform.SetParent(parent, false);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            finally { suspended--; }
            if (copy.activeInHierarchy)
                Activate(copy);
            return map;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, active = src.active };
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)c.ShallowCopy();
                if (copy is MonoBehaviour mb)
                {
                    mb.awoken = mb.started = mb.enableSent = false;
                    mb.update = mb.fixedUpdate = null;
                }
                go.AddComponentInternal(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
                CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        /// <summary>Points each reference into the copied hierarchy at its copy, as prefab instancing does.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
                    else if (value is Object[] array)
                    {
                        Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                            copy.SetValue(array[i] != null && map.TryGetValue(array[i], out Object m) ? m : array[i], i);
                        f.SetValue(c, copy);
                    }
                }
        }

        /// <summary>Gives public fields the values Unity's serializer gives them: no null strings, arrays or serializable classes.</summary>
        internal static void FillSerializedFields(object target, Type type, int depth)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!f.IsPublic || f.IsNotSerialized || f.IsInitOnly || f.GetValue(target) != null)
                    continue;
                Type ft = f.FieldType;
                if (ft == typeof(string))
                    f.SetValue(target, "");
                else if (ft.IsArray)
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(ft));
                else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false)
                         && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(ft);
                    FillSerializedFields(value, ft, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= argCount && (found == null || m.GetParameters().Length > found.GetParameters().Length))
                        found = m;
            methods[key] = found;
            return found;
        }

        static Action Bind(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            return m == null ? null : () => m.Invoke(mb, null);
        }

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            if (m == null)
                return;
            object[] pass = new object[m.GetParameters().Length];
            Array.Copy(args, pass, pass.Length);
            Call(() => m.Invoke(mb, pass));
        }

        internal static void Advance(Coroutine c)
        {
            bool more = false;
            Call(() => more = c.routine.MoveNext());
            if (!more)
            {
                c.finished = true;
                return;
            }
            c.resumeFrame = frame + 1;
            // Any yielded value other than WaitForSeconds resumes on the next frame. Unity makes a
            // coroutine that yields another Coroutine or an AsyncOperation wait until that
            // finishes.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? (float)(time + w.seconds) : 0;
        }

        static void Call(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                errors.Add(e);
                Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is a public field that the host writes. In Unity, deltaTime is a read-only
        /// property.
        /// </summary>
        public static float deltaTime;
        public static float time { get { return (float)EngineHost.time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// This only logs a line. Unity pauses the editor here.
        /// </summary>
        public static void Break() { Log("Debug.Break"); }
    }

    /// <summary>
    /// Only four members exist, numbered 0 to 3, so their numeric values differ from Unity's
    /// KeyCode.
    /// </summary>
    public enum KeyCode { None, P, S, U }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>The device tilt; the host sets it.</summary>
        public static Vector3 acceleration;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// This gives 0 for every axis name. Unity returns the named axis's current input value.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
    }
}
