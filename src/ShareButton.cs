using UnityEngine;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour
{
	[SerializeField] private Image shareImage;
	[SerializeField] private Sprite androidShareIcon;
	[SerializeField] private Sprite iOSShareIcon;

	private void Awake()
	{
		// Assigned once in Awake, and the same sprite is used on every platform.
		shareImage.sprite = androidShareIcon;
	}

	public void Share()
	{
		// Nothing is shared while no photo is selected.
		if (PhotoAlbumManager.Instance.CurrentSelectedPhoto != null)
			ShareImage.Share(PhotoAlbumManager.Instance.CurrentSelectedPhoto.PathToPhotoFile);
	}
}
