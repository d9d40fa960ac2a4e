using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene changes, with data handed to the next scene, and the common handling of UI objects:
/// click handlers, labels, images and positions.
/// </summary>
public class SceneUtil
{
    /// <summary>
    /// The tag of the buttons that each scene's OnClick handles.
    /// </summary>
    private const string BUTTON_TAG = "Button";

    private const string EDITOR_ONLY_TAG = "EditorOnly";

    public static object sceneData;

    public static string fromSceneName;

    /// <summary>
    /// The colour of the mask over the next scene change; it is back to black once a scene is
    /// entered.
    /// </summary>
    public static Color sceneMaskColor = Color.black;

    private static ConditionalWeakTable<Button, List<OnClickDelegate>> sClickDelegates = new ConditionalWeakTable<Button, List<OnClickDelegate>>();

    /// <summary>
    /// Comes from the scene left, with no data.
    /// </summary>
    public static void GotoScene(string scene)
    {
        GotoScene(scene, SceneManager.GetActiveScene().name, 0, null);
    }

    public static void GotoScene(string scene, string fromScene, int mode, object data)
    {
        fromSceneName = fromScene;
        sceneData = data;
        SceneManager.LoadScene(scene, (LoadSceneMode)mode);
    }

    public static void HandleSceneEntered()
    {
        sceneMaskColor = Color.black;
    }

    public static void RemoveEditorOnlyObjects()
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(EDITOR_ONLY_TAG))
        {
            Object.Destroy(go);
        }
    }

    /// <summary>
    /// Gives go a Button (added if missing) whose click calls onClick with go. A delegate already
    /// attached to that button is not attached again.
    /// </summary>
    public static Button AttachNguiButton(GameObject go, OnClickDelegate onClick, bool clickEffect = false)
    {
        Button button = go.GetComponent<Button>();
        if (button == null)
        {
            button = go.AddComponent<Button>();
        }
        List<OnClickDelegate> attached = sClickDelegates.GetOrCreateValue(button);
        if (!attached.Contains(onClick))
        {
            attached.Add(onClick);
            button.onClick.AddListener(() => onClick(go));
        }
        return button;
    }

    /// <summary>
    /// Every button under root, root and inactive ones included.
    /// </summary>
    public static void AttachNguiButtonsInViewTree(Transform root, OnClickDelegate onClick, bool clickEffect = false)
    {
        foreach (Button button in root.GetComponentsInChildren<Button>(true))
        {
            AttachNguiButton(button.gameObject, onClick, clickEffect);
        }
    }

    public static void AttachNguiButtonsByTag(OnClickDelegate onClick)
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(BUTTON_TAG))
        {
            AttachNguiButton(go, onClick);
        }
    }

    /// <summary>
    /// Sets the label on go or, failing that, its first label below.
    /// </summary>
    public static void SetTitle(GameObject go, string text)
    {
        go.GetComponentInChildren<TypogenicText2D>(true).Text = text;
    }

    public static void SetImage(GameObject go, Sprite sprite)
    {
        go.GetComponent<Image>().sprite = sprite;
    }

    public static void SetImageMaterial(GameObject go, Material material)
    {
        go.GetComponent<Image>().material = material;
    }

    public static void SetUIPosition(GameObject go, float x, float y)
    {
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }

    public static void RemoveChildren(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// An object just put under a canvas keeps its x and y but loses its rotation, scale and depth.
    /// </summary>
    public static void ResetTransformOnAttachToCanvas(GameObject go)
    {
        Transform t = go.transform;
        Vector3 position = t.localPosition;
        t.localPosition = new Vector3(position.x, position.y, 0);
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }
}
