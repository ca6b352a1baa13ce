/*
 * Exercises JuicyGraphic, both on the scene's Logo and Flash and on components built inside the
 * tests. Juice makes a node, adds the component with fields set from name and value pairs, and
 * only then activates the node. Tests then advance time, by seconds with wait or by frames with
 * Scene.Run. They check positions, colors and how often the begin and complete events fire.
 */
using ElvoVik.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JuicyGraphicTests : SceneTest
{
    /// <summary>
    /// The node stays inactive while fields are assigned, so enabling it, which can start playback
    /// through playOnEnable, sees the finished setup.
    /// </summary>
    static JuicyGraphic Juice(params object[] fields)
    {
        var node = new GameObject("Juice");
        node.SetActive(false);
        var juice = Scene.Add<JuicyGraphic>(node, fields);
        node.SetActive(true);
        return juice;
    }

    [Fact]
    public void LogoWobblesBackAndForth()
    {
        var logo = Scene.Find("Logo").transform;
        var x = logo.anchoredPosition.x;
        Do("wait 0.5");
        // Half a second in, the logo sits 10 units to the right of where it started.
        Assert.Equal(x + 10f, logo.anchoredPosition.x, 3);
        // PingPong folds the time back after the last key, at time 1.
        Do("wait 1");
        Assert.Equal(10f - x, logo.anchoredPosition.x, 3);
    }

    [Fact]
    public void FlashRunsOnceAndStopsThroughItsCompleteEvent()
    {
        Do("click PhotoButton");
        // The photo button starts the flash, so the image is visible at once.
        Assert.True(Get<Image>("Flash").color.a > 0f);
        Do("wait 1");
        Assert.Equal(0f, Get<Image>("Flash").color.a);
        // After a second the flash has ended and cleared itself, and IsPlaying reads false.
        Assert.False(Get<JuicyGraphic>("Flash").IsPlaying);
    }

    static Gradient BlackToWhite()
    {
        var gradient = new Gradient();
        // The gradient runs from black at time 0 to white at time 1 with full alpha, so the red
        // channel equals the sampled time.
        gradient.SetKeys(new[] { new GradientColorKey(new Color(0f, 0f, 0f), 0f), new GradientColorKey(Color.white, 1f) },
            new[] { new GradientAlphaKey(1f, 0f) });
        return gradient;
    }

    [Fact]
    public void ColorWrapModesFoldTimeEachTheirWay()
    {
        var gradient = BlackToWhite();
        // After 45 frames, PingPong and Loop sit mid-gradient, ClampForever holds the end color
        // and Once is back at the start color. Red is compared to one decimal place.
        foreach (var (mode, red) in new[] { (WrapMode.PingPong, 0.5f), (WrapMode.Loop, 0.5f), (WrapMode.ClampForever, 1f), (WrapMode.Once, 0f) })
        {
            var image = new GameObject("Image").AddComponent<Image>();
            // playOnEnable starts the effect when Juice activates the node.
            Juice("changeColor", true, "targetImage", image, "colorGradient", gradient, "colorWrapMode", mode, "playOnEnable", true);
            Scene.Run(45);
            Assert.Equal(red, image.color.r, 1);
        }
    }

    [Fact]
    public void BeginAndCompleteEventsFireOncePerRun()
    {
        int begun = 0, completed = 0;
        var juice = Juice("scale", true, "targetRectTransform", new GameObject("Target").transform,
            "xAxisScale", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)), "scaleWrapMode", WrapMode.ClampForever);
        juice.OnScaleBegin.AddListener(() => begun++);
        juice.OnScaleComplete.AddListener(() => completed++);
        Do("wait 2");
        Assert.Equal((1, 1), (begun, completed));
        // Play(true) starts a new run, which fires both events again.
        juice.Play(true);
        Do("wait 2");
        Assert.Equal((2, 2), (begun, completed));
    }

    [Fact]
    public void WrappingEffectsFireTheirEventsEachPassAtAnySpeed()
    {
        int begun = 0, completed = 0;
        var juice = Juice("scale", true, "targetRectTransform", new GameObject("Target").transform, "scaleSpeed", 0.8f,
            "xAxisScale", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        juice.OnScaleBegin.AddListener(() => begun++);
        juice.OnScaleComplete.AddListener(() => completed++);
        Do("wait 3");
        Assert.Equal((2, 1), (begun, completed));
        // With the same speed and time, a looping color completes twice and a one-shot color
        // completes once.
        foreach (var (mode, passes) in new[] { (WrapMode.Loop, 2), (WrapMode.Once, 1) })
        {
            int colorCompleted = 0;
            Juice("changeColor", true, "targetImage", new GameObject("Image").AddComponent<Image>(), "colorGradient", BlackToWhite(),
                "colorWrapMode", mode, "colorSpeed", 0.8f).OnChangeColorComplete.AddListener(() => colorCompleted++);
            Do("wait 3");
            Assert.Equal(passes, colorCompleted);
        }
    }
}
