using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns a horizontal ScrollRect into pages: after a drag it slides to the nearest page, and it
/// tells its listener the scrolling index (0..Count-1) and the page it is on.
/// </summary>
public class PageSlider : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public PageSliderListener m_Listener;

    /// <summary>
    /// Pages per second when sliding to a page.
    /// </summary>
    public float m_SnapSpeed = 4f;

    private ScrollRect mScrollRect;
    private bool mDragging;
    private float mScrollingIndex = -1;
    private int mIndex = -1;

    public int Count { get; set; }

    private void Awake()
    {
        mScrollRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Shows page index at once; its change of page is not told.
    /// </summary>
    public void ApplyScrollingIndex(int index)
    {
        mIndex = index;
        mScrollRect.horizontalNormalizedPosition = Count > 1 ? (float)index / (Count - 1) : 0;
    }

    private void Update()
    {
        float scrollingIndex = Count > 1 ? Mathf.Clamp(mScrollRect.horizontalNormalizedPosition * (Count - 1), 0, Count - 1) : 0;
        if (!mDragging && Count > 1)
        {
            scrollingIndex = Mathf.MoveTowards(scrollingIndex, Mathf.Round(scrollingIndex), m_SnapSpeed * Time.deltaTime);
            mScrollRect.horizontalNormalizedPosition = scrollingIndex / (Count - 1);
        }
        if (scrollingIndex != mScrollingIndex)
        {
            mScrollingIndex = scrollingIndex;
            m_Listener.OnScroll(scrollingIndex);
        }
        int index = Mathf.RoundToInt(scrollingIndex);
        if (index != mIndex)
        {
            mIndex = index;
            m_Listener.OnIndexChanged(index);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        mDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mDragging = false;
    }
}
