/*
 * Plays UI animations described in JSON on a transform and its children. UIAnimation.Play parses
 * each target's tracks into UIAnimationFrame key lists. It also makes sure each target carries a
 * UIAnimationInitState holding its base position, scale, rotation, alpha and optional pivot
 * offsets. Each Update advances the frame time, and Apply samples every track and writes the
 * result on top of that base. UIAnimationListener components on the animated object are told when
 * a run starts, on every frame and when it ends.
 */
using SimpleJSON;
using UnityEngine;

// Controller
public class UIAnimationListener : MonoBehaviour
{
    /// <summary>
    /// Called by UIAnimation.Play after the new run is parsed and before its first Apply.
    /// </summary>
    public virtual void OnAnimationStart(UIAnimation anim)
    {
    }

    /// <summary>
    /// Called after each frame's Apply, before animationListener.
    /// </summary>
    public virtual void OnAnimation(UIAnimation anim)
    {

    }

    /// <summary>
    /// Called once, when frameTime passes the run's end, before endListener and nextAnimation.
    /// </summary>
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
	
	/// <summary>
	/// Base scale, rotation in degrees about z, and alpha. They start at identity values and change
	/// only on an Init with layoutDirty false.
	/// </summary>
	[System.NonSerialized] 
    public float sx0 = 1;

    [System.NonSerialized]
    public float sy0 = 1;

	[System.NonSerialized]
    public float r0;

	[System.NonSerialized]
    public float a0 = 1;

    /// <summary>
    /// Offsets of the rotation and scale centres from the RectTransform pivot, in local units; they
    /// only take effect while offsetRotate or offsetScale is set.
    /// </summary>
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
    
    /// <summary>
    /// Set when the RectTransform's size changes; UIAnimation.Apply then reinitialises the position
    /// and the centres before sampling.
    /// </summary>
    [System.NonSerialized]
    public bool dirty;

    /// <summary>
    /// Takes pivots as fractions of the rect, with NaN meaning the key is absent. With layoutDirty
    /// true, only the position and the centres are refreshed, so scale, rotation and alpha keep the
    /// values first recorded.
    /// </summary>
    public void Init(float rotate_px, float rotate_py, float scale_px, float scale_py, bool layoutDirty)
    {
        Transform myTrans = transform;
        x0 = myTrans.localPosition.x;                               
        y0 = myTrans.localPosition.y;

        if(!layoutDirty)
        {
            sx0 = myTrans.localScale.x;
            sy0 = myTrans.localScale.y;
            r0 = myTrans.localEulerAngles.z;

            UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
            if(image!=null)
            {
                a0 = image.color.a;
            }

            // Read after the Image, so a CanvasGroup's alpha wins, which matches the order
            // SetAlpha writes in.
            CanvasGroup cg = GetComponent<CanvasGroup>();
            if(cg!=null)
            {
                a0 = cg.alpha;
            }
        }

        RectTransform rt = GetComponent<RectTransform>();
        if (rt != null)
        {
            if (!float.IsNaN(rotate_px))
            {
                // Example: pivot x 0.5, rotate_px 1 and width 200 give (1 - 0.5) * 200 = 100, a
                // centre 100 units right of the pivot.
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
        dirty = true;
    }
}

/// <summary>
/// Holds one track's keys. frames is a flat array in which each key takes component values: a time
/// in frames followed by up to three values.
/// </summary>
public class UIAnimationFrame
{
    string type;
    int component;
    float[] frames;

    /// <summary>
    /// wrapFrame is the time of the last key and lastFrame the greatest key time. When the last key
    /// is earlier than the greatest, the track loops between the two.
    /// </summary>
    float wrapFrame;
    float lastFrame;


    /// <summary>
    /// Shared by every track and every call, so a result must be read before the next Interpolate.
    /// </summary>
    static float[] sResult = new float[3];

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
                this.wrapFrame = frames[i];
                this.lastFrame = Mathf.Max(this.lastFrame, frames[i]);
            }
        }
    }

    /// <summary>
    /// Finds the first key later than time, then blends it linearly with the key before it. Example
    /// with frames [0,0,-40, 10,0,0] and component 3: time 5 gives weight 0.5 and (0, -20), while
    /// time 15 is clamped to 10 and gives (0, 0).
    /// </summary>
    public float[] Interpolate(float time)
    {
        if (frames == null || component == 0)
        {
            return null;
        }
        sResult[2] = (time > lastFrame) ? wrapFrame : 0;
        // Loop example: key times 0, 20, 10 give wrapFrame 10 and lastFrame 20, so time 25 maps to
        // (25 - 10) % 10 + 10 = 15.
        if (wrapFrame >= 0 && wrapFrame < lastFrame)
        {
            // loop   
            time = (time - wrapFrame) % (lastFrame - wrapFrame) + wrapFrame;    // warpFrame ~ lastFrame
        }
        else
        {
            time = Mathf.Min(time, lastFrame);  
        }

        int count = frames.Length / component;

        int frame = 1;
        for (; frame < count; ++frame)
        {
            if (frames[frame * component] > time)
            {
                break;
            }
        }
        // Keeps frame in range when no key is later than time, so the last key is used at weight
        // 1.
        frame = Mathf.Min(frame, count - 1);

        int idx1 = Mathf.Max(frame - 1, 0) * component;
        int idx2 = frame * component;
        // A time before the first key gives a negative weight, which is clamped to 0 so the first
        // key's values hold; two equal key times give weight 0.
        float weight = (frames[idx2] > frames[idx1]) ? ((time - frames[idx1]) / (frames[idx2] - frames[idx1])) : 0;
        weight = Mathf.Max(weight, 0);
        weight = Mathf.Min(weight, 1);

        for (int i = 1; i < component; ++i)
        {
            float u = frames[idx1 + i];
            float v = frames[idx2 + i];
            sResult[i - 1] = (v - u) * weight + u;
        }

        return sResult;
    }


    /// <summary>
    /// Logs the type and the flat key list for debugging.
    /// </summary>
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

