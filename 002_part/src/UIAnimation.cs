using UnityEngine;

// Controller
public class UIAnimationListener : MonoBehaviour
{
    public virtual void OnAnimationStart(UIAnimation anim)
    {
    }

    public virtual void OnAnimation(UIAnimation anim)
    {

    }

    public virtual void OnAnimationEnd(UIAnimation anim)
    {
    }
}

// UI
public class UIAnimationInitState : UnityEngine.EventSystems.UIBehaviour {

    // the initial state of the UI
    [System.NonSerialized]
    public float x0;

    [System.NonSerialized]
    public float y0;
	
	[System.NonSerialized] 
    public float sx0 = 1;

    [System.NonSerialized]
    public float sy0 = 1;

	[System.NonSerialized]
    public float r0;

	[System.NonSerialized]
    public float a0 = 1;

    [System.NonSerialized]
    public Vector2 rotateCenter = Vector2.zero;

    [System.NonSerialized]
    public Vector2 scaleCenter = Vector2.zero;

    [System.NonSerialized]
    public bool offsetRotate;
	
	[System.NonSerialized]
	public bool offsetScale;
   
	[System.NonSerialized]
	public bool animating;
	
    [System.NonSerialized]
    public bool isClickAnimation;
    
    [System.NonSerialized]
    public bool dirty;

    public void Init(float rotate_px, float rotate_py, float scale_px, float scale_py, bool layoutDirty)
    {
        Transform myTrans = transform;
        x0 = myTrans.localPosition.x;                               
        y0 = myTrans.localPosition.y;

        // With layoutDirty set, only the position is re-read; the scale, rotation and alpha
        // recorded earlier are kept.
        if(!layoutDirty)
        {
            sx0 = myTrans.localScale.x;
            sy0 = myTrans.localScale.y;
            r0 = myTrans.localEulerAngles.z;

            UnityEngine.UI.Image c = GetComponent<UnityEngine.UI.Image>();
            if(c!=null)
            {
                a0 = c.color.a;
            }

            CanvasGroup cg = GetComponent<CanvasGroup>();
            if(cg!=null)
            {
                // A CanvasGroup alpha takes precedence over the Image alpha when both are present.
                a0 = cg.alpha;
            }
        }

        RectTransform rt = GetComponent<RectTransform>();
        if (rt != null)
        {
            // NaN means no custom pivot on that axis.
            if (!float.IsNaN(rotate_px))
            {
                // Offset in local units from the pivot. For example, with a pivot of 0.5, a width
                // of 200 and rotate_px of 1, the offset is 100.
                rotateCenter.x = (rotate_px - rt.pivot.x) * rt.sizeDelta.x;
                offsetRotate = true;
            }
            if (!float.IsNaN(rotate_py))
            {
                rotateCenter.y = (rotate_py - rt.pivot.y) * rt.sizeDelta.y;
                offsetRotate = true;
            }
            if (!float.IsNaN(scale_px))
            {
                scaleCenter.x = (scale_px - rt.pivot.x) * rt.sizeDelta.x;
                offsetScale = true;
            }
            if (!float.IsNaN(scale_py))
            {
                scaleCenter.y = (scale_py - rt.pivot.y) * rt.sizeDelta.y;
                offsetScale = true;
            }
        }
    }


    protected override void OnRectTransformDimensionsChange()
    {
        // Flags that sizes changed, so centres computed from sizeDelta may no longer match.
        dirty = true;
    }
}

public class UIAnimationFrame
{
    string type;
    int component;
    float[] frames;

    float wrapFrame;
    float lastFrame;


    /// <summary>
    /// Shared static buffer: each call overwrites the array returned by the previous one, so
    /// results must be copied before the next Interpolate.
    /// </summary>
    static float[] sResult = new float[3];

    /// <summary>
    /// frames is flat, with each keyframe taking component floats: a time followed by component
    /// minus 1 values. Values beyond three per key do not fit sResult.
    /// </summary>
    public void Init(string type, int component, float[] frames, int timeLimit)
    {
        this.type = type;
        this.component = component;
        this.frames = frames;

        this.wrapFrame = this.lastFrame = 0;
        if (frames != null && component > 1)
        {
            for (int i = 0; i < frames.Length; i += component)
            {
                // wrapFrame ends up as the time of the final keyframe, and lastFrame as the
                // greatest time.
                this.wrapFrame = frames[i];
                this.lastFrame = Mathf.Max(this.lastFrame, frames[i]);
            }
        }
    }

    public float[] Interpolate(float time)
    {
        if (frames == null || component == 0)
        {
            return null;
        }
        // The third slot is set to wrapFrame once time passes the end, and to 0 otherwise.
        sResult[2] = (time > lastFrame) ? wrapFrame : 0;
        // Loops only when the last key's time is earlier than the greatest time. For example, with
        // keys at 0, 2 and 1, time 3.5 wraps to (3.5 - 1) % 1 + 1, which is 1.5.
        if (wrapFrame >= 0 && wrapFrame < lastFrame)
        {
            // loop   
            time = (time - wrapFrame) % (lastFrame - wrapFrame) + wrapFrame;    // warpFrame ~ lastFrame
        }
        else
        {
            time = Mathf.Min(time, lastFrame);  
        }

        float[] target = this.frames;
        int count = target.Length / component;

        int frame = 1;
        for (; frame < count; ++frame)
        {
            if (target[frame * component] > time)
            {
                break;
            }
        }
        // Times past every key use the last pair of keys.
        frame = Mathf.Min(frame, count - 1);

        int idx1 = Mathf.Max(frame - 1, 0) * component;
        int idx2 = frame * component;
        // Two keys with the same time give a weight of 0; clamping holds the weight between 0 and
        // 1.
        float weight = (target[idx2] > target[idx1]) ? ((time - target[idx1]) / (target[idx2] - target[idx1])) : 0;
        weight = Mathf.Max(weight, 0);
        weight = Mathf.Min(weight, 1);

        for (int i = 1; i < component; ++i)
        {
            float u = target[idx1 + i];
            float v = target[idx2 + i];
            sResult[i - 1] = (v - u) * weight + u;
        }

        return sResult;
    }


    public void Print()
    {
        string s = type + " ";

        if (frames.Length > 0)
        {
            s += "frames: [";
            for (int i = 0; i < frames.Length; ++i)
            {
                if (i > 0)
                {
                    s += ", ";
                }
                s += frames[i];
            }
            s += "]";
        }

        Debug.Log(s);
    }

}
