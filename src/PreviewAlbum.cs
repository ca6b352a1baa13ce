/*
 * Shows the newest album photo as a preview, or a placeholder with a no-photos text, refreshing on
 * each album update.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewAlbum : MonoBehaviour
{
	[SerializeField] private Texture noPhotosBackground;
	[SerializeField] private RawImage previewImage;
	[SerializeField] private GameObject noPhotosText;

	private void Start()
	{
		PhotoAlbumManager.Instance.OnAlbumUpdated += UpdateSamplePhoto;
	}

	public void UpdateSamplePhoto()
	{		
        var newestSample = PhotoAlbumManager.Instance.GetNewestSamplePhoto();

		if (newestSample != null)
			previewImage.texture = newestSample;
		else
			previewImage.texture = noPhotosBackground;

        // Keyed to the texture, so the text shows exactly while the placeholder does.
        noPhotosText.SetActive(previewImage.texture == noPhotosBackground);
	}
}