/// <summary>
/// One run of a UI animation on this object, started by UIAnimationManager. The file is JSON:
/// {"fps":30,"targets":[{"path":"","rotate_px":0.5,"rotate_py":0.5,"scale_px":0.5,"scale_py":0.5,
/// "tracks":[{"type":"move","component":3,"frames":[0,0,-40, 10,0,0]}, ...]}]}.
/// path is a child path ("" for this object) and the pivots are optional. Each track's frames are
/// flat UIAnimationFrame keys, time in frames: "move" adds x,y to the position, "scale" multiplies
/// the scale, "rotate" adds degrees about z and "alpha" multiplies the alpha of the CanvasGroup, or
/// else of the Image. The run ends once it passes the last key of every track, unless a track
/// loops.
/// </summary>
public class UIAnimation : MonoBehaviour
{
    private const float DEFAULT_FPS = 30;

    /// <summary>
    /// The time of the run, in frames.
    /// </summary>
    [System.NonSerialized]
    public float frameTime;

    [System.NonSerialized]
    public string animationName;

    /// <summary>
    /// Started on this object when the run ends.
    /// </summary>
    [System.NonSerialized]
    public TextAsset nextAnimation;

    [System.NonSerialized]
    public System.Action<UIAnimation> endListener;

    /// <summary>
    /// Called on every frame of the run.
    /// </summary>
    [System.NonSerialized]
    public System.Action<UIAnimation> animationListener;

    /// <summary>
    /// Playback speed in frames per second; 30 when the JSON has no fps.
    /// </summary>
    private float mFps;
    /// <summary>
    /// Frame time at which the run ends: the greatest last key over all tracks, or infinity once
    /// any track loops.
    /// </summary>
    private float mEndTime;
    private JSONArray mTargets;
    private Transform[] mTransforms;
    private UIAnimationInitState[] mStates;
    /// <summary>
    /// Indexed by target, then by track, in the order of the JSON arrays; matches mTransforms,
    /// mStates and mTargets.
    /// </summary>
    private UIAnimationFrame[][] mFrames;

    public bool isRunning { get; private set; }

