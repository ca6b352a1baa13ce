/*
 * Keeps the photo album. On Start it creates the Photos folder under persistent data and loads
 * each PNG there, in path order, as an AlbumPhoto copied from the prefab under the grid. TakePhoto
 * hides the UI through ARPhotoHelper and captures the screen at the end of the frame. It writes
 * the capture as a timestamped PNG, shows the UI with a flash, adds the entry and animates the
 * preview. Instance holds the first manager, and later copies are destroyed in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The photo album: one AlbumPhoto entry per photo file in the album folder, the photo booth's capture
/// and the selected photo.
/// </summary>
public class PhotoAlbumManager : MonoBehaviour
{
    public delegate void AlbumUpdatedHandler();
    /// <summary>
    /// Raised by UpdateAlbumScroll after the scroll snaps are rebuilt.
    /// </summary>
    public event AlbumUpdatedHandler OnAlbumUpdated;

    public static PhotoAlbumManager Instance { get; private set; }

    public AlbumPhoto CurrentSelectedPhoto { get; private set; }

    [SerializeField] private AlbumPhoto albumPhotoPrefab;
    [SerializeField] private Transform albumGrid;
    [SerializeField] private ScrollSnap albumScrollSnap;

    /// <summary>
    /// Entries in the order added, oldest first, so the last is the newest.
    /// </summary>
    private List<AlbumPhoto> albumPhotos = new List<AlbumPhoto>();

    private static string PhotoFolder
    {
        get { return Path.Combine(Application.persistentDataPath, "Photos"); }
    }

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }

    private void Start()
    {
        Directory.CreateDirectory(PhotoFolder);

        // The names carry a fixed-width timestamp, so sorting by path loads photos oldest first.
        foreach (string pathToPhotoFile in Directory.GetFiles(PhotoFolder, "*.png").OrderBy(path => path))
        {
            // The 2x2 size is replaced by the file's own size when LoadImage reads it.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(pathToPhotoFile));
            AddAlbumPhoto(texture, pathToPhotoFile);
        }
    }

    public void TakePhoto()
    {
        StartCoroutine(TakePhotoCoroutine());
    }

    private IEnumerator TakePhotoCoroutine()
    {
        ARPhotoHelper.Instance.HideUI();

        // The capture waits until the frame without the UI is drawn.
        yield return new WaitForEndOfFrame();

        Texture2D photo = ScreenCapture.CaptureScreenshotAsTexture();
        // The zero-padded date and time, down to seven fraction digits, keep the file names
        // sorting in time order.
        string pathToPhotoFile = Path.Combine(PhotoFolder, "photo_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfffffff") + ".png");
        File.WriteAllBytes(pathToPhotoFile, photo.EncodeToPNG());

        ARPhotoHelper.Instance.ShowUIAndFlash();
        AddAlbumPhoto(photo, pathToPhotoFile);
        ARPhotoHelper.Instance.AnimatePreviewImage();
    }

    private void AddAlbumPhoto(Texture2D texture, string pathToPhotoFile)
    {
        AlbumPhoto albumPhoto = Instantiate(albumPhotoPrefab, albumGrid);
        albumPhoto.SetImage(texture, pathToPhotoFile);
        albumPhotos.Add(albumPhoto);
    }

    public void SetSelectedPhoto(AlbumPhoto albumPhoto)
    {
        // The previous selection is cleared first; passing null only clears.
        if (CurrentSelectedPhoto != null)
            CurrentSelectedPhoto.DeSelect();

        CurrentSelectedPhoto = albumPhoto;

        if (CurrentSelectedPhoto != null)
            CurrentSelectedPhoto.Select();
    }

    public void UpdateAlbumScroll()
    {
        // Snaps are rebuilt before listeners hear of the change.
        albumScrollSnap.InitializeSnaps();

        if (OnAlbumUpdated != null)
            OnAlbumUpdated();
    }

    /// <summary>
    /// The newest entry's texture, or null when the album is empty.
    /// </summary>
    public Texture GetNewestSamplePhoto()
    {
        // Destroyed entries compare equal to null and are dropped before the last one is read.
        albumPhotos.RemoveAll(albumPhoto => albumPhoto == null);
        return albumPhotos.Count > 0 ? albumPhotos[albumPhotos.Count - 1].ImageTexture : null;
    }
}
