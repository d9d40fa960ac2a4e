/*
 * A textured rectangle with combined move, zoom and fade animation, drawn through Unity's
 * immediate-mode GUI. The resting state lives in rc (base size), curPos (centre), curScale and
 * curAlpha. Animate runs once per frame while IsAnimating and derives the drawn rect rcAnim and
 * alphaAnim from those values plus any running tweens; Draw then renders them. Move, Zoom and Fade
 * each add a flag to animType and share one elapsed-time clock, so starting any of them restarts
 * the others. The animation ends when the longest active kind is done.
 */
using UnityEngine;

public class TextureLayer {
    private int id;
    private Texture image;

    /// <summary>
    /// Base rect. Once curPos is set, only its width and height matter, and Animate always sizes
    /// from it.
    /// </summary>
    private Rect rc;
    private Vector2 curPos;
    private float curScale;
    private float curAlpha;
    private TextureLayerFlipType curFlip;

    // anim
    private TextureLayerAnimType animType;
    /// <summary>
    /// This is what Draw uses. It is set by the setters and by each Animate frame, and keeps its
    /// last value once an animation ends.
    /// </summary>
    private Rect rcAnim;
    private float alphaAnim; // max alpha

    private bool visible = true;
    private bool enable = true;

    // param
    private float animElapse = -1;

    // move
    private float moveDuration;
    private int moveEaseType;
    private Vector2 moveStartPos;
    private Vector2 moveEndPos;
    private Vector2 moveEaseParam;
    private WrapMode moveWrapMode;

    // zoom
    private float zoomDuration;
    private int zoomEaseType;
    private float zoomStartScale;
    private float zoomEndScale;
    private float zoomEaseParam;
    private WrapMode zoomWrapMode;

    // fade
    private float fadeDuration;
    private int fadeEaseType;
    private float fadeStartAlpha;
    private float fadeEndAlpha;
    private float fadeEaseParam;
    private WrapMode fadeWrapMode;

    public TextureLayer(int id, Rect rc, Texture image) {
        this.id = id;
        this.rc = rc;
        this.image = image;

        Reset();
    }

    /// <summary>
    /// Returns to rc at scale and alpha 1 with no flip and clears any animation. The id, image,
    /// visibility and enabled flag are kept.
    /// </summary>
    public void Reset() {
        rcAnim = rc;
        curPos = new Vector2(rc.x + rc.width * 0.5f, rc.y + rc.height * 0.5f);
        curScale = 1;
        curAlpha = 1;
        alphaAnim = curAlpha;
        curFlip = TextureLayerFlipType.None;

        moveEaseType = 0;
        moveWrapMode = WrapMode.Default;
        zoomEaseType = 0;
        zoomWrapMode = WrapMode.Default;
        fadeEaseType = 0;
        fadeWrapMode = WrapMode.Default;

        ClearAnimation();
    }

    public int GetId() {
        return id;
    }

    public void SetId(int id) {
        this.id = id;
    }

    public Texture GetImage() {
        return image;
    }

    public void SetImage(Texture image) {
        this.image = image;
    }

    public Rect GetHitRect() {
        // Built from the resting centre and scale rather than rcAnim, so taps hit where the layer
        // rests, even mid-animation.
        return new Rect(curPos.x - rc.width * 0.5f * curScale, curPos.y - rc.height * 0.5f * curScale, rc.width * curScale, rc.height * curScale);
    }

    public Rect GetAnimRect() {
        return rcAnim;
    }

    public void SetRect(Rect rc) {
        // Clearing animation first stops a running tween from overwriting the new value on the
        // next frame; SetPos and SetScale do the same.
        ClearAnimation();
        this.rc = rc;
        rcAnim = this.rc;
    }

    public void SetPos(Vector2 center) {
        ClearAnimation();
        curPos = center;
        rcAnim = new Rect(center.x - rc.width * 0.5f * curScale, center.y - rc.height * 0.5f * curScale, rc.width * curScale, rc.height * curScale);
    }

    public void SetScale(float scale) {
        ClearAnimation();
        curScale = scale;
        rcAnim = new Rect(curPos.x - rc.width * 0.5f * scale, curPos.y - rc.height * 0.5f * scale, rc.width * scale, rc.height * 	scale);
    }

    public float GetAlpha() {
        return curAlpha;
    }

