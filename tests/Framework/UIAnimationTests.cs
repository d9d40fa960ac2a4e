/*
 * Shows a dialog through DialogManagerNew and follows its UIAnimation. The enter animation plays
 * first with the dialog at half scale, then the normal animation takes over and keeps running.
 * Dismiss plays the exit animation, after which the dialog object is destroyed.
 */
using UnityEngine;
using Xunit;

public class UIAnimationTests : FrameworkTest
{
    [Fact]
    public void DialogEntersThenLoopsItsNormalAnimationAndExitEndsInDestroy()
    {
        GameObject main = NewMain();
        main.SetActive(true);
        GameObject prefab = new GameObject("RateStarsDialog");
        EngineHost.PutResource("Dialog/RateStarsDialog", prefab);
        RateStarsDialog rate = prefab.AddComponent<RateStarsDialog>();
        rate.m_EnterAnimation = rate.m_ExitAnimation = Resources.Load<TextAsset>("Animation/Level/level_entrance");
        rate.m_NormalAnimation = Resources.Load<TextAsset>("Animation/little_red_dot");

        DialogManagerNew dialogs = main.GetComponent<DialogManagerNew>();
        GameObject dialog = dialogs.Show(prefab);
        UIAnimation anim = dialog.GetComponent<UIAnimation>();
        Assert.Equal("level_entrance", anim.animationName);
        Assert.Equal(0.5f, dialog.transform.localScale.x);
        // After 12 frames the entrance is over and the normal animation is running.
        Frames(12);
        Assert.Equal("little_red_dot", anim.animationName);
        Assert.True(anim.isRunning);

        dialogs.Dismiss();
        Frames(13);
        // Unity's == treats a destroyed object as null, so this holds once the dialog is destroyed
        // even though the reference remains.
        Assert.True(dialog == null);
    }
}
