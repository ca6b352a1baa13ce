/*
 * Animates radar rings that expand and fade, with their number set by CurrentProximity, through
 * one scene-wide instance. Each ring keeps a time from 0 to 1 that drives its scale curve and
 * color gradient, and 0 means idle. Higher proximity allows fewer rings to run at once. At
 * proximity 1 the mystery image replaces the chicken image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Radar : MonoBehaviour
{
    public static Radar Instance { get; set; }

    public float CurrentProximity
    {
        get
        {
            return currentProximity;
        }
        set
        {
            // Clamped, so 1.3 reads as 1 and -0.2 reads as 0.
            currentProximity = Mathf.Clamp01(value);
        }
    }
    [SerializeField] private Image chickenImage;
    [SerializeField] private GameObject mysteryChickenImage;
    [SerializeField] private RectTransform[] ringRectTransforms;
    [SerializeField] private Gradient fadeAnimation;
    [SerializeField] private AnimationCurve scaleAnimation;

    [SerializeField] private float spawnTimeOffset = 0.33f;

    private float currentProximity;
    private List<Image> ringImages = new List<Image>();
    private List<float> ringTimes = new List<float>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            for (var i = 0; i < ringRectTransforms.Length; i++)
            {
                ringImages.Add(ringRectTransforms[i].GetComponent<Image>());
                ringTimes.Add(0f);
                
                ringRectTransforms[i].localScale = Vector3.one * scaleAnimation.Evaluate(0f);
                ringImages[i].color = fadeAnimation.Evaluate(0f);
            }

            chickenImage.enabled = false;
        }
        else
            Destroy(gameObject);
    }

    public void Update()
    {
        var isMysteryChicken = CurrentProximity >= 1f;
        mysteryChickenImage.SetActive(isMysteryChicken);
        chickenImage.enabled = !isMysteryChicken;

        chickenImage.sprite = (ChickenTracker.Instance != null && ChickenTracker.Instance.CurrentChicken != null)
             ? ChickenTracker.Instance.CurrentChicken.ChickenRadarImage
             : null;

        // Falls from every ring at proximity 0 to one ring at proximity 1. With five rings,
        // proximity 0.5 gives Lerp(5, 1, 0.5) = 3.
        var ringsToSpawn = Mathf.RoundToInt(Mathf.Lerp(ringRectTransforms.Length, 1f, CurrentProximity));
        // Counted once before the loop, so rings started this frame do not change the count.
        var ringsToProcess = ringTimes.Count(time => time > 0f && time < 1f);

        for (var i = 0; i < ringRectTransforms.Length; i++)
        {
            var currentRingTime = ringTimes[i];
            var prevRingTime = i == 0 ? ringTimes[ringTimes.Count - 1] : ringTimes[i-1];
            
            // An idle ring waits while enough rings are running, or while the ring before it has
            // started but not passed spawnTimeOffset. This staggers the starts, and ring 0 looks
            // at the last ring.
            if (currentRingTime <= 0 && (ringsToProcess >= ringsToSpawn || (prevRingTime > 0f && prevRingTime <= spawnTimeOffset)))
                continue;
            else
                currentRingTime += Time.deltaTime;

            // A ring past 1 drops back to idle and shows its time-0 pose.
            if (currentRingTime > 1f)
                currentRingTime = 0f;

            ringRectTransforms[i].localScale = Vector3.one * scaleAnimation.Evaluate(currentRingTime);
            ringImages[i].color = fadeAnimation.Evaluate(currentRingTime);

            ringTimes[i] = currentRingTime;
        }
    }
}
