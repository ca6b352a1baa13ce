/*
 * Covers taking, saving, listing, previewing and sharing photos after a fresh sign-up. A photo
 * press hides the photo UI, writes an image file into Photos under the test's data folder, adds an
 * AlbumPhoto and updates the preview. Album entries are found by name, with #2 marking the second
 * of the same name, and a single Selected marker moves between them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoTests : SceneTest
{
    public PhotoTests()
    {
        SignUp();
    }

    [Fact]
    public void PhotoHidesTheUiFlipsForSelfieThenFlashesSavesAndPreviews()
    {
        Do("set CameraManager isSelfieCamera true");
        // Invoked directly rather than through a click command, so the state right after the
        // press, before any frame runs, can be checked.
        Get<Button>("PhotoButton").onClick.Invoke();
        Assert.False(Shown("PhotoUI"));
        // With the selfie camera on, the view is mirrored on x while the photo is taken and
        // restored once the UI is back.
        Assert.Equal(-1f, Scale("CameraView"));
        Scene.Run(5);
        Assert.True(Shown("PhotoUI"));
        Assert.Equal(1f, Scale("CameraView"));
        Assert.True(Get<Image>("Flash").color.a > 0f);
        Assert.True(Scale("PreviewImage") > 1f);
        var file = Assert.Single(Directory.GetFiles(Path.Combine(dataPath, "Photos")));
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(file)[..4]);
        Assert.Equal(file, Get<AlbumPhoto>("AlbumPhoto").PathToPhotoFile);
        // The saved photo is as wide as the screen.
        Assert.Equal(Screen.width, Get<RawImage>("AlbumPhoto").texture.width);
    }

    [Fact]
    public void AlbumSelectsOnePhotoAndPreviewsTheNewestAcrossRuns()
    {
        // With no photos, the preview shows the placeholder texture and text.
        Assert.Equal("NoPhotos", Get<RawImage>("PreviewImage").texture.name);
        Assert.True(Shown("NoPhotosText"));
        Do("click PhotoButton", "click PhotoButton");
        // The newest photo becomes the preview.
        Assert.Same(Get<RawImage>("AlbumPhoto#2").texture, Get<RawImage>("PreviewImage").texture);
        Assert.False(Shown("NoPhotosText"));
        Do("click AlbumPhoto#1");
        // Clicking a photo parents the one Selected marker to it, and clicking the selected photo
        // again removes the marker.
        Assert.Same(Scene.Find("AlbumPhoto#1").transform, Scene.Find("Selected").transform.parent);
        Do("click AlbumPhoto#2");
        Assert.Same(Scene.Find("AlbumPhoto#2").transform, Scene.Find("Selected").transform.parent);
        Assert.Null(Scene.Find("Selected#2"));
        Do("click AlbumPhoto#2");
        Assert.Null(Scene.Find("Selected"));
        Restart();
        // After a restart, the photos and a full-screen-height preview are loaded back from the
        // data folder.
        Assert.NotNull(Scene.Find("AlbumPhoto#2"));
        Assert.Equal(Screen.height, Get<RawImage>("PreviewImage").texture.height);
    }

    [Fact]
    public void ShareSendsTheSelectedPhotoOnly()
    {
        Do("click PhotoButton", "click ShareButton");
        // Sharing with no photo selected prints nothing.
        Assert.DoesNotContain("Share ", output.ToString());
        Do("click AlbumPhoto", "click ShareButton");
        Assert.Matches("Share \".+\" " + Get<AlbumPhoto>("AlbumPhoto").PathToPhotoFile, output.ToString());
    }
}
