using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// CHICKEN_CODE is the icons' codes; the final code has its own type, so it is never an icon's.
/// </summary>
public enum DLCCodeType
{
    CHICKEN_CODE,
    TWILIGHT_HUNTRESS_CODE
}

/// <summary>
/// A DLC reward code, hidden until unlocked. Every field registers itself while it exists.
/// </summary>
public class DLCCodeField : MonoBehaviour
{
    private static List<DLCCodeField> codeFields = new List<DLCCodeField>();

    [SerializeField] private DLCCodeType codeType;
    [SerializeField] private string code;
    [SerializeField] private TextMeshProUGUI codeText;
    [SerializeField] private GameObject codeButton;

    private bool taken;

    public bool IsActivated { get; private set; }

    private void Awake()
    {
        codeFields.Add(this);
    }

    private void OnDestroy()
    {
        codeFields.Remove(this);
    }

    public void UnlockCode()
    {
        IsActivated = true;
        codeText.text = code;
    }

    public static void UpdateCodeButtonVisibility()
    {
        foreach (DLCCodeField codeField in codeFields)
        {
            codeField.codeButton.SetActive(codeField.IsActivated);
        }
    }

    /// <summary>
    /// Returns a field of that type that no caller has taken yet, and takes it.
    /// </summary>
    public static DLCCodeField GetUnusedCodeField(DLCCodeType codeType)
    {
        DLCCodeField codeField = codeFields.FirstOrDefault(field => field.codeType == codeType && !field.taken);
        if (codeField != null)
            codeField.taken = true;
        return codeField;
    }
}
