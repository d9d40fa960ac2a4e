// Stand-in for the Unity player loop: EngineHost (frame stepper and settings for tests and the start program) and Player (lifecycle, coroutines, Invoke, Instantiate, Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>The folder that plays Assets/Resources.</summary>
        public static string ResourcesFolder;
        /// <summary>Where PlayerPrefs keeps its file; also the host's getInternalStorage answer.</summary>
        public static string SaveFolder;
        /// <summary>Time.deltaTime of every frame.</summary>
        public static float FrameStep { get; } = 1f / 30f;
        public static bool QuitRequested { get; internal set; }

        /// <summary>One frame: pending Start calls, FixedUpdate, Update, coroutines and invokes due, LateUpdate, then the
        /// deferred Destroy calls and a pending scene load; Time then advances by FrameStep.</summary>
        public static void Step()
        {
            Player.sInFrame = true;
            Player.sFrame++;
            Input.NextFrame();
            Player.RunStarts();
            // FixedUpdate runs exactly once per Step here; Unity runs it on its own fixed
            // timestep, every 0.02 s by default, so with a frame of 1/30 s it would run once in
            // some frames and twice in others.
            Player.RunAll("FixedUpdate");
            Player.RunAll("Update");
            Player.RunCoroutines();
            Player.RunInvokes();
            Player.RunAll("LateUpdate");
            Player.FlushDestroyed();
            Player.sInFrame = false;
            if (Player.sPendingScene != null) Player.LoadScene(Player.sPendingScene);
            Player.sTime += FrameStep;
        }

        /// <summary>Steps until Application.Quit was asked for (checked after each frame) or maxFrames; returns frames run.</summary>
        public static int Run(int maxFrames)
        {
            int n = 0;
            while (n < maxFrames)
            {
                Step();
                n++;
                if (QuitRequested) break;
            }
            return n;
        }

        /// <summary>obj (with its children) becomes an asset at that Resources path: out of the scene, no lifecycle, not
        /// found by Find. Resources.Load returns it as is, so Instantiate copies it.</summary>
        public static void PutResource(string path, Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.mTransform.mParent != null) { go.mTransform.mParent.mChildren.Remove(go.mTransform); go.mTransform.mParent = null; }
                go.mAsset = true;
                foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    mb.mOnEnabled = false;
                    Player.sCoroutines.FindAll(c => c.mOwner == (object)mb).ForEach(Player.StopCoroutine);
                }
            }
            Resources.sRegistered[path] = obj;
        }

        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        /// <summary>Button 0 left, 1 right, 2 middle; the position is also Input.mousePosition.</summary>
        public static void SetMouseButton(int button, bool down, Vector3 position)
        {
            Input.Set(KeyCode.Mouse0 + button, down);
            Input.sMousePosition = position;
        }

        /// <summary>Back to a fresh player. No callbacks run; PlayerPrefs' file stays.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Player.sObjects)
            {
                go.mDestroyed = true;
                go.mComponents.ForEach(c => c.mDestroyed = true);
            }
            Player.sObjects.Clear();
            Player.sBehaviours.Clear();
            Player.sCoroutines.Clear();
            Player.sInvokes.Clear();
            Player.sDestroyQueue.Clear();
            Player.sPendingScene = null;
            Player.sActiveScene = "";
            Player.sInFrame = false;
            Player.sTime = 0;
            Player.sFrame = 0;
            Player.sClock.Restart();
            Input.Clear();
            Screen.SetResolution(960, 640, true);
            Resources.Clear();
            PlayerPrefs.Clear();
            QuitRequested = false;
            AndroidHost.Reset();
        }
    }

    internal static class Player
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static readonly List<Invocation> sInvokes = new List<Invocation>();
        internal static readonly List<Object> sDestroyQueue = new List<Object>();
        internal static readonly Stopwatch sClock = Stopwatch.StartNew();
        internal static double sTime;
        internal static int sFrame;
        internal static bool sInFrame;
        internal static string sActiveScene = "", sPendingScene;
        static readonly Dictionary<(Type, string, Type), MethodInfo> sMethods = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>
        /// Wall-clock seconds since the clock started or EngineHost.Reset restarted it, independent
        /// of sTime, which grows by FrameStep per Step however fast Step runs; so
        /// WaitForSecondsRealtime waits real time while WaitForSeconds waits a count of Steps (1 s
        /// is 30 Steps), where in Unity both follow the same elapsed time.
        /// </summary>
        internal static double Realtime => sClock.Elapsed.TotalSeconds;
        internal static List<Transform> Roots() => sObjects.FindAll(g => g.mTransform.mParent == null && !g.mAsset).ConvertAll(g => g.mTransform);
        static bool IsAsset(GameObject go) => go.mTransform.root.mGameObject.mAsset;

        /// <summary>A method of a script class (any access, base classes too) taking nothing, or one argument that fits value.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            Type arg = value?.GetType();
            if (sMethods.TryGetValue((type, name, arg), out MethodInfo found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none ??= m;
                    else if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) one ??= m;
                }
            return sMethods[(type, name, arg)] = one ?? none;
        }

        /// <summary>Like Unity, an exception thrown by a script is logged and the frame goes on.</summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, null);
            // Any message method that returns an IEnumerator is started as a coroutine, Awake and
            // OnEnable included; Unity does this for Start but not for Awake or OnEnable.
            if (m != null && Call(mb, m, null) is IEnumerator routine) mb.StartCoroutine(routine);
        }

        /// <summary>Awake on first activation, then OnEnable/OnDisable as a script's active-and-enabled state changes.</summary>
        internal static void Refresh(GameObject go, bool children = true)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
                if (go.activeInHierarchy && !mb.mAwoken) { mb.mAwoken = true; Message(mb, "Awake"); }
                bool on = go.activeInHierarchy && mb.enabled && !mb.mDestroyed;
                if (on != mb.mOnEnabled) { mb.mOnEnabled = on; Message(mb, on ? "OnEnable" : "OnDisable"); }
            }
            if (!go.activeInHierarchy) sCoroutines.FindAll(co => co.mOwner.mGameObject == go).ForEach(StopCoroutine);
            if (children) foreach (Transform t in go.mTransform.mChildren.ToArray()) Refresh(t.mGameObject);
        }

        internal static void RunStarts()
        {
            List<MonoBehaviour> due;
            while ((due = sBehaviours.FindAll(mb => mb.mOnEnabled && !mb.mStarted)).Count > 0)
                foreach (MonoBehaviour mb in due)
                    if (mb.mOnEnabled && !mb.mStarted) { mb.mStarted = true; Message(mb, "Start"); }
        }

        internal static void RunAll(string name)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
                if (mb.mOnEnabled && mb.mStarted && !mb.mDestroyed) Message(mb, name);
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in sCoroutines.ToArray())
                if (!co.mDone && co.mWaitFor == null && sFrame >= co.mFrame && (co.mRealtime ? Realtime : sTime) >= co.mUntil) Advance(co);
        }

        /// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
        internal static void Advance(Coroutine co)
        {
            while (true)
            {
                bool more;
                try { more = co.mRoutine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.mDone) return;
                if (!more) { Finish(co); return; }
                object y = co.mRoutine.Current;
                // Every yielded value not matched below, null included, resumes at the next Step's
                // coroutine pass, after Update; Unity does so for null, but resumes
                // WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after the
                // next FixedUpdate.
                co.mFrame = sFrame + 1;
                co.mUntil = 0;
                co.mRealtime = false;
                if (y is WaitForSeconds w) co.mUntil = sTime + w.mSeconds;
                else if (y is WaitForSecondsRealtime r) { co.mRealtime = true; co.mUntil = Realtime + r.mSeconds; }
                else if (y is IEnumerator || y is Coroutine)
                {
                    Coroutine child = y as Coroutine ?? co.mOwner.StartCoroutine((IEnumerator)y);
                    if (child == null || child.mDone) continue;
                    co.mWaitFor = child;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.mDone = true;
            sCoroutines.Remove(co);
            foreach (Coroutine parent in sCoroutines.FindAll(p => p.mWaitFor == co)) { parent.mWaitFor = null; Advance(parent); }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.mDone = true;
            sCoroutines.Remove(co);
        }

        internal static void RunInvokes()
        {
            foreach (Invocation inv in sInvokes.ToArray())
            {
                if (inv.at > sTime || !sInvokes.Remove(inv) || inv.owner.mDestroyed) continue;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.owner, m, null);
            }
        }

        /// <summary>Copies a GameObject tree (or the tree of a component) with its components' public and [SerializeField]
        /// fields, references into the tree pointing at the copies; any other object is copied member by member.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.mGameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            Transform rt = root.mTransform;
            if (pose != null) (rt.mLocalPosition, rt.mLocalRotation) = pose.Value;
            else if (worldSpace) { rt.mLocalPosition = src.mTransform.position; rt.mLocalRotation = src.mTransform.rotation; rt.mLocalScale = src.mTransform.lossyScale; }
            if (parent != null) rt.SetParent(parent, worldSpace || pose != null);
            root.mAsset = false;
            if (parent == null) Refresh(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            Transform st = src.mTransform;
            GameObject go = new GameObject(src.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            Transform t = go.mTransform;
            if (parent == null) go.mAsset = true;
            else t.SetParent(parent, false);
            go.tag = src.tag;
            go.mActiveSelf = src.mActiveSelf;
            t.mLocalPosition = st.mLocalPosition;
            t.mLocalRotation = st.mLocalRotation;
            t.mLocalScale = st.mLocalScale;
            if (st is RectTransform sr) CopyFields(sr, t, typeof(RectTransform), map);
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.mComponents)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).mEnabled = b.mEnabled;
                map[c] = copy;
            }
            foreach (Transform child in st.mChildren) CopyTree(child.mGameObject, t, map);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serialized(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static bool Serialized(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine") && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list:
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) copy.Add(CopyValue(e, map));
                    return copy;
                default:
                    if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
                    // The copy takes the value's runtime type, and a null class field stays null
                    // (case above); Unity's serializer, for a field of a plain [Serializable]
                    // class, keeps only the declared type and gives a null field a new default
                    // instance.
                    object c = v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType(), true);
                    CopyFields(v, c, v.GetType(), map);
                    return c;
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj && !sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj);
        }

        internal static void FlushDestroyed()
        {
            while (sDestroyQueue.Count > 0)
            {
                Object[] due = sDestroyQueue.ToArray();
                sDestroyQueue.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
            sObjects.RemoveAll(g => g.mDestroyed);
        }

        /// <summary>OnDisable and OnDestroy as Unity calls them, then the object and everything on or under it is gone.</summary>
        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    if (IsAsset(go)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                    MonoBehaviour[] all = go.GetComponentsInChildren<MonoBehaviour>(true);
                    foreach (MonoBehaviour mb in all) if (mb.mOnEnabled) { mb.mOnEnabled = false; Message(mb, "OnDisable"); }
                    foreach (MonoBehaviour mb in all) if (mb.mAwoken && !mb.mDestroyed) Message(mb, "OnDestroy");
                    go.mTransform.mParent?.mChildren.Remove(go.mTransform);
                    foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                    {
                        t.mGameObject.mDestroyed = true;
                        foreach (Component c in t.mGameObject.mComponents) Gone(c);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        if (b.mOnEnabled) { b.mOnEnabled = false; Message(b, "OnDisable"); }
                        if (b.mAwoken) Message(b, "OnDestroy");
                    }
                    c.mGameObject.mComponents.Remove(c);
                    Gone(c);
                    break;
                default:
                    obj.mDestroyed = true;
                    break;
            }
        }

        static void Gone(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                sBehaviours.RemoveAll(b => ReferenceEquals(b, mb));
                sInvokes.RemoveAll(i => i.owner == (object)mb);
                sCoroutines.FindAll(co => co.mOwner == (object)mb).ForEach(StopCoroutine);
            }
            c.mDestroyed = true;
        }

        /// <summary>During a frame the load waits for the frame's end; outside a frame it happens at once.</summary>
        internal static void LoadScene(string name)
        {
            if (sInFrame) { sPendingScene = name; return; }
            sPendingScene = null;
            FlushDestroyed();
            foreach (GameObject go in sObjects.ToArray())
                if (!go.mDestroyed && go.mTransform.mParent == null && !go.mAsset && !go.mDontDestroy) DestroyNow(go);
            sObjects.RemoveAll(g => g.mDestroyed);
            sActiveScene = name;
        }
    }
}
