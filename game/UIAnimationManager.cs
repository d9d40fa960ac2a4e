using SimpleJSON;
using UnityEngine;

/// <summary>
/// Starts UI animations, read from Resources/Animation or from a TextAsset, on transforms; each run
/// is a UIAnimation on the animated object, and a new run replaces the one going on there.
/// </summary>
public class UIAnimationManager : MonoBehaviour
{
    /// <summary>
    /// name is the path under Animation/, e.g. "Level/level_entrance".
    /// </summary>
    public static UIAnimation StartAnimation(string name, Transform target)
    {
        return StartAnimation(ResourceManager.LoadAnim(name), name.Substring(name.LastIndexOf('/') + 1), target);
    }

    public static UIAnimation StartAnimation(TextAsset animation, Transform target)
    {
        return StartAnimation(JSON.Parse(animation.text), animation.name, target);
    }

    public static bool IsAnimating(Transform target)
    {
        UIAnimation animation = target.GetComponent<UIAnimation>();
        return animation != null && animation.isRunning;
    }

    private static UIAnimation StartAnimation(JSONNode json, string name, Transform target)
    {
        UIAnimation animation = target.GetComponent<UIAnimation>();
        if (animation == null)
        {
            animation = target.gameObject.AddComponent<UIAnimation>();
        }
        animation.Play(json, name);
        return animation;
    }
}
