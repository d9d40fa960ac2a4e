// Stand-in for Unity's rendering, audio, animation, physics and immediate-mode GUI: plain state only, nothing is drawn or played.
// Physics is plain collision with BoxColliders and no rigidbodies or forces: CharacterController.Move stands on a box's top face
// or stops under its bottom face, and sends OnTriggerEnter to the trigger boxes it enters; Physics.Raycast hits the nearest box.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] mPixels;
        Texture2D() : this(1, 1, TextureFormat.ARGB32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            mPixels = new Color[width * height];
        }
        public Color[] GetPixels() => (Color[])mPixels.Clone();
        public void SetPixels(Color[] colors) => mPixels = (Color[])colors.Clone();
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            mFloats = new Dictionary<string, float>(source.mFloats);
        }
        public void SetFloat(string name, float value) => mFloats[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material mMaterial;
        bool mOwnMaterial;
        /// <summary>This renderer's own material: a blank one until set, a copy of the original's on an instantiated copy.</summary>
        public Material material
        {
            get { if (!mOwnMaterial) { mMaterial = mMaterial != null ? new Material(mMaterial) : new Material(); mOwnMaterial = true; } return mMaterial; }
            set { mMaterial = value; mOwnMaterial = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

    public class AnimationState
    {
        public int layer;
        public float speed = 1f;
        public WrapMode wrapMode;
    }

    /// <summary>Plays nothing (a state exists for any clip name asked for).</summary>
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
        public AnimationState this[string name] => mStates.TryGetValue(name, out AnimationState s) ? s : mStates[name] = new AnimationState();
        public bool Play(string animation) => true;
        public void CrossFade(string animation, float fadeLength = 0.3f) { }
        public void Blend(string animation, float targetWeight = 1f) { }
        public void PlayQueued(string animation) { }
        public void Stop() { }
        public void Stop(string name) { }
    }

    public class Animator : Behaviour
    {
        public int playingHash { get; private set; }
        public static int StringToHash(string name) => name.GetHashCode();
        public void Play(int stateNameHash) => playingHash = stateNameHash;
        public void Stop() => playingHash = 0;
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public class Projector : Behaviour
    {
        public float orthographicSize = 2f;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position, direction = Vector3.forward };
    }

    public static class Physics
    {
        /// <summary>The nearest active BoxCollider that the ray passes through.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.PositiveInfinity;
            foreach (BoxCollider box in BoxCollider.Active())
            {
                float t = box.Enter(ray);
                if (t < nearest) { nearest = t; hitInfo.collider = box; }
            }
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal static List<BoxCollider> Active()
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (GameObject go in Player.sObjects)
                if (go.activeInHierarchy)
                    boxes.AddRange(go.GetComponents<BoxCollider>());
            return boxes;
        }

        Vector3 Corner(float x, float y) => transform.TransformPoint(new Vector3(center.x + x * size.x / 2, center.y + y * size.y / 2, center.z));

        /// <summary>Whether the box's upper (top) or lower face spans some of world x ± reach, and its height there
        /// (nearest x).</summary>
        internal bool Face(float x, float reach, bool top, out float y)
        {
            Vector3 a = Corner(-1, 1), b = Corner(1, 1), c = Corner(-1, -1), d = Corner(1, -1);
            if ((a.y + b.y > c.y + d.y) != top) { a = c; b = d; }
            float low = Mathf.Min(a.x, b.x), high = Mathf.Max(a.x, b.x), at = Mathf.Clamp(x, low, high);
            y = a.x == b.x ? Mathf.Max(a.y, b.y) : a.y + (b.y - a.y) * (at - a.x) / (b.x - a.x);
            return x + reach >= low && x - reach <= high;
        }

        /// <summary>Whether a box of these world half extents about p overlaps this box (taken in its own axes).</summary>
        internal bool Overlaps(Vector3 p, Vector3 extents)
        {
            Vector3 local = transform.InverseTransformPoint(p) - center, scale = transform.lossyScale;
            return Mathf.Abs(local.x) <= size.x / 2 + extents.x / Mathf.Abs(scale.x)
                && Mathf.Abs(local.y) <= size.y / 2 + extents.y / Mathf.Abs(scale.y)
                && Mathf.Abs(local.z) <= size.z / 2 + extents.z / Mathf.Abs(scale.z);
        }

        /// <summary>How far along the ray (in lengths of its direction) it enters the box; infinity if it misses.</summary>
        internal float Enter(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center, d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0)
                {
                    if (Mathf.Abs(origin[i]) > half[i]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / direction[i], t2 = (half[i] - origin[i]) / direction[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>Unity's default controller: height 2 about its position, radius 0.5, step 0.3.</summary>
    public class CharacterController : Collider
    {
        const float HalfHeight = 1f, Radius = 0.5f, StepOffset = 0.3f;
        readonly HashSet<BoxCollider> mInside = new HashSet<BoxCollider>();

        /// <summary>Whether the last Move ended standing on a box.</summary>
        public bool isGrounded { get; private set; }

        /// <summary>Moves, then (in the x-y plane, the bottom as wide as the radius) stands on the highest top face that the bottom
        /// came onto from above (or within a step),
        /// else stops under a bottom face that the top came up to; then sends OnTriggerEnter to each trigger box entered.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 from = transform.position, to = from + motion;
            float ground = float.NegativeInfinity, ceiling = float.PositiveInfinity;
            List<BoxCollider> boxes = BoxCollider.Active();
            foreach (BoxCollider box in boxes)
            {
                if (box.isTrigger) continue;
                if (box.Face(to.x, Radius, true, out float top) && from.y - HalfHeight >= top - StepOffset && to.y - HalfHeight <= top)
                    ground = Mathf.Max(ground, top);
                else if (box.Face(to.x, Radius, false, out float bottom) && from.y + HalfHeight <= bottom && to.y + HalfHeight > bottom)
                    ceiling = Mathf.Min(ceiling, bottom);
            }
            CollisionFlags flags = CollisionFlags.None;
            if (ground > float.NegativeInfinity)
            {
                to.y = ground + HalfHeight;
                flags = CollisionFlags.Below;
            }
            else if (ceiling < float.PositiveInfinity)
            {
                to.y = ceiling - HalfHeight;
                flags = CollisionFlags.Above;
            }
            transform.position = to;
            isGrounded = flags == CollisionFlags.Below;

            List<BoxCollider> entered = new List<BoxCollider>();
            foreach (BoxCollider box in boxes)
            {
                bool inside = box.isTrigger && box.Overlaps(to, new Vector3(Radius, HalfHeight, Radius));
                if (inside && mInside.Add(box)) entered.Add(box);
                else if (!inside) mInside.Remove(box);
            }
            foreach (BoxCollider box in entered)
                box.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
            return flags;
        }
    }

    [RequireRectTransform]
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
