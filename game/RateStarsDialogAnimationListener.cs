/*
 * Plays a star sound each time the rate-stars animation passes frame 1, 6, 11, 16 or 21.
 */
using UnityEngine;

public class RateStarsDialogAnimationListener : UIAnimationListener
{

    private float lastFrameTime;
    
    public override void OnAnimationStart(UIAnimation anim)
    {
        lastFrameTime = 0;
    }

    public override void OnAnimation(UIAnimation anim)
    {
        if (anim.animationName != "rate_stars_dialog_normal") return;

        string soundId = "game_complete_star";
        float soundVolume = 2.0f;

        int interval = 5;
        for (int i = 0; i < 5; i++) {
            int frame = i * interval + 1;
            // At most one sound plays per callback: if frameTime jumps from 0 to 7, only frame 1
            // sounds, lastFrameTime becomes 7, and frame 6 is skipped.
            if (lastFrameTime < frame && anim.frameTime >= frame)
            {
                lastFrameTime = anim.frameTime;
                Utils.PlaySfx(soundId, soundVolume);
                break;
            }
        }
    }
}
