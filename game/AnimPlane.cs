/*
 * Animates a textured plane lying in its parent's XZ plane: a 2D position maps to local x and z,
 * and the stored depth is local y. SetPos, SetRotate and SetScale stop any animation and write
 * both the resting "cur" values and the transform at once. Move, Rotate, Zoom and Fade instead
 * store a start, end, duration, ease and wrap mode, OR a flag into animType and restart one shared
 * elapsed timer. Update then rebuilds each running kind from that timer every frame, starting from
 * the resting values. It clears the animation once elapsed time reaches the longest remaining
 * duration.
 */
using UnityEngine;

public class AnimPlane : MonoBehaviour
{
    /// <summary>
    /// Values are powers of two, so several kinds can be combined in animType with bitwise OR and
    /// tested with AND, while None is 0.
    /// </summary>
    public enum PlaneAnimType
    {
        None,
        Move = 0x1,
        Rotate = 0x2,
        Scale = 0x4,
        Fade = 0x8,
    }

    public enum PlaneAnimShakeType
    {
        Horizontal,
        Vertical,
        Circular,
    }
    
    public enum PlaneFlipType
    {
        None,
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// Stays -1 until SetId assigns a value.
    /// </summary>
    private int id = -1;                                // 序号
    /// <summary>
    /// Returned unchanged by GetHitRect only while enable is true.
    /// </summary>
    private Rect hit;                                   // 碰撞区域
    private bool enable = true;                         // 可用性
    private float depth;                                // 景深
    /// <summary>
    /// Local x and z scale captured in Awake; all later scaling multiplies this base, so a scale
    /// factor of 1 restores the plane's original size.
    /// </summary>
    private Vector2 scale;                              // 缩放参考量

    /// <summary>
    /// Resting values that animations never change, so a finished animation without ClampForever or
    /// a BackAndForth ease leaves the plane showing these values again.
    /// </summary>
    private Vector2 curPos;                             // 当前位置
    private float curRotate;                            // 当前角度
    private float curScale;                             // 缩放量
    private float curAlpha;                             // 当前透明度
    
    /// <summary>
    /// -1 means idle; Move, Rotate, Zoom and Fade all set this single timer to 0, so starting one
    /// kind also restarts the timing of any kind already running.
    /// </summary>
    private float animElapse = -1;                      // 已用动画时间，大于等于 0 表示在运动
    private PlaneAnimType animType = PlaneAnimType.None; // 动画类型
      
    /// <summary>
    /// Scratch values rebuilt on each Update from the resting values, then written to the transform
    /// or material.
    /// </summary>
    private Vector2 animPos;                            // 动画中的位置
    private float animRotate;                           // 动画中的角度
    private float animScale;                            // 动画中的缩放量
    private float animAlpha;                            // 动画中的不透明度

    // 移动
    private float moveDuration;                         // 移动时间
    private int moveEaseType;                           // 移动效果
    private Vector2 moveStartPos;                       // 移动起始位置
    private Vector2 moveEndPos;                         // 移动结束位置
    private Vector2 moveEaseParam;                      // 移动效果参量
    /// <summary>
    /// At the end of a move Update treats Loop and ClampForever specially; any other mode falls
    /// back to curPos unless the ease is BackAndForth.
    /// </summary>
    private WrapMode moveWrapMode;                      // 回环模式
    
    // 旋转
    private float rotateDuration;                       // 旋转时间
    private int rotateEaseType;                         // 旋转效果
    /// <summary>
    /// 1 rotates about local y, 2 about local z, and any other value about local x, matching
    /// SetRotate.
    /// </summary>
    private int rotateAxis;                             // 旋转轴
    private float rotateStartDegree;                    // 旋转起始位置
    /// <summary>
    /// Update always ends a rotation on this angle, whatever the ease or wrap mode.
    /// </summary>
    private float rotateEndDegree;                      // 旋转结束位置
    private float rotateEaseParam;                      // 旋转效果参量
    private WrapMode rotateWrapMode;                    // 回环模式
    
    // 缩放
    private float zoomDuration;                         // 缩放时间
    private int zoomEaseType;                           // 缩放效果
    private float zoomStartScale;                       // 缩放起始值
    private float zoomEndScale;                         // 缩放结束值
    private float zoomEaseParam;                        // 缩放效果参量
    private WrapMode zoomWrapMode;                      // 回环模式
    
