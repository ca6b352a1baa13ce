/*
 * Tracks which chicken types the player has unlocked and shows the count in every progress text.
 * One kept instance collects chicken types as they register. InitializeChickenTypes then links
 * each tracked chicken to the icon of its type and unlocks icons whose code is already activated.
 * ParseDLCUnlocksCSV can unlock more icons from a server flag list. Update does nothing until
 * initialization finds an active icon; after that it counts unlocked icons each frame and unlocks
 * the final code once that count equals the number of registered types.
 */
using TMPro;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressManager : MonoBehaviour
{
    public static ProgressManager Instance { get; private set; }

    /// <summary>
    /// ToArray returns a new array, so callers cannot change the list behind it.
    /// </summary>
    public ChickenType[] ActiveChickenTypes => activeChickenTypes.ToArray();
    [SerializeField] private EliminatedChickenPopup eliminatedChickenPopup;
    [SerializeField] private ChickenInfoPopup chickenInfoPopup;
    [SerializeField] private ChickenProgressIcon[] progressIcons;
    [SerializeField] private TextMeshProUGUI[] progressText;
    private List<ChickenType> activeChickenTypes = new List<ChickenType>();
    private List<ChickenType> unlockedChickens = new List<ChickenType>();
    public ChickenProgressIcon[] ProgressIcons => progressIcons;

    public DLCCodeField FinalDLCCode { get; private set; }

    public bool Initialized { get; private set; }

    /// <summary>
    /// The getter rebuilds the list from each icon's lock state, so a value passed to the setter is
    /// dropped on the next read. The setter only seeds the list that InitializeChickenTypes checks.
    /// </summary>
    public ChickenType[] UnlockedChickens
    {
        get
        {
            unlockedChickens.Clear();
            foreach (ChickenProgressIcon icon in progressIcons)
            {
                if (!icon.IsLocked)
                    unlockedChickens.Add(icon.ChickenType);
            }
            return unlockedChickens.ToArray();
        }
        set
        {
            unlockedChickens.Clear();
            unlockedChickens.AddRange(value);
        }
    }

    private void Awake()
    {
        // Singleton initialization
        if (Instance == null)
        {
            Instance = this;
            Initialized = false;
        }
        else
        {
            // A second instance destroys its whole GameObject, so the first one stays as Instance.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        FinalDLCCode = DLCCodeField.GetUnusedCodeField(DLCCodeType.TWILIGHT_HUNTRESS_CODE);
    }

    public void Clear()
    {
        for (int i = 0; i < progressIcons.Length; i++)
        {
            progressIcons[i].SetDefaults();
        }
    }

    public void AddChickenType(ChickenType chickenType)
    {
        // Duplicates are skipped because the length of this list is the denominator of the
        // progress count.
        if (!activeChickenTypes.Contains(chickenType))
            activeChickenTypes.Add(chickenType);
    }

    public bool IsChickenTypeActive(ChickenType chickenType) => activeChickenTypes.Contains(chickenType);

    public void InitializeChickenTypes()
    {
        foreach (Chicken chicken in ChickenTracker.Instance.Chickens)
        {
            for (int i = 0; i < progressIcons.Length; i++)
            {
                if (progressIcons[i].ChickenType == chicken.ChickenType)
                {
                    chicken.SetProgressIcon(progressIcons[i]);
                    progressIcons[i].SetChicken(chicken);
                    progressIcons[i].SetActive(true);
                    
                    if (progressIcons[i].DLCCode.IsActivated)
                        unlockedChickens.Add(chicken.ChickenType);
                    
                    // This check runs after the Add, so it also unlocks types seeded through the
                    // UnlockedChickens setter, not only those with an activated code.
                    if (unlockedChickens.Contains(chicken.ChickenType))
                    {
                        progressIcons[i].UnlockChicken();
                        progressIcons[i].UnlockDLCCode();
                    }
                }
            }
        }

        // If no icon matched a tracked chicken, this stays false and Update keeps skipping its
        // work.
        Initialized = progressIcons.Any(icon => icon.IsActive);
    }

    /// <summary>
    /// The server's unlock flags, one 0/1 per ChickenType by its number: "1,0,1".
    /// </summary>
    public void ParseDLCUnlocksCSV(string unlocksCSV)
    {
        string[] unlockFlags = unlocksCSV.Split(',');
        foreach (ChickenProgressIcon icon in progressIcons)
        {
            // The enum number indexes the flag list. For example, "1,0,1" unlocks the types
            // numbered 0 and 2, and a type whose number is past the list's end is left unchanged.
            // Trim also accepts input like "1, 0".
            int index = (int)icon.ChickenType;
            if (index < unlockFlags.Length && unlockFlags[index].Trim() == "1")
            {
                icon.UnlockChicken();
                icon.UnlockDLCCode();
            }
        }
    }

    public void CaptureChicken(ChickenProgressIcon progressIcon)
    {
        progressIcon.UnlockChicken();
        eliminatedChickenPopup.Show(progressIcon);
    }

    public void ShowChickenInfo(ChickenProgressIcon progressIcon)
    {
        chickenInfoPopup.SetChickenTypeName(progressIcon.ChickenName);
        chickenInfoPopup.SetChickenLocation(progressIcon.ChickenLocation);
        chickenInfoPopup.Show();
    }

    private void Update()
    {
        if (!Initialized)
            return;

        // Update progress text
        int unlockProgress = 0;
        foreach (ChickenProgressIcon icon in progressIcons)
        {
            if (!icon.IsLocked)
                unlockProgress++;
        }

        for (int i = 0; i < progressText.Length; i++)
        {
            progressText[i].text = unlockProgress.ToString() + "/" + activeChickenTypes.Count.ToString();
        }

        // Unlock DLC code
        if (unlockProgress == activeChickenTypes.Count && !FinalDLCCode.IsActivated)
            FinalDLCCode.UnlockCode();
    }
}
