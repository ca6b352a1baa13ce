/*
 * Hides the AR screen's UI for a photo and then brings it back, through one scene-wide instance.
 * HideUI mirrors the flip target when the selfie camera is active and hides every listed object.
 * ShowUIAndFlash undoes both and replays the flash and button effects. AnimatePreviewImage replays
 * the preview effect, so callers pair HideUI with a later ShowUIAndFlash.
 */
using UnityEngine;
using ElvoVik.UI;

public class ARPhotoHelper : MonoBehaviour
{
    public static ARPhotoHelper Instance { get; private set; }

    [SerializeField] private RectTransform selfieFlipRectTransform;

    [SerializeField] private GameObject[] uiElementsToHide;

    [SerializeField] private JuicyGraphic flashAnimation;
    [SerializeField] private JuicyGraphic previewPhotoAnimation;
    [SerializeField] private JuicyGraphic screenshotButtonAnimation;

    private void Awake()
	{
		// A second copy destroys its own GameObject, so Instance keeps the first one.
		if (Instance == null)
		{
			Instance = this;

            // Both effects are parked paused at their start pose, so neither shows before its
            // first Play.
            flashAnimation.SetNormalizedTime(0f);
            previewPhotoAnimation.SetNormalizedTime(0f);
            flashAnimation.Pause();
            previewPhotoAnimation.Pause();
        }
        else
			Destroy(gameObject);
	}

    public void HideUI()
    {
        if(CameraManager.Instance.IsSelfieCamera)
            selfieFlipRectTransform.localScale = new Vector3(-1f, 1f, 1f);

        for (var i = 0; i < uiElementsToHide.Length; i++)
        {
            uiElementsToHide[i].SetActive(false);
        }
    }

    public void ShowUIAndFlash()
    {
        selfieFlipRectTransform.localScale = Vector3.one;

        for (var i = 0; i < uiElementsToHide.Length; i++)
        {
            uiElementsToHide[i].SetActive(true);
        }

        flashAnimation.Play(true);
        screenshotButtonAnimation.Play(true);
    }

    public void AnimatePreviewImage()
    {
        previewPhotoAnimation.Play(true);
    }    
}
