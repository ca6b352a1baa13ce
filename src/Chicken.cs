/*
 * Tapping a chicken's object captures it through ProgressManager, passing the progress icon handed
 * over by SetProgressIcon; until that call, the icon passed is null. The chicken's type and radar
 * sprite are serialized and read-only.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A chicken hidden around the event. Tapping it captures it.
/// </summary>
public class Chicken : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private ChickenType chickenType;
    [SerializeField] private Sprite chickenRadarImage;

    private ChickenProgressIcon progressIcon;

    public ChickenType ChickenType => chickenType;
    public Sprite ChickenRadarImage => chickenRadarImage;

    public void SetProgressIcon(ChickenProgressIcon progressIcon)
    {
        this.progressIcon = progressIcon;
    }

    public void OnPointerClick(PointerEventData data)
    {
        ProgressManager.Instance.CaptureChicken(progressIcon);
    }
}
