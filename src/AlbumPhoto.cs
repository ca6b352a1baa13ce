/*
 * One thumbnail in the photo album. It holds a loaded texture and the path of its file, and asks
 * the album manager to refresh its scroll when it starts and when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AlbumPhoto : MonoBehaviour, IPointerClickHandler
{
	public string PathToPhotoFile { get; private set; }
	public Texture ImageTexture => rawImage.texture;

	[SerializeField] private RawImage rawImage;
	[SerializeField] private GameObject[] selectionObjects;

	private void Start()
	{
		PhotoAlbumManager.Instance.UpdateAlbumScroll();
	}

	private void OnDestroy()
	{
		// Destroys the texture passed to SetImage, so this photo owns it from then on.
		Destroy(rawImage.texture);
		PhotoAlbumManager.Instance.UpdateAlbumScroll();
	}

	public void SetImage(Texture2D texture, string pathToPhotoFile)
	{
		rawImage.texture = texture;
		PathToPhotoFile = pathToPhotoFile;
	}

	public void OnPointerClick(PointerEventData data)
	{
		// Clicking the photo that is already selected clears the selection, and clicking any other
		// photo selects it.
		if (PhotoAlbumManager.Instance.CurrentSelectedPhoto != this)
			PhotoAlbumManager.Instance.SetSelectedPhoto(this);
		else
			PhotoAlbumManager.Instance.SetSelectedPhoto(null);
	}

	public void Select()
	{
		for (var i = 0; i < selectionObjects.Length; i++)
		{
			selectionObjects[i].SetActive(true);
		}
	}

	public void DeSelect()
	{
		for (var i = 0; i < selectionObjects.Length; i++)
		{
			selectionObjects[i].SetActive(false);
		}
	}
}
