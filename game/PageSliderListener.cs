using UnityEngine;

/// <summary>
/// Told by a PageSlider where it is scrolled to and which page it is on.
/// </summary>
public class PageSliderListener : MonoBehaviour
{
    public virtual void OnScroll(float scrollingIndex)
    {
    }

    public virtual void OnIndexChanged(int index)
    {
    }
}
