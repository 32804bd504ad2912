// Stand-in for the Unity engine's player loop. Not Unity's code: a plain host that calls the scripts'
// messages in Unity's order (Awake, OnEnable, Start, FixedUpdate in fixed steps of scaled time,
// Update, coroutines and Invoke, LateUpdate, end-of-frame coroutines, Destroy at the end of the frame)
// and loads the scenes a start program registers. Engine is this stand-in's own host API: the start
// program and the tests drive it; the scripts never see it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Real seconds per frame.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>GameObjects made while this is set are prefabs: no messages, in no scene.</summary>
        public static bool BuildingAssets;
        /// <summary>Every Debug.LogError and every exception a script threw, in order.</summary>
        public static readonly List<string> Errors = new List<string>();

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<string> s_sceneOrder = new List<string>();
        internal static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        static readonly HashSet<string> s_tags = new HashSet<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        internal static readonly string[] s_layers = new string[32];
        static string s_pendingScene;
        internal static Scene s_activeScene = new Scene(string.Empty, -1);
        static bool s_deferAwake;

        internal static double s_time, s_unscaledTime, s_fixedTime;
        internal static float s_deltaTime;
        internal static bool s_inFixed;
        internal static int s_frame;

        static Engine()
        {
            s_layers[0] = "Default";
            s_layers[1] = "TransparentFX";
            s_layers[2] = "Ignore Raycast";
            s_layers[4] = "Water";
            s_layers[5] = "UI";
        }

        // ---------------------------------------------------------------- host API

        public static void SetPersistentDataPath(string path)
        {
            System.IO.Directory.CreateDirectory(path);
            Application.s_persistentDataPath = path;
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!s_scenes.ContainsKey(name))
                s_sceneOrder.Add(name);
            s_scenes[name] = build;
        }

        public static bool HasScene(string name)
        {
            return s_scenes.ContainsKey(name);
        }

        public static void RegisterResource(string path, Object asset)
        {
            s_resources[path] = asset;
        }

        public static void DefineLayer(int index, string name)
        {
            s_layers[index] = name;
        }

        public static void DefineTag(string tag)
        {
            s_tags.Add(tag);
        }

        internal static bool IsTagDefined(string tag)
        {
            return s_tags.Contains(tag);
        }

        public static void Run(float seconds)
        {
            double end = s_unscaledTime + seconds - FrameTime * 0.5;
            while (s_unscaledTime < end)
                Step();
        }

        /// <summary>Flushes what Unity writes when the player quits.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
        }

        // ---------------------------------------------------------------- input

        internal static Vector3 s_mouse;
        internal static bool s_mouseHeld, s_mouseDown, s_mouseUp;
        internal static Touch[] s_touches = new Touch[0];

        public static void MouseDown(Vector2 screen)
        {
            s_mouse = screen;
            s_mouseHeld = true;
            s_mouseDown = true;
        }

        public static void MouseMove(Vector2 screen)
        {
            s_mouse = screen;
        }

        public static void MouseUp(Vector2 screen)
        {
            s_mouse = screen;
            s_mouseHeld = false;
            s_mouseUp = true;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches;
        }

        // ---------------------------------------------------------------- the frame

        public static void Step()
        {
            s_frame++;
            if (s_pendingScene != null)
                LoadPendingScene();
            double dt = FrameTime;
            s_unscaledTime += dt;
            double sdt = dt * Time.timeScale;
            if (sdt > 0)
            {
                // Every fixed step owed is run, with no cap like Unity's maximum allowed timestep,
                // so a large timeScale runs many FixedUpdates in one frame.
                while (s_fixedTime + Time.fixedDeltaTime <= s_time + sdt + 1e-7)
                {
                    s_fixedTime += Time.fixedDeltaTime;
                    s_inFixed = true;
                    RunStarts();
                    Broadcast(b => b.m_fixedUpdate);
                    Physics.Simulate(Time.fixedDeltaTime);
                    s_inFixed = false;
                }
            }
            s_time += sdt;
            s_deltaTime = (float)sdt;
            RunStarts();
            if (s_mouseDown)
                Physics.SendMouseDown(s_mouse);
            Broadcast(b => b.m_update);
            NavMeshAgent.MoveAll(s_deltaTime);
            RunInvokes();
            ResumeCoroutines(false);
            Broadcast(b => b.m_lateUpdate);
            ResumeCoroutines(true);
            RunDestroys();
            s_mouseDown = false;
            s_mouseUp = false;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_started || !b.m_awoken || !b.isActiveAndEnabled)
                    continue;
                b.m_started = true;
                Send(b, "Start", null);
            }
        }

        static void Broadcast(Func<MonoBehaviour, Action> pick)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                Action a = pick(b);
                if (a == null || !b.m_started || !b.isActiveAndEnabled)
                    continue;
                try { a(); }
                catch (Exception e) { LogException(e); }
            }
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name taking argCount arguments, private ones too.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod);
                if (found != null)
                    break;
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls a script message the way Unity does: a throw is logged, a returned IEnumerator runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), message, arg == null ? 0 : 1);
            if (m == null && arg != null)
                m = FindMethod(b.GetType(), message, 0);
            if (m == null)
                return;
            object result = null;
            try
            {
                result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            // Any message whose method returns an IEnumerator becomes a coroutine here, Awake
            // included, while Unity does not run Awake as a coroutine.
            if (result is IEnumerator)
                StartCoroutine(b, (IEnumerator)result, null);
        }

        internal static void SendToGameObject(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed)
                    Send((MonoBehaviour)c, message, arg);
        }

        internal static void LogException(Exception e)
        {
            string frame = e.StackTrace == null ? string.Empty : e.StackTrace.Split('\n')[0].Trim();
            string text = e.GetType().Name + ": " + e.Message + " " + frame;
            Errors.Add(text);
            Console.WriteLine(text);
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go)
        {
            if (!go.m_isAsset)
                s_objects.Add(go);
        }

        /// <summary>Every live GameObject of the loaded scenes, prefabs left out.</summary>
        public static IEnumerable<GameObject> LiveObjects()
        {
            return s_objects.ToArray().Where(o => !o.m_destroyed);
        }

        /// <summary>Every live, non-prefab component of type T, active or not (for the start program and tests).</summary>
        public static T[] FindAll<T>()
        {
            return s_components.ToArray().Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray();
        }

        internal static void OnComponentAdded(Component c, bool awaken)
        {
            if (c.m_gameObject.m_isAsset)
                return;
            s_components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
                return;
            b.m_update = Bind(b, "Update");
            b.m_fixedUpdate = Bind(b, "FixedUpdate");
            b.m_lateUpdate = Bind(b, "LateUpdate");
            s_behaviours.Add(b);
            if (awaken && !s_deferAwake && c.m_gameObject.activeInHierarchy)
                Wake(b);
        }

        static Action Bind(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m == null || m.ReturnType != typeof(void))
                return null;
            return (Action)m.CreateDelegate(typeof(Action), b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Send(b, "Awake", null);
            }
            if (b.enabled && !b.m_onEnableSent && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
            {
                b.m_onEnableSent = true;
                Send(b, "OnEnable", null);
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (!b.m_onEnableSent)
                return;
            b.m_onEnableSent = false;
            Send(b, "OnDisable", null);
        }

        internal static void OnEnabledChanged(Behaviour beh)
        {
            MonoBehaviour b = beh as MonoBehaviour;
            if (b == null || b.m_gameObject.m_isAsset || !b.m_awoken || !b.m_gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Wake(b);
            else
                Sleep(b);
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (go.m_isAsset || s_deferAwake || wasActive == go.activeInHierarchy)
                return;
            if (go.activeInHierarchy)
                Activate(go.transform);
            else
                Deactivate(go.transform);
        }

        static void Activate(Transform t)
        {
            foreach (Component c in t.m_gameObject.m_components.ToArray())
            {
                if (!t.m_gameObject.activeInHierarchy)
                    return;
                if (c is MonoBehaviour && !c.m_destroyed)
                    Wake((MonoBehaviour)c);
            }
            foreach (Transform child in t.m_children.ToArray())
                if (child.m_gameObject.activeInHierarchy)
                    Activate(child);
        }

        static void Deactivate(Transform t)
        {
            foreach (Component c in t.m_gameObject.m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null)
                    continue;
                StopCoroutines(b, r => true);
                Sleep(b);
            }
            foreach (Transform child in t.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf)
                    Deactivate(child);
        }

        // ---------------------------------------------------------------- destroy

        static readonly List<(Object obj, double due)> s_destroys = new List<(Object, double)>();

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            s_destroys.Add((obj, s_time + t));
        }

        static void RunDestroys()
        {
            var due = s_destroys.Where(d => d.due <= s_time).ToList();
            s_destroys.RemoveAll(d => d.due <= s_time);
            foreach (var d in due)
                DestroyNow(d.obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                if (go.activeInHierarchy)
                    Deactivate(go.transform);
                DestroyTree(go.transform);
                if (go.transform.m_parent != null)
                    RemoveRef(go.transform.m_parent.m_children, go.transform);
            }
            else if (obj is Component && !(obj is Transform))
            {
                Component c = (Component)obj;
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    StopCoroutines(b, r => true);
                    Sleep(b);
                    if (b.m_awoken)
                        Send(b, "OnDestroy", null);
                }
                c.m_destroyed = true;
                RemoveRef(c.m_gameObject.m_components, c);
                Forget(c);
            }
            else
                obj.m_destroyed = true;
        }

        /// <summary>Every OnDestroy of the tree runs while its objects can still find each other; then they are gone.</summary>
        static void DestroyTree(Transform t)
        {
            List<GameObject> tree = t.m_gameObject.GetComponentsInChildren<Transform>(true).Select(x => x.m_gameObject).Reverse().ToList();
            foreach (GameObject go in tree)
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.m_awoken && !b.m_destroyed)
                        Send(b, "OnDestroy", null);
                }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                    Forget(c);
                }
                go.m_destroyed = true;
                RemoveRef(s_objects, go);
            }
        }

        /// <summary>A destroyed object equals null, so the engine's own lists drop objects by reference.</summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
                list.RemoveAt(i);
        }

        static void Forget(Component c)
        {
            RemoveRef(s_components, c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
                return;
            RemoveRef(s_behaviours, b);
            s_invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
            s_coroutines.RemoveAll(r => ReferenceEquals(r.m_owner, b));
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestScene(string name)
        {
            if (!s_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_pendingScene = name;
        }

        internal static int SceneIndex(string name)
        {
            return s_sceneOrder.IndexOf(name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < s_sceneOrder.Count ? s_sceneOrder[index] : null;
        }

        static void LoadPendingScene()
        {
            string name = s_pendingScene;
            s_pendingScene = null;
            Scene old = s_activeScene;
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroy)
                    DestroyNow(go);
            s_destroys.RemoveAll(d => d.obj == null);
            if (old.buildIndex >= 0)
                SceneManager.RaiseUnloaded(old);
            s_activeScene = new Scene(name, SceneIndex(name));
            s_deferAwake = true;
            try { s_scenes[name](); }
            catch (Exception e) { LogException(e); }
            finally { s_deferAwake = false; }
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && go.activeInHierarchy)
                    Activate(go.transform);
            SceneManager.RaiseLoaded(s_activeScene);
        }

        // ---------------------------------------------------------------- coroutines

        internal class Routine
        {
            public MonoBehaviour m_owner;
            public IEnumerator m_root;
            public string m_methodName;
            public readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
            public Coroutine m_handle = new Coroutine();
            public object m_wait;
            public double m_waitUntil;
            public int m_frame;
        }

        static readonly List<Routine> s_coroutines = new List<Routine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { m_owner = owner, m_root = routine, m_methodName = methodName };
            r.m_stack.Push(routine);
            Advance(r);
            if (!r.m_handle.m_done)
                s_coroutines.Add(r);
            return r.m_handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Routine, bool> which)
        {
            foreach (Routine r in s_coroutines.Where(r => r.m_owner == owner && which(r)).ToList())
            {
                r.m_handle.m_done = true;
                s_coroutines.Remove(r);
            }
        }

        static void Advance(Routine r)
        {
            while (r.m_stack.Count > 0)
            {
                IEnumerator top = r.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    break;
                }
                if (!more)
                {
                    r.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    r.m_stack.Push((IEnumerator)y);
                    continue;
                }
                r.m_wait = y;
                r.m_frame = s_frame;
                if (y is WaitForSeconds)
                    r.m_waitUntil = s_time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
            r.m_handle.m_done = true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Routine r in s_coroutines.ToArray())
            {
                if (r.m_handle.m_done || r.m_owner.m_destroyed)
                    continue;
                bool eof = r.m_wait is WaitForEndOfFrame;
                if (eof != endOfFrame)
                    continue;
                if (!eof && r.m_frame == s_frame)
                    continue;
                if (r.m_wait is WaitForSeconds && s_time < r.m_waitUntil)
                    continue;
                if (r.m_wait is Coroutine && !((Coroutine)r.m_wait).m_done)
                    continue;
                Advance(r);
                if (r.m_handle.m_done)
                    s_coroutines.Remove(r);
            }
        }

        // ---------------------------------------------------------------- invoke

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        static readonly List<Invocation> s_invokes = new List<Invocation>();

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, due = s_time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (i.due > s_time || !s_invokes.Contains(i))
                    continue;
                if (i.repeat > 0)
                    i.due += i.repeat;
                else
                    s_invokes.Remove(i);
                if (!i.owner.m_destroyed)
                    Send(i.owner, i.method, null);
            }
        }

        // ---------------------------------------------------------------- instantiate

        /// <summary>
        /// Copies the hierarchy of original (a GameObject or a component's GameObject) with its
        /// serialized fields, re-pointing references inside the copy to the copied objects.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject)
            {
                Object so = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, so, new Dictionary<Object, Object>());
                return so;
            }
            GameObject srcRoot = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObject(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            Transform rt = root.transform;
            if (parent != null)
            {
                rt.m_parent = parent;
                parent.m_children.Add(rt);
                if (worldPositionStays)
                {
                    rt.position = srcRoot.transform.position;
                    rt.rotation = srcRoot.transform.rotation;
                }
            }
            else
            {
                rt.localPosition = srcRoot.transform.position;
                rt.localRotation = srcRoot.transform.rotation;
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            foreach (var pair in map)
                if (pair.Value is Component && !(pair.Value is Transform))
                    OnComponentAdded((Component)pair.Value, false);
            if (!root.m_isAsset && !s_deferAwake && root.activeInHierarchy)
                Activate(rt);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.tag = src.tag;
            go.transform.CopyFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject cc = CloneObject(child.gameObject, map);
                cc.transform.m_parent = go.transform;
                go.transform.m_children.Add(cc.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_fields.TryGetValue(type, out fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return s_fields[type] = list.ToArray();
        }

        /// <summary>Unity's rule for what a field may hold and still be serialized.</summary>
        static bool IsSerializable(Type t)
        {
            bool ok;
            if (s_serializable.TryGetValue(t, out ok))
                return ok;
            // Arrays and lists are checked by element type only, so nested collections such as
            // List<int[]> pass here, though Unity does not serialize nested collection types.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                ok = true;
            else if (typeof(Delegate).IsAssignableFrom(t))
                ok = false;
            else if (t.IsArray)
                ok = t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                ok = IsSerializable(t.GetGenericArguments()[0]);
            else if (t.Namespace != null && t.Namespace.StartsWith("System"))
                ok = false;
            else
                ok = !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
            return s_serializable[t] = ok;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null)
                return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string)
                return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (v is IList)
            {
                IList c = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                    c.Add(CopyValue(e, map));
                return c;
            }
            // A struct is returned as it is, so object references inside a serialized struct still
            // point into the original hierarchy, whereas Unity re-points them to the copies.
            object copyObj = t.IsValueType ? v : Activator.CreateInstance(t, true);
            if (!t.IsValueType)
                CopyFields(v, copyObj, map);
            return copyObj;
        }
    }
}