    // 透明度
    private float fadeDuration;                         // 渐变时间
    private int fadeEaseType;                           // 渐变效果
    /// <summary>
    /// A fade's end honours ClampForever and a BackAndForth ease, but Update has no Loop case for
    /// fades.
    /// </summary>
    private float fadeStartAlpha;                       // 渐变起始透明度
    private float fadeEndAlpha;                         // 渐变结束透明度
    private float fadeEaseParam;                        // 渐变效果参量
    private WrapMode fadeWrapMode;                      // 回环模式

    // 获取碰撞区域
    public Rect GetHitRect()
    {
        // A disabled plane reports an empty zero-size Rect, so point tests against it fail.
        return enable ? hit : new Rect();
    }
    
    // 设置碰撞区域
    public void SetHitRect(Rect rc)
    {
        hit = rc;
    }

    // 用于图层控制的设备可用性
    public void SetEnabled(bool enable)
    {
        // Affects only what GetHitRect returns; rendering is governed separately by SetVisible.
        this.enable = enable;
    }

    public bool IsEnabled()
    {
        return enable;
    }

    // 取得序号
    public int GetId()
    {
        return id;
    }

    // 设置序号
    public void SetId(int id)
    {
        this.id = id;
    }

    // 设置图像
    public void SetImage(Texture image)
    {
        // Renderer.material gives this renderer its own material instance, so texture, colour and
        // tiling changes made here and below affect only this plane.
        GetComponent<Renderer>().material.mainTexture = image;
    }

    // 设置可见性
    public void SetVisible(bool visible)
    {
        GetComponent<Renderer>().enabled = visible;
    }

    // 获取可见性
    public bool IsVisible()
    {
        return GetComponent<Renderer>().enabled;
    }

    public void Awake()
    {
        // The plane's initial placement becomes its depth, base scale and resting position before
        // any setter runs.
        depth = transform.localPosition.y;
        scale = new Vector2(transform.localScale.x, transform.localScale.z);

        curPos = new Vector2(transform.localPosition.x, transform.localPosition.z);
        curRotate = 0;
        curScale = 1;
        curAlpha = 1;

        Reset();
    }

    // 动画重置
    public void Reset()
    {
        // Resets the resting values and stops animation but writes nothing to the transform or
        // material, so the visible rotation, scale and alpha stay as they are until the next
        // setter or animation.
        curRotate = 0;
        curScale = 1;
        curAlpha = 1;

        animPos = curPos;
        animRotate = curRotate;
        animScale = curScale;
        animAlpha = curAlpha;
           
        moveEaseType = 0;
        moveWrapMode = WrapMode.Default;
        
        zoomEaseType = 0;
        zoomWrapMode = WrapMode.Default;
        
        fadeEaseType = 0;
        fadeWrapMode = WrapMode.Default;

        ClearAnimation();
    }

    // 位置
    public void SetPos(Vector2 center)
    {
		// Animation is stopped first; otherwise the next Update would overwrite the new position
		// with a running move's value.
		ClearAnimation();

        curPos = center;
        // The 2D y goes to local z, while depth keeps the plane's height on y.
        transform.localPosition = new Vector3(curPos.x, depth, curPos.y);

        animPos = curPos;
    }

    // 设置深度
    public void SetDepth(float depth)
    {
        // Does not stop animation, and a running Move reads depth each frame, so it picks up the
        // new value.
        this.depth = depth;

        Vector3 pos = transform.localPosition;
        pos.y = depth;
        transform.localPosition = pos;
    }

    // 旋转角度
    public void SetRotate(float rotate)
    {
        SetRotate(1, rotate);
    }

    // 旋转角度. axis： 1 翻转 2 旋转 3 侧倾
    public void SetRotate(int axis, float rotate)
    {
        ClearAnimation();

        curRotate = rotate;
        // Zeroing the Euler angles first makes the rotation absolute instead of adding to the
        // previous one; for example, SetRotate(30) called twice ends at 30 degrees, not 60.
        transform.localEulerAngles = Vector3.zero;
        if (axis == 1)
        {
            transform.Rotate(new Vector3(0, curRotate, 0));
        }
        else if (axis == 2)
        {
            transform.Rotate(new Vector3(0, 0, curRotate));
        }
        else
        {
            transform.Rotate(new Vector3(curRotate, 0, 0));
        }

        animRotate = curRotate;
    }

