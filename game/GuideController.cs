/*
 * Shows one named guide overlay on m_GuideCanvas and hands the tap on it to a caller's delegate.
 */
using UnityEngine;

public class GuideController : MonoBehaviour {

    public Transform m_GuideCanvas;

    private OnClickDelegate mTapDelegate;

    private GameObject mMask;

    private bool mFlagGuiding = false;
    // Use this for initialization
    void Awake()
    {
        // Every child except mask starts hidden, and so does the canvas itself.
        for (int i = 0, count = m_GuideCanvas.childCount; i < count; ++i)
        {
            GameObject child = m_GuideCanvas.GetChild(i).gameObject;

            if (child.name == "mask")
            {
                continue;
            }

            m_GuideCanvas.GetChild(i).gameObject.SetActive(false);
        }
        m_GuideCanvas.gameObject.SetActive(false);
    }

    public void ShowGuide(string guideObjectName, OnClickDelegate tapDelegate)
    {
        Transform guide = m_GuideCanvas.transform.FindChild(guideObjectName);
        GameObject go = guide != null ? guide.gameObject : null;
        // The delegate is stored even when no child has that name, in which case nothing is shown.
        mTapDelegate = tapDelegate;
        if (go != null)
        {
            mFlagGuiding = true;
            m_GuideCanvas.gameObject.SetActive(true);
            go.SetActive(true);
            SceneUtil.AttachNguiButton(go, OnClick);
        }
    }

    public bool isGuiding()
    {
        return mFlagGuiding;
    }

    public void OnClick(GameObject go)
    {
        // The flag clears on any tap, but the overlay is hidden and the delegate called only when
        // one was given.
        mFlagGuiding = false;
        if (mTapDelegate != null)
        {
            go.SetActive(false);
            m_GuideCanvas.gameObject.SetActive(false);
            mTapDelegate.Invoke(go);
        }
    }
}