    /// <summary>
    /// Clears nextAnimation and both listener delegates, so callers must set these after Play.
    /// Calling Play during a run restarts at frame 0 on the new JSON.
    /// </summary>
    public void Play(JSONNode json, string name)
    {
        bool replacing = isRunning;
        animationName = name;
        frameTime = 0;
        nextAnimation = null;
        endListener = null;
        animationListener = null;
        mFps = json["fps"] == null ? DEFAULT_FPS : json["fps"].AsFloat;
        mEndTime = 0;
        mTargets = json["targets"].AsArray;
        mTransforms = new Transform[mTargets.Count];
        mStates = new UIAnimationInitState[mTargets.Count];
        mFrames = new UIAnimationFrame[mTargets.Count][];
        for (int i = 0; i < mTargets.Count; i++)
        {
            string path = mTargets[i]["path"];
            mTransforms[i] = string.IsNullOrEmpty(path) ? transform : transform.Find(path);
            mStates[i] = mTransforms[i].GetComponent<UIAnimationInitState>();
            // The scale, rotation and alpha first recorded stay the base of later runs; a run that
            // replaces another one midway keeps the position too.
            if (mStates[i] == null)
            {
                mStates[i] = mTransforms[i].gameObject.AddComponent<UIAnimationInitState>();
                InitState(i, false);
            }
            else if (!replacing)
            {
                InitState(i, true);
            }

            JSONArray tracks = mTargets[i]["tracks"].AsArray;
            mFrames[i] = new UIAnimationFrame[tracks.Count];
            for (int k = 0; k < tracks.Count; k++)
            {
                JSONArray keys = tracks[k]["frames"].AsArray;
                int component = tracks[k]["component"].AsInt;
                float[] frames = new float[keys.Count];
                float wrapTime = 0;
                float lastTime = 0;
                // Computes the same last-key and greatest-key times as UIAnimationFrame.Init so
                // the end time can be found here. Example: tracks whose last keys are at 10 and 24
                // give mEndTime 24, which is 0.8 s at 30 fps.
                for (int j = 0; j < frames.Length; j++)
                {
                    frames[j] = keys[j].AsFloat;
                    if (j % component == 0)
                    {
                        wrapTime = frames[j];
                        lastTime = Mathf.Max(lastTime, frames[j]);
                    }
                }
                mFrames[i][k] = new UIAnimationFrame();
                mFrames[i][k].Init(tracks[k]["type"], component, frames, 0);
                // A track whose last key is earlier than its greatest time loops, so the run never
                // ends.
                mEndTime = wrapTime < lastTime ? float.PositiveInfinity : Mathf.Max(mEndTime, lastTime);
            }
        }
        isRunning = true;
        foreach (UIAnimationListener listener in GetComponents<UIAnimationListener>())
        {
            listener.OnAnimationStart(this);
        }
        // Applies frame 0 at once, so the first keys show before the first Update.
        Apply();
    }

    /// <summary>
    /// Destroys the animated object, e.g. at the end of a dialog's exit animation.
    /// </summary>
    public void DestroyGameObject()
    {
        Destroy(gameObject);
    }

    private void Update()
    {
        if (!isRunning)
        {
            return;
        }
        // Example: a 0.02 s frame at 30 fps advances 0.6 frames.
        frameTime += Time.deltaTime * mFps;
        Apply();
        foreach (UIAnimationListener listener in GetComponents<UIAnimationListener>())
        {
            listener.OnAnimation(this);
        }
        if (animationListener != null)
        {
            animationListener(this);
        }
        // For tracks that don't loop, the last Apply has already set the final keys, since
        // Interpolate clamps time at lastFrame.
        if (frameTime > mEndTime)
        {
            isRunning = false;
            foreach (UIAnimationListener listener in GetComponents<UIAnimationListener>())
            {
                listener.OnAnimationEnd(this);
            }
            if (endListener != null)
            {
                endListener(this);
            }
            // Checked after the end callbacks, so those callbacks can still set nextAnimation.
            if (nextAnimation != null)
            {
                UIAnimationManager.StartAnimation(nextAnimation, transform);
            }
        }
    }

