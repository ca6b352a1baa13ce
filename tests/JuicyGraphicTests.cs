using ElvoVik.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JuicyGraphicTests : SceneTest
{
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
        Assert.Equal(x + 10f, logo.anchoredPosition.x, 3);
        // PingPong folds the time back after the last key, at time 1.
        Do("wait 1");
        Assert.Equal(10f - x, logo.anchoredPosition.x, 3);
    }

    [Fact]
    public void FlashRunsOnceAndStopsThroughItsCompleteEvent()
    {
        Do("click PhotoButton");
        Assert.True(Get<Image>("Flash").color.a > 0f);
        Do("wait 1");
        Assert.Equal(0f, Get<Image>("Flash").color.a);
        Assert.False(Get<JuicyGraphic>("Flash").IsPlaying);
    }

    [Fact]
    public void ColorWrapModesFoldTimeEachTheirWay()
    {
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(new Color(0f, 0f, 0f), 0f), new GradientColorKey(Color.white, 1f) },
            new[] { new GradientAlphaKey(1f, 0f) });
        foreach (var (mode, red) in new[] { (WrapMode.PingPong, 0.5f), (WrapMode.Loop, 0.5f), (WrapMode.ClampForever, 1f), (WrapMode.Once, 0f) })
        {
            var image = new GameObject("Image").AddComponent<Image>();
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
        juice.Play(true);
        Do("wait 2");
        Assert.Equal((2, 2), (begun, completed));
    }
}
