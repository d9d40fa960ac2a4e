// Stand-in for Unity's rendering, audio, animation, physics and immediate-mode GUI: plain state only, nothing is drawn, played or simulated.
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
        public Collider collider => null;
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position, direction = Vector3.forward };
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        /// <summary>Nothing collides here, so the controller is never grounded.</summary>
        public bool isGrounded => false;
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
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