    public void SetAlpha(float alpha) {
        // Does not clear animation, so a running Fade overwrites alphaAnim on the next Animate.
        curAlpha = alpha;
        alphaAnim = curAlpha;
    }

    public void SetFlip(TextureLayerFlipType flip) {
        curFlip = flip;
    }

    public void ClearAnimation() {
        animElapse = -1;
        animType = TextureLayerAnimType.None;
    }

    public void Click(float intense) {
        // Setting animType directly replaces any flags left over before Zoom adds Scale. rcAnim is
        // set to the base size, which Zoom scales to curScale; BackAndForth then pulses towards
        // curScale * intense over 0.2 s, e.g. up to 1.15 times by default.
        animType = TextureLayerAnimType.Scale;
        rcAnim = new Rect(curPos.x - rc.width * 0.5f, curPos.y - rc.height * 0.5f, rc.width, rc.height);
        Zoom(curScale, curScale * intense, 0.2f, EaseMotionEffect.BackAndForth, 0, WrapMode.Default);
    }

    public void Click() {
        Click(1.15f);
    }

    public void Shake(bool horizontal, float intense) {
        // Replaces any other animation kinds, then eases back from an offset to the resting centre
        // over 0.3 s. A vertical shake starts intense pixels lower, since GUI y grows downward.
        animType = TextureLayerAnimType.Move;
        if (horizontal) {
            Move(curPos + new Vector2(-intense, 0), curPos, 0.3f, EaseMotionEffect.Elastic, new Vector2(), WrapMode.Default);
        } else {
            Move(curPos + new Vector2(0, intense), curPos, 0.3f, EaseMotionEffect.Elastic, new Vector2(), WrapMode.Default);
        }
    }

    public void Move(Vector2 p1, Vector2 p2, float d, int ease, Vector2 param, WrapMode wrap) {
        moveStartPos = p1;
        moveEndPos = p2;
        moveDuration = d;
        moveEaseType = ease;
        moveEaseParam = param;
        moveWrapMode = wrap;
        animType |= TextureLayerAnimType.Move;
        animElapse = 0;

        // Recentres the drawn rect on p1 while keeping its current size, so the start position
        // shows before the first Animate.
        rcAnim = new Rect(p1.x - rcAnim.width * 0.5f, p1.y - rcAnim.height * 0.5f, rcAnim.width, rcAnim.height);
    }

    public void Zoom(float s1, float s2, float d, int ease, float param, WrapMode wrap) {
        zoomStartScale = s1;
        zoomEndScale = s2;
        zoomDuration = d;
        zoomEaseType = ease;
        zoomEaseParam = param;
        zoomWrapMode = wrap;
        animType |= TextureLayerAnimType.Scale;
        animElapse = 0;

        // Scales the drawn rect by s1 about its centre; for example, a 100-wide rect at x = 0 with
        // s1 = 1.2 becomes 120 wide at x = -10.
        rcAnim = new Rect(rcAnim.x + rcAnim.width * 0.5f * (1 - s1), rcAnim.y + rcAnim.height * 0.5f * (1 - s1), rcAnim.width * s1, rcAnim.height * s1);
    }

    public void Fade(float f1, float f2, float d, int ease, float param, WrapMode wrap) {
        fadeStartAlpha = f1;
        fadeEndAlpha = f2;
        fadeDuration = d;
        fadeEaseType = ease;
        fadeEaseParam = param;
        fadeWrapMode = wrap;
        animType |= TextureLayerAnimType.Fade;
        animElapse = 0;

        // The start alpha shows at once, before the first Animate.
        alphaAnim = f1;
    }

    public void SetVisible(bool visible) {
        this.visible = visible;
    }

    public bool IsVisible() {
        return visible;
    }

    public void SetEnabled(bool enable) {
        this.enable = enable;
    }

    public bool IsEnabled() {
        return enable;
    }

    public bool IsAnimating() {
        // animElapse is -1 when idle; any other value is the seconds since the last Move, Zoom or
        // Fade call.
        return animElapse >= 0;
    }

    public float GetAnimProgress() {
        // Progress is measured against the longest duration of the kinds in animType, and the
        // animation only ends when that one finishes.
        return animElapse / Mathf.Max((animType & TextureLayerAnimType.Move) != 0 ? moveDuration : 0, Mathf.Max((animType & TextureLayerAnimType.Scale) != 0 ? zoomDuration : 0, (animType & TextureLayerAnimType.Fade) != 0 ? fadeDuration : 0));
    }

