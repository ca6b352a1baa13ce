/*
 * Shows and hides a popup with two paired effects, pausing one before playing the other.
 */
using UnityEngine;
using ElvoVik.UI;

public class ConfirmationPopup : MonoBehaviour
{
    [SerializeField] private JuicyGraphic showAnimation;
    [SerializeField] private JuicyGraphic hideAnimation;

    private void Awake()
    {
        showAnimation.Pause();
        hideAnimation.Pause();

        // Parked at its end, the hide effect holds the hidden pose until Show.
        hideAnimation.SetNormalizedTime(1f);
    }

    public void Show()
    {
        hideAnimation.Pause();
        showAnimation.Play(true);
    }

    public void Hide()
    {
        showAnimation.Pause();
        hideAnimation.Play(true);
    }
}
