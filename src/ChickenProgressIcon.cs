/*
 * Tracks one chicken type's icon, which starts locked and hides its lock overlay once
 * UnlockChicken runs. UnlockDLCCode passes through to its code field. SetChicken links the chicken
 * and shows its radar sprite as the icon image, and SetDefaults returns the icon to locked and
 * hidden. Its name and location are set from outside, by ChickenParser.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chicken type's progress icon, locked until the chicken is captured, with its DLC code.
/// </summary>
public class ChickenProgressIcon : MonoBehaviour
{
    [SerializeField] private ChickenType chickenType;
    [SerializeField] private DLCCodeField dlcCode;
    [SerializeField] private Image chickenImage;
    [SerializeField] private GameObject lockedOverlay;

    private Chicken chicken;
    private bool isLocked = true;

    public ChickenType ChickenType => chickenType;
    public DLCCodeField DLCCode => dlcCode;
    public string ChickenName { get; set; }
    public string ChickenLocation { get; set; }
    public bool IsLocked => isLocked;
    public bool IsActive => gameObject.activeSelf;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetChicken(Chicken chicken)
    {
        this.chicken = chicken;
        chickenImage.sprite = chicken.ChickenRadarImage;
    }

    public void UnlockChicken()
    {
        isLocked = false;
        lockedOverlay.SetActive(false);
    }

    public void UnlockDLCCode()
    {
        dlcCode.UnlockCode();
    }

    public void SetDefaults()
    {
        isLocked = true;
        lockedOverlay.SetActive(true);
        SetActive(false);
    }
}
