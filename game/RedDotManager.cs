/*
 * Instantiates a red-dot prefab under a parent and places it with the given anchors, pivot and
 * offset. The two helpers differ only in the prefab path, and SetLittleRedPoint also renames its
 * copy.
 */
using UnityEngine;

public class RedDotManager : MonoBehaviour {
    public const string LITTLE_RED_DOTPATH = "UIRes/Common/LittleRedDot";
    public const string RED_POINT_PATH = "UIRes/Common/RedPoint";
    public const string RED_POINT = "RedPoint";
    /// <summary>
    /// 设置小红点, 修改anchorMin, anchorMax
    /// </summary>
    /// <param name="parentTransform">父对象</param>
    /// <param name="localPositionX">左右平移量</param>
    /// <param name="localPositionY">上下平移量</param>
    public static GameObject SetLittleRedDot(Transform parentTransform, int localPositionX, int localPositionY,
        float anchorMinX, float anchorMaxX,
        float anchorMinY, float anchorMaxY,
        float pivotX, float pivotY)
    {
        // The prefab is requested with caching off, so it is stored only if some other caller
        // cached the same path.
        GameObject dot = GameObject.Instantiate(ResourceManager.LoadPrefab(LITTLE_RED_DOTPATH, false), parentTransform) as GameObject;
        RectTransform dotRect = dot.GetComponent<RectTransform>();
        dotRect.anchorMin = new Vector2(anchorMinX, anchorMinY);
        dotRect.anchorMax = new Vector2(anchorMaxX, anchorMaxY);
        dotRect.pivot = new Vector2(pivotX, pivotY);
        // The local position is set after the anchors and pivot, so the offset is applied under
        // the new anchor setup.
        dot.transform.localPosition = new Vector3(localPositionX, localPositionY, 0);
        // The scale is reset to one after parenting.
        dot.transform.localScale = Vector3.one;
        return dot;
    }
    public static GameObject SetLittleRedPoint(Transform parentTransform, int localPositionX, int localPositionY,
        float anchorMinX, float anchorMaxX,
        float anchorMinY, float anchorMaxY,
        float pivotX, float pivotY)
    {
        // This copies the body above except for the path, so a change to placement should be made
        // in both helpers.
        GameObject dot = GameObject.Instantiate(ResourceManager.LoadPrefab(RED_POINT_PATH, false), parentTransform) as GameObject;
        RectTransform dotRect = dot.GetComponent<RectTransform>();
        dotRect.anchorMin = new Vector2(anchorMinX, anchorMinY);
        dotRect.anchorMax = new Vector2(anchorMaxX, anchorMaxY);
        dotRect.pivot = new Vector2(pivotX, pivotY);
        dot.transform.localPosition = new Vector3(localPositionX, localPositionY, 0);
        dot.transform.localScale = Vector3.one;
        // The fixed name gives every copy from this helper the same name under its parent.
        dot.name = RED_POINT;
        return dot;
    }
}
