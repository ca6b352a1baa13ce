using TMPro;
using UnityEngine;

public class EliminatedChickenPopup : ConfirmationPopup
{
    [SerializeField] private TextMeshProUGUI chickenNameText;

    public void Show(ChickenProgressIcon progressIcon)
    {
        chickenNameText.text = progressIcon.ChickenName;
        // An unlocked chicken and its code go together.
        progressIcon.UnlockDLCCode();
        Show();
    }
}