    // 缩放
    public void SetScale(float scale)
    {
        ClearAnimation();
        
		curScale = scale;
        // Local y scale is fixed at 1, and x and z use the base from Awake; for example, base (2,
        // 3) with scale 1.5 gives (3, 1, 4.5).
        transform.localScale = new Vector3(this.scale.x * curScale, 1, this.scale.y * curScale);

        animScale = curScale;
    }
    
    // 获取不透明度
    public float GetAlpha()
    {
        return curAlpha;
    }

    // 设置不透明度
    public void SetAlpha(float alpha)
    {
        // Unlike SetPos, SetRotate and SetScale, this does not clear animation, so a running Fade
        // replaces this alpha on its next frame.
        curAlpha = alpha;
        animAlpha = curAlpha;

        Color color = GetComponent<Renderer>().material.color;
        color.a = alpha;
        GetComponent<Renderer>().material.color = color;
    }

    // 设置翻转
    public void SetFlip(PlaneFlipType flip)
    {
        if (flip == PlaneFlipType.Horizontal)
        {
            // A negative texture scale mirrors the texture along that axis; None restores (1, 1).
            GetComponent<Renderer>().material.mainTextureScale = new Vector2(-1, 1);
        }
        else if (flip == PlaneFlipType.Vertical)
        {
            GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, -1);
        }
        else
        {
            GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
        }
    }
    
    // 快速中断所有动画
    public void ClearAnimation()
    {
        // Only stops Update from driving the plane; the transform and material keep whatever the
        // last frame wrote, and the resting values stay unchanged.
        animElapse = -1;
        animType = PlaneAnimType.None;
    }

    // 点击效果
    public void Click(float intense)
    {
        // Assigning rather than OR-ing drops any other running kind, so only the zoom continues.
        animType = PlaneAnimType.Scale;
        animPos = curPos;
        animScale = curScale;

        // Zooms from curScale to intense times it and back over 0.2 s; the BackAndForth ease means
        // the scale returns to its start.
        Zoom(curScale, curScale * intense, 0.2f, EaseMotionEffect.BackAndForth, 0, WrapMode.Default);
    }
    
    public void Click()
    {
        Click(1.15f);
    }

    // 抖动
    public void Shake(PlaneAnimShakeType type, float duration, float intense)
    {
        // Horizontal starts intense units toward -x of curPos and eases back with Elastic,
        // Vertical starts offset toward +y (local +z), and Circular rotates about local y from
        // curRotate - intense back to curRotate; each case replaces animType first, so other
        // running kinds stop.
        if (type == PlaneAnimShakeType.Horizontal)
        {
            animType = PlaneAnimType.Move;
            Move(curPos + new Vector2(-intense, 0), curPos, duration, EaseMotionEffect.Elastic, new Vector2(), WrapMode.Default);
        }
        else if (type == PlaneAnimShakeType.Vertical)
        {
            animType = PlaneAnimType.Move;
            Move(curPos + new Vector2(0, intense), curPos, duration, EaseMotionEffect.Elastic, new Vector2(), WrapMode.Default);
        }
        else if (type == PlaneAnimShakeType.Circular)
        {
            animType = PlaneAnimType.Rotate;
            Rotate(1, curRotate-intense, curRotate, duration, EaseMotionEffect.Elastic, 0, WrapMode.Default);
        }
    }

    // 移动
    public void Move(Vector2 p1, Vector2 p2, float d, int ease, Vector2 param, WrapMode wrap)
    {
        // ease is compared against EaseMotionEffect values, and param.x and param.y feed the eases
        // of the x and y components separately.
        moveStartPos = p1;
        moveEndPos = p2;
        
        moveDuration = d;
        moveEaseType = ease;
        moveEaseParam = param;
        moveWrapMode = wrap;
        
        animType |= PlaneAnimType.Move;
        animElapse = 0;
        animPos = moveStartPos;

        // The start position is written at once, so the plane jumps there before the first Update.
        transform.localPosition = new Vector3(animPos.x, depth, animPos.y);
    }

    // 旋转
    public void Rotate(int axis, float r1, float r2, float d, int ease, float param, WrapMode wrap)
    {
        rotateAxis = axis;
        rotateStartDegree = r1;
        rotateEndDegree = r2;
        
        rotateDuration = d;
        rotateEaseType = ease;
        rotateEaseParam = param;
        rotateWrapMode = wrap;
        
        animType |= PlaneAnimType.Rotate;
        animElapse = 0;
        // Unlike Move, Zoom and Fade, this writes nothing to the transform, so the start angle
        // first appears on the next Update.
        animRotate = rotateStartDegree;
    }

