// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: `== null` after Destroy, components, Find, SendMessage, Invoke, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base object, GameObject, Component and script classes that mimic Unity's object model:
    /// destroyed objects compare equal to null and convert to false, and a GameObject owns a
    /// Transform plus a list of components. Activation, messaging, cloning and lifetime calls are
    /// handed to a static Player, whose lists of objects, behaviours, invocations and coroutines
    /// these classes fill. Destroy only queues the object. StartCoroutine runs the routine to its
    /// first yield at once, and Player's frame stepping takes over from there; the yield classes
    /// only carry the wait they ask for.
    /// </summary>
    public class Object
    {
        internal bool mDestroyed;
        string mName = "";

        public virtual string name { get => mName; set => mName = value; }

        static bool IsNull(Object o) => o is null || o.mDestroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && mDestroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => Player.Clone(original, null, true, null);
        public static Object Instantiate(Object original, Transform parent) => Player.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Player.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        /// <summary>Takes effect at the end of the current frame (or of the next frame stepped).</summary>
        public static void Destroy(Object obj) => Player.QueueDestroy(obj);
        public static void DestroyObject(Object obj) => Player.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.mDontDestroy = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Cube = 3 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true, mAsset, mDontDestroy;
        string mTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            mTransform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Player.sObjects.Add(this);
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => mTransform;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws a UnityException when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get => mTag; set => mTag = value; }
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => !mDestroyed && mActiveSelf && (mTransform.mParent == null ? !mAsset : mTransform.mParent.mGameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (mActiveSelf == value || mDestroyed) return;
            mActiveSelf = value;
            Player.Refresh(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in mTransform.AllInChildren<Transform>(true)) t.mGameObject.mActiveSelf = state;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(mTransform is RectTransform)) mTransform.ReplaceWith(new RectTransform());
                return mTransform;
            }
            if (type.IsDefined(typeof(RequireRectTransformAttribute), true) && !(mTransform is RectTransform)) mTransform.ReplaceWith(new RectTransform());
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (c is MonoBehaviour mb) Player.sBehaviours.Add(mb);
            Player.Refresh(this, false);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => mComponents.Find(c => type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => mComponents.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mTransform.InChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mTransform.AllInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>Calls every method of that name (taking no argument or the value) on each script of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in mComponents.ToArray())
            {
                if (!(c is MonoBehaviour) || c.mDestroyed) continue;
                MethodInfo m = Player.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                Player.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>By name or by path ("Parent/Child", or "/Root/Child" from a root), among active objects.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Player.sObjects.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.mTransform;
                int i = parts.Length - 2;
                for (; i >= 0 && t.mParent != null && t.mParent.name == parts[i]; i--) t = t.mParent;
                if (i < 0 && (!name.StartsWith("/") || t.mParent == null)) return go;
            }
            return null;
        }

        /// <summary>
        /// An unknown tag finds nothing and gives null (or an empty array), while Unity throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Player.sObjects.Find(go => go.activeInHierarchy && go.mTag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Player.sObjects.FindAll(go => go.activeInHierarchy && go.mTag == tag).ToArray();

        /// <summary>A named object with a MeshRenderer and a BoxCollider; nothing is drawn.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Unity's primitive also gets a MeshFilter holding the cube mesh; this one gets only
            // the renderer and the collider.
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.mTransform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value) => mGameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => mGameObject.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set { if (mEnabled == value) return; mEnabled = value; if (mGameObject != null) Player.Refresh(mGameObject, false); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mOnEnabled, mStarted;

        public void Invoke(string methodName, float time) => Player.sInvokes.Add(new Player.Invocation { owner = this, method = methodName, at = Player.sTime + time });

        /// <summary>Runs the routine at once up to its first yield; the frame stepper resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (mGameObject == null || !mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { mOwner = this, mRoutine = routine };
            Player.sCoroutines.Add(co);
            Player.Advance(co);
            return co;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    /// <summary>Waits on the real clock, whatever the frame step.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSecondsRealtime(float time) { mSeconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal bool mDone, mRealtime;
        internal int mFrame;
        internal double mUntil;
        internal Coroutine mWaitFor;
        internal Coroutine() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Marks the stand-in's UI components, which (as in Unity) turn their object's Transform into a RectTransform.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class RequireRectTransformAttribute : Attribute { }
}
