using UnityEngine;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour
{
	[SerializeField] private Image shareImage;
	[SerializeField] private Sprite androidShareIcon;
	[SerializeField] private Sprite iOSShareIcon;

	private void Awake()
	{
		// Assigned once in Awake: the iOS icon on iOS, the Android icon elsewhere.
#if UNITY_IOS
		shareImage.sprite = iOSShareIcon;
#else
		shareImage.sprite = androidShareIcon;
#endif
	}

	public void Share()
	{
		// Nothing is shared while no photo is selected.
		if (PhotoAlbumManager.Instance.CurrentSelectedPhoto != null)
			ShareImage.Share(PhotoAlbumManager.Instance.CurrentSelectedPhoto.PathToPhotoFile);
	}
}
