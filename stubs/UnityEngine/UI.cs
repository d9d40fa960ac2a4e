// Stand-in for Unity's UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement and the Unity Ads service (UnityEngine.Advertisements).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> mCalls = new List<UnityAction>();
        public void AddListener(UnityAction call) => mCalls.Add(call);
        public void Invoke() { foreach (UnityAction call in mCalls.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnRectTransformDimensionsChange() { }
        internal void DimensionsChanged() => OnRectTransformDimensionsChange();
    }

    public class PointerEventData { }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    [RequireRectTransform]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Image : Graphic
    {
        public Sprite sprite, overrideSprite;
        public float fillAmount = 1f;
    }

    [RequireRectTransform]
    public class Selectable : UIBehaviour
    {
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    [RequireRectTransform]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>Scenes have no objects of their own: a Single load destroys the scene's objects (DontDestroyOnLoad ones
    /// stay) and makes the name the active scene, at the end of the frame when called during one, else at once.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Player.sActiveScene };
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single) Player.LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>The ad service is never initialized and never has an ad ready.</summary>
    public static class Advertisement
    {
        public static bool isInitialized => false;
        public static bool IsReady() => false;
    }
}