    public void Animate() {
        if (animElapse >= 0) {
            animElapse += Time.deltaTime;

            // Kinds not in animType, or with a zero duration, contribute the resting value.
            Vector2 pos = curPos;
            float scale = curScale;
            float alpha = curAlpha;

            float p;
            if ((animType & TextureLayerAnimType.Move) == TextureLayerAnimType.Move && moveDuration > 0) {
                p = animElapse / moveDuration;
                if (p >= 1) {
                    // Loop restarts the move through Move, which also resets the shared clock for
                    // zoom and fade. ClampForever holds the end point, and any other mode leaves
                    // pos at the resting centre.
                    if (moveWrapMode == WrapMode.Loop)
                    {
                        pos = moveStartPos;
                        Move(moveStartPos, moveEndPos, moveDuration, moveEaseType, moveEaseParam, moveWrapMode);
                    }
                    else if (moveWrapMode == WrapMode.ClampForever)
                    {
                        pos = moveEndPos;
                    }
                } else {
                    pos.x = Utils.Lerp(moveStartPos.x, moveEndPos.x, EaseMotionEffect.Interpolate(p, moveEaseType, new float[] { moveEaseParam.x }));
                    pos.y = Utils.Lerp(moveStartPos.y, moveEndPos.y, EaseMotionEffect.Interpolate(p, moveEaseType, new float[] { moveEaseParam.y }));
                }
            }
            if ((animType & TextureLayerAnimType.Scale) == TextureLayerAnimType.Scale && zoomDuration > 0) {
                p = animElapse / zoomDuration;
                if (p >= 1) {
                    // Only ClampForever holds the end scale; other modes, Loop included, fall back
                    // to curScale. The fade below follows the same rule.
                    if (zoomWrapMode == WrapMode.ClampForever)
                    {
                        scale = zoomEndScale;
                    }
                } else {
                    scale = Utils.Lerp(zoomStartScale, zoomEndScale, EaseMotionEffect.Interpolate(p, zoomEaseType, new float[] { zoomEaseParam }));
                }
            }
            if ((animType & TextureLayerAnimType.Fade) == TextureLayerAnimType.Fade && fadeDuration > 0) {
                p = animElapse / fadeDuration;
                if (p >= 1) {
                    if (fadeWrapMode == WrapMode.ClampForever)
                    {
                        alpha = fadeEndAlpha;
                    }
                } else {
                    alpha = Utils.Lerp(fadeStartAlpha, fadeEndAlpha, EaseMotionEffect.Interpolate(p, fadeEaseType, new float[] { fadeEaseParam }));
                }
            }

            // The size always comes from rc scaled, not from the size Move or Zoom placed on
            // rcAnim.
            rcAnim = new Rect(pos.x - rc.width * 0.5f * scale, pos.y - rc.height * 0.5f * scale, rc.width * scale, rc.height * scale);
            alphaAnim = alpha;

            // Once the longest kind passes its duration, the animation stops with rcAnim and
            // alphaAnim left as computed here. If every active duration is zero, a positive
            // elapsed time divided by zero gives infinity, so the animation ends on its first
            // frame.
            if (GetAnimProgress() >= 1) {
                ClearAnimation();
            }
        }
    }

    public void Draw() {
        if (image == null)
            return;

        Matrix4x4 m = Matrix4x4.identity;
        if (curFlip == TextureLayerFlipType.Horizontal) {
            // Mirrors about the vertical centre line of rcAnim, since x' = -x + 2x0 + w.
            m.SetRow(0, new Vector4(-1, 0, 0, 2 * rcAnim.x + rcAnim.width));
        } else if (curFlip == TextureLayerFlipType.Vertical) {
            // Mirrors about the horizontal centre line of rcAnim, since y' = -y + 2y0 + h.
            m.SetRow(1, new Vector4(0, -1, 0, 2 * rcAnim.y + rcAnim.height));
        }
        GUI.matrix = m;

        // Alpha is applied through GUI.color. Afterwards the colour is restored and the matrix set
        // back to identity, so later GUI drawing is not tinted or flipped.
        Color old = GUI.color;
        Color cur = GUI.color;
        cur.a = alphaAnim;
        GUI.color = cur;

        GUI.DrawTexture(rcAnim, image);

        GUI.color = old;
        GUI.matrix = Matrix4x4.identity;
    }
}