    private void InitState(int i, bool layoutDirty)
    {
        JSONNode target = mTargets[i];
        mStates[i].Init(Pivot(target, "rotate_px"), Pivot(target, "rotate_py"), Pivot(target, "scale_px"), Pivot(target, "scale_py"), layoutDirty);
    }

    /// <summary>
    /// NaN stands for an absent key; UIAnimationInitState.Init then leaves that centre unset.
    /// </summary>
    private static float Pivot(JSONNode target, string key)
    {
        return target[key] == null ? float.NaN : target[key].AsFloat;
    }

    /// <summary>
    /// Builds each target's transform from its base state plus the sampled tracks. Only properties
    /// that have a track are written. When several tracks share a type the last one wins, and
    /// unknown types are ignored.
    /// </summary>
    private void Apply()
    {
        for (int i = 0; i < mTransforms.Length; i++)
        {
            UIAnimationInitState state = mStates[i];
            if (state.dirty)
            {
                state.dirty = false;
                InitState(i, true);
            }
            JSONArray tracks = mTargets[i]["tracks"].AsArray;
            Vector2 move = Vector2.zero;
            Vector2 scale = Vector2.one;
            float rotate = 0;
            float alpha = 1;
            bool moved = false, scaled = false, rotated = false, faded = false;
            for (int k = 0; k < tracks.Count; k++)
            {
                float[] v = mFrames[i][k].Interpolate(frameTime);
                switch ((string)tracks[k]["type"])
                {
                    case "move":
                        move = new Vector2(v[0], v[1]);
                        moved = true;
                        break;
                    case "scale":
                        scale = new Vector2(v[0], v[1]);
                        scaled = true;
                        break;
                    case "rotate":
                        rotate = v[0];
                        rotated = true;
                        break;
                    case "alpha":
                        alpha = v[0];
                        faded = true;
                        break;
                }
            }

            Transform t = mTransforms[i];
            Vector2 scale0 = new Vector2(state.sx0, state.sy0);
            Vector2 newScale = Vector2.Scale(scale0, scale);
            float r = state.r0 + rotate;
            if (scaled)
            {
                t.localScale = new Vector3(newScale.x, newScale.y, t.localScale.z);
            }
            if (rotated)
            {
                Vector3 angles = t.localEulerAngles;
                t.localEulerAngles = new Vector3(angles.x, angles.y, r);
            }
            if (moved || (scaled && state.offsetScale) || (rotated && state.offsetRotate))
            {
                // Scaling and rotating about a centre other than the pivot keep that centre in place.
                Vector2 p = new Vector2(state.x0, state.y0) + move;
                if (state.offsetScale)
                {
                    // Example: scaleCenter (100, 0), base scale 1 and a scale of 2 add (1 - 2) *
                    // 100 = -100 on x, so the point 100 units right of the pivot stays where it
                    // was.
                    p += RotateZ(Vector2.Scale(scale0 - newScale, state.scaleCenter), state.r0);
                }
                if (state.offsetRotate)
                {
                    // Example: rotateCenter (100, 0), scale 1, r0 0 and a 90 degree rotation give
                    // (100, 0) - (0, 100), which moves the position by (100, -100) and keeps the
                    // centre where it was.
                    Vector2 c = Vector2.Scale(newScale, state.rotateCenter);
                    p += RotateZ(c, state.r0) - RotateZ(c, r);
                }
                t.localPosition = new Vector3(p.x, p.y, t.localPosition.z);
            }
            if (faded)
            {
                // Multiplies the base alpha, so an alpha track of 0.5 on a base of 0.8 shows 0.4.
                SetAlpha(t, state.a0 * alpha);
            }
        }
    }

    /// <summary>
    /// Rotates v counterclockwise by the given degrees about the origin.
    /// </summary>
    private static Vector2 RotateZ(Vector2 v, float degrees)
    {
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
    }

    /// <summary>
    /// Writes the CanvasGroup when one is present, otherwise the Image's colour alpha; with
    /// neither, nothing changes.
    /// </summary>
    private static void SetAlpha(Transform t, float alpha)
    {
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = alpha;
            return;
        }
        UnityEngine.UI.Image image = t.GetComponent<UnityEngine.UI.Image>();
        if (image != null)
        {
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
