/*
 * A confirmation popup whose two labels, the chicken type's name and its location, are written by
 * the two setters.
 */
using TMPro;
using UnityEngine;

public class ChickenInfoPopup : ConfirmationPopup
{
    [SerializeField] private TextMeshProUGUI chickenTypeNameText;
    [SerializeField] private TextMeshProUGUI chickenLocationText;

    public void SetChickenTypeName(string chickenTypeName)
    {
        chickenTypeNameText.text = chickenTypeName;
    }

    public void SetChickenLocation(string chickenLocation)
    {
        chickenLocationText.text = chickenLocation;
    }
}