    // 缩放
    public void Zoom(float s1, float s2, float d, int ease, float param, WrapMode wrap)
    {
        zoomStartScale = s1;
        zoomEndScale = s2;
        
        zoomDuration = d;
        zoomEaseType = ease;
        zoomEaseParam = param;
        zoomWrapMode = wrap;
        
        animType |= PlaneAnimType.Scale;
        animElapse = 0;
        animScale = zoomStartScale;

        // The start scale is applied at once, using the base scale from Awake.
        transform.localScale = new Vector3(scale.x*animScale, 1, scale.y*animScale);
    }

    // 透明度渐变
    public void Fade(float f1, float f2, float d, int ease, float param, WrapMode wrap)
    {
        fadeStartAlpha = f1;
        fadeEndAlpha = f2;
    
        fadeDuration = d;
        fadeEaseType = ease;
        fadeEaseParam = param;
        fadeWrapMode = wrap;
        
        animType |= PlaneAnimType.Fade;
        animElapse = 0;
        animAlpha = fadeStartAlpha;

        Color color = GetComponent<Renderer>().material.color;
        color.a = animAlpha;
        // The start alpha is applied to the material at once, before the first Update.
        GetComponent<Renderer>().material.color = color;
    }

    // 判断是否运动
    public bool IsAnimating()
    {
        // True from any Move, Rotate, Zoom or Fade call until Update or ClearAnimation sets the
        // timer back to -1.
        return animElapse >= 0;
    }
    
    // 获取动画进度
    public float GetAnimProgress()
    {
        // Progress uses the longest duration of the kinds in animType; finished kinds set theirs to
        // 0, so once all are zero this divides by 0 and yields infinity or NaN.
        return animElapse / Mathf.Max((animType & PlaneAnimType.Move) != 0 ? moveDuration : 0, Mathf.Max((animType & PlaneAnimType.Rotate) != 0 ? rotateDuration : 0, Mathf.Max((animType & PlaneAnimType.Scale) != 0 ? zoomDuration : 0, (animType & PlaneAnimType.Fade) != 0 ? fadeDuration : 0)));
    }

