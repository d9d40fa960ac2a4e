/*
 * Scales three objects set in the inspector while the attached ScrollRect is dragged. Each drag
 * reads the content's y position and sets the bottom, middle and top scales from one sine curve,
 * with a larger amplitude for the middle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectScal1 : MonoBehaviour, IDragHandler{
    ScrollRect scrollRect;
    RectTransform content;
    public GameObject top;
    public GameObject middle;
    public GameObject buttom;
    float startNum = 123;
    float scaleArg1 = 1f;//顶部和底部放大倍数参数
    float scaleArg2 = 1.5f;//中间放大倍数参数
    float scaleArg3 = 1f;//顶部和底部放大倍数参数
    void Start () {
        scrollRect = gameObject.GetComponent<ScrollRect>();
        content = scrollRect.content;
    }
	void Update () {
	}

  public void OnDrag(PointerEventData data)
    {
        float bottomScale = GetChangeScale(content.position.y, 1);
        float middleScale = GetChangeScale(content.position.y, 2);
        float topScale = GetChangeScale(content.position.y, 3);
        buttom.gameObject.transform.localScale = new Vector3(bottomScale, bottomScale, 1);
        middle.gameObject.transform.localScale = new Vector3(middleScale, middleScale, 1);
        top.gameObject.transform.localScale = new Vector3(topScale, topScale, 1);
    }

    float GetChangeScale(float contentY, int position) {
        float scale = -1;
        switch (position) {
            case 1:
                // Scale is 1 plus a sine of the offset from startNum times the amplitude. At y 123
                // every scale is 1; at y 11 the sine is 1, giving 2 for top and bottom and 2.5 for
                // the middle.
                scale = 1 + Mathf.Sin((startNum - contentY) * Mathf.PI /224) * scaleArg1;
                break;
            case 2:
                scale = 1 + Mathf.Sin((startNum - contentY) * Mathf.PI / 224) * scaleArg2;
                break;
            case 3:
                scale = 1 + Mathf.Sin((startNum - contentY) * Mathf.PI / 224) * scaleArg3;
                break;
            default:
                break;
        }
        return scale;
    }
}
