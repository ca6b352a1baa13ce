using UnityEngine;

public class ChickenTracker : MonoBehaviour
{
    public static ChickenTracker Instance { get; private set; }

    [SerializeField] private Chicken[] chickens;

    public Chicken[] Chickens => chickens;

    /// <summary>
    /// The chicken being tracked, set by the device's tracking.
    /// </summary>
    public Chicken CurrentChicken { get; set; }

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }
}