    // 动画时间大于等于零判定为正在动画
    public void Update()
    {
        if (animElapse >= 0)
        {
            // 重设状态参量
            animPos = curPos;
            animRotate = curRotate;
            animScale = curScale;
            animAlpha = curAlpha;
            
            bool isMove = false;
            bool isRotate = false;
            bool isScale = false;
            bool isFade = false;

            // The timer advances before any kind is evaluated, so the first frame is already past
            // 0.
            animElapse += Time.deltaTime;
            
            // 移动
            if ((animType & PlaneAnimType.Move) == PlaneAnimType.Move && moveDuration > 0)
            {
                isMove = true;

                float value = animElapse / moveDuration;
                // Example: a 2 s move with 2.03 s elapsed gives 1.015, so the move ends this
                // frame.
                if (value >= 1)
                {
                    if (moveWrapMode == WrapMode.Loop) // 循环往复
                    {
                        animPos = moveStartPos;

                        // Loop restarts through Move, which sets the shared timer to 0, drops the
                        // overshoot and also restarts the timing of any rotation or fade running
                        // alongside.
                        Move(moveStartPos, moveEndPos, moveDuration, moveEaseType, moveEaseParam, moveWrapMode);
                    }
                    else
                    {
                        if (moveWrapMode == WrapMode.ClampForever)
                        {
                            // ClampForever holds the end point, and a BackAndForth ease then
                            // overrides that with the start point; otherwise animPos keeps curPos
                            // from the top of Update.
                            animPos = moveEndPos;
                        }

                        if (moveEaseType == EaseMotionEffect.BackAndForth)
                        {
                            animPos = moveStartPos;
                        }
                        
                        moveDuration = 0;
                    }
                }
                else
                {
                    // x and y are eased independently, each with its own component of
                    // moveEaseParam.
                    animPos.x = Utils.Lerp(moveStartPos.x, moveEndPos.x, EaseMotionEffect.Interpolate(value, moveEaseType, new float[1] { moveEaseParam.x }));
                    animPos.y = Utils.Lerp(moveStartPos.y, moveEndPos.y, EaseMotionEffect.Interpolate(value, moveEaseType, new float[1] { moveEaseParam.y }));
                }
            }

            // 旋转
            if ((animType & PlaneAnimType.Rotate) == PlaneAnimType.Rotate && rotateDuration > 0)
            {
                isRotate = true;

                float value = animElapse / rotateDuration;
                if (value >= 1)
                {
                    // The end angle is taken whatever the ease or wrap mode.
                    animRotate = rotateEndDegree;

                    rotateDuration = 0;
                }
                else
                {
                    animRotate = Utils.Lerp(rotateStartDegree, rotateEndDegree, EaseMotionEffect.Interpolate(value, rotateEaseType, new float[1] { rotateEaseParam }));
                }
            }

            // 缩放
            if ((animType & PlaneAnimType.Scale) == PlaneAnimType.Scale && zoomDuration > 0)
            {
                isScale = true;

                float value = animElapse / zoomDuration;
                if (value >= 1)
                {
                    // Loop restarts through Zoom, with the same effect on the shared timer as a
                    // looping move.
                    if (zoomWrapMode == WrapMode.Loop) // 循环变化
                    {
                        animScale = zoomStartScale;

                        Zoom(zoomStartScale, zoomEndScale, zoomDuration, zoomEaseType, zoomEaseParam, zoomWrapMode);
                    }
                    else
                    {
                        if (zoomWrapMode == WrapMode.ClampForever)
                        {
                            animScale = zoomEndScale;
                        }

                        if (zoomEaseType == EaseMotionEffect.BackAndForth)
                        {
                            animScale = zoomStartScale;
                        }

                        zoomDuration = 0;
                    }
                }
                else
                {
                    animScale = Utils.Lerp(zoomStartScale, zoomEndScale, EaseMotionEffect.Interpolate(value, zoomEaseType, new float[1] { zoomEaseParam }));
                }
            }
            
            // 透明度渐变
            if ((animType & PlaneAnimType.Fade) == PlaneAnimType.Fade && fadeDuration > 0)
            {
                isFade = true;

                float value = animElapse / fadeDuration;
                // fadeDuration is not set to 0 here, so after the end this branch runs every
                // frame, reapplying the end alpha, the start alpha or curAlpha, and the fade still
                // counts in GetAnimProgress.
                if (value >= 1)
                {
                    if (fadeWrapMode == WrapMode.ClampForever)
                    {
                        animAlpha = fadeEndAlpha;
                    }

                    if (fadeEaseType == EaseMotionEffect.BackAndForth)
                    {
                        animAlpha = fadeStartAlpha;
                    }
                }
                else
                {
                    animAlpha = Utils.Lerp(fadeStartAlpha, fadeEndAlpha, EaseMotionEffect.Interpolate(value, fadeEaseType, new float[1] { fadeEaseParam }));
                }
            }

            // 统一应用状态更新
            if (isMove)
            {
                // Only kinds evaluated this frame are written, so a kind that finished earlier
                // leaves the transform where its last frame put it.
                transform.localPosition = new Vector3(animPos.x, depth, animPos.y);
            }
            
            if (isRotate)
            {
                // Rotation is rebuilt from zero each frame, as in SetRotate, so angles never
                // accumulate.
                transform.localEulerAngles = Vector3.zero;

                if (rotateAxis == 1)
                {
                    transform.Rotate(new Vector3(0, animRotate, 0));
                }
                else if (rotateAxis == 2)
                {
                    transform.Rotate(new Vector3(0, 0, animRotate));
                }
                else
                {
                    transform.Rotate(new Vector3(animRotate, 0, 0));
                }
            }

            if (isScale)
            {
                transform.localScale = new Vector3(scale.x * animScale, 1, scale.y * animScale);
            }

            if (isFade)
            {
                Color color = GetComponent<Renderer>().material.color;
                color.a = animAlpha;
                GetComponent<Renderer>().material.color = color;
            }

            // Example: with a 0.5 s move and a 1 s fade, the move sets its duration to 0 when it
            // ends, progress becomes elapsed divided by 1, and clearing happens on the first frame
            // at or past 1 s.
            if (GetAnimProgress() >= 1)
            {
                ClearAnimation();   
            }
        }
    }
}
