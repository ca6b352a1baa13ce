/*
 * Covers screen switching, the loading bar, gallery paging and the moving backdrops, mostly by
 * setting ScreenManager and scrollbar values directly and then advancing frames. The gallery
 * scrollbar rests at 0, 0.5 or 1, one value per page, and the arrows, buttons and drags move
 * between them. The background and pattern are checked by position after time passes. The last
 * tests cover the popup, the click sound and the social links.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest
{
    /// <summary>
    /// The gallery scrollbar's current value, where each page rests.
    /// </summary>
    static float Bar => Get<Scrollbar>("GalleryScrollbar").value;

    [Fact]
    public void LoadingScreenFillsAndHidesAtOneAndOneScreenShowsAtATime()
    {
        ScreenManager.Instance.ShowLoadingScreen();
        Scene.Run(1);
        // One frame after showing, the loading image is filled to 0.15 with no fraction set.
        Assert.Contains("[LoadingCanvas]\n  LoadingChickenImage: image none fill 0.15", Scene.Show());
        ScreenManager.Instance.FractionLoadedVisual = 0.5f;
        Scene.Run(1);
        Assert.Contains("fill 0.50", Scene.Show());
        // Reaching 1 hides the loading screen and shows sign-up again.
        ScreenManager.Instance.FractionLoadedVisual = 1f;
        Scene.Run(1);
        Assert.StartsWith("[SignupCanvas]", Scene.Show());
        ScreenManager.Instance.ShowLoadingScreen();
        // A value above 1 also ends loading, and the fraction is reset to 0.
        ScreenManager.Instance.FractionLoadedVisual = 1.2f;
        Scene.Run(2);
        Assert.StartsWith("[SignupCanvas]", Scene.Show());
        Assert.Equal(0f, ScreenManager.Instance.FractionLoadedVisual);
        // SetScene switches at once, without a frame, and only one canvas is listed.
        ScreenManager.Instance.SetScene(ScreenManager.CanvasScene.GALLERY);
        Assert.StartsWith("[GalleryCanvas]", Scene.Show());
        Assert.DoesNotContain("[SignupCanvas]", Scene.Show());
    }

    [Fact]
    public void GalleryScrollsToTheMiddleThenPagesByButtonsAndDrags()
    {
        // Before sign-up the bar is at 0, and the gallery then settles on the middle page.
        Assert.Equal(0f, Bar);
        SignUp();
        Do("wait 1");
        Assert.Equal(0.5f, Bar);
        Assert.True(Get<Image>("GalleryLeftArrow").enabled && Get<Image>("GalleryRightArrow").enabled);
        Do("click GalleryNextButton", "wait 1");
        Assert.Equal(1f, Bar);
        // On the last page the right arrow is hidden.
        Assert.False(Get<Image>("GalleryRightArrow").enabled);
        // A drag to 0.95 snaps back to the last page, while a drag to 0.9 moves back to the middle
        // one.
        Do("drag GalleryScroll 0.95", "wait 1");
        Assert.Equal(1f, Bar);
        Do("drag GalleryScroll 0.9", "wait 1");
        Assert.Equal(0.5f, Bar);
        // Both clicks land before the wait, so the bar moves two pages, to 0, and the left arrow
        // is hidden.
        Do("click GalleryPreviousButton", "click GalleryPreviousButton", "wait 1");
        Assert.Equal(0f, Bar);
        Assert.False(Get<Image>("GalleryLeftArrow").enabled);
    }

    [Fact]
    public void BackgroundFollowsTheScrollbarInReverse()
    {
        // The background x is -300 at value 0 and moves right as the bar grows: at 0.75 it is -300
        // + 300 × 0.75 = -75.
        Assert.Equal(-300f, Scene.Find("GalleryBackground").transform.anchoredPosition.x);
        Get<Scrollbar>("GalleryScrollbar").value = 0.75f;
        Scene.Run(1);
        Assert.Equal(-75f, Scene.Find("GalleryBackground").transform.anchoredPosition.x, 3);
    }

    [Fact]
    public void PatternScrollsLeftAtItsSpeed()
    {
        var start = Get<RawImage>("ScrollingPattern").uvRect;
        Do("wait 2");
        // Over 2 seconds the pattern's uv x falls by 1, so it scrolls at 0.5 per second, and y is
        // left untouched.
        Assert.Equal(start.x - 1f, Get<RawImage>("ScrollingPattern").uvRect.x, 3);
        Assert.Equal(start.y, Get<RawImage>("ScrollingPattern").uvRect.y);
    }

    [Fact]
    public void PopupStartsHiddenAndHideStopsAShowHalfWay()
    {
        Assert.Equal(0f, Scale("ChickenInfoPopupPanel"));
        ProgressManager.Instance.ShowChickenInfo(ProgressManager.Instance.ProgressIcons[0]);
        // Four frames leave the popup part-grown, and closing it then shrinks it to 0.
        Scene.Run(4);
        Assert.InRange(Scale("ChickenInfoPopupPanel"), 0.1f, 0.9f);
        Do("click ChickenInfoPopupCloseButton", "wait 1");
        Assert.Equal(0f, Scale("ChickenInfoPopupPanel"));
    }

    [Fact]
    public void ButtonsPlayAClickSoundForItsLength()
    {
        Do("click TermsButton");
        // The click plays one of two clips, Click1 or Click2, and the sound is gone after a
        // second.
        Assert.Matches("sound Click[12]", Scene.Show());
        Do("wait 1");
        Assert.DoesNotContain("sound", Scene.Show());
    }

    [Fact]
    public void SocialButtonsOpenTheirSites()
    {
        Do("click FacebookButton", "click TwitterButton", "click InstagramButton");
        // Each button logs its own OpenURL line, in click order.
        Assert.Contains("OpenURL https://www.facebook.com/\nOpenURL https://twitter.com/?lang=en\nOpenURL https://www.instagram.com/?hl=en", output.ToString());
    }
}
