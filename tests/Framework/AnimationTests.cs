/*
 * Checks click pulses on AnimPlane and TextureLayer, the end point of the BackAndForth ease, and
 * AudioController fading out to a stop and back in.
 */
using UnityEngine;
using Xunit;

public class AnimationTests : GameTest
{
    [Fact]
    public void ClickedPlaneKeepsItsScaleAndEndsWithTheClick()
    {
        GameObject go = new GameObject("Button");
        go.AddComponent<MeshRenderer>();
        AnimPlane plane = go.AddComponent<AnimPlane>();
        plane.Fade(0, 1, 2f, EaseMotionEffect.Linear, 0f, WrapMode.Default);
        // The fade must be over before the click, so the click is the only animation that runs.
        Frames(61);
        Assert.False(plane.IsAnimating());

        plane.SetScale(0.5f);
        plane.Click();
        Frames(7);
        Assert.False(plane.IsAnimating());
        // When the click animation ends, the plane keeps the 0.5 scale set before it.
        Assert.Equal(0.5f, go.transform.localScale.x);
    }

    [Fact]
    public void ClickedLayerPulsesFromItsScale()
    {
        TextureLayer layer = new TextureLayer(0, new Rect(100, 100, 80, 40), null);
        layer.SetScale(0.5f);
        layer.Click();
        layer.Animate();
        // At 0.5 scale the 80-wide rect is 40 wide. One Animate step after the click may grow it
        // up to 46, never below 40.
        Assert.InRange(layer.GetAnimRect().width, 40f, 46f);
    }

    [Fact]
    public void BackAndForthEaseEndsWhereItStarted()
    {
        // BackAndForth at t = 1 returns to 0, its starting value.
        Assert.Equal(0f, EaseMotionEffect.Interpolate(1f, EaseMotionEffect.BackAndForth, null));
    }

    [Fact]
    public void MusicFadedOutToStopPlaysOnAfterFadingIn()
    {
        GameObject go = new GameObject("Game Logic");
        AudioSource source = go.AddComponent<AudioSource>();
        AudioController music = go.AddComponent<AudioController>();
        music.Play();
        // Passing true lets the fade stop the source. FadeIn plays it again and ends at volume 1.
        music.FadeOut(0.5f, true);
        Frames(20);
        Assert.False(source.isPlaying);

        music.FadeIn(0.5f);
        Frames(20);
        Assert.True(source.isPlaying);
        Assert.Equal(1f, source.volume);
    }
}
