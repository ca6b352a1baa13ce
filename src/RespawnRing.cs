/*
 * Counts down respawnDuration seconds with a filling ring and a number. It hides at zero and
 * raises OnCountDownFinished. RestartAndShow begins a new count, and showing or hiding toggles the
 * ring's parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ElvoVik.UI;

public class RespawnRing : MonoBehaviour
{
    public delegate void CountdownEndHandler();
    public event CountdownEndHandler OnCountDownFinished;

    public bool IsShown
    {
        get
        {
            // The getter reads the ring's own activeInHierarchy, while the setter toggles its
            // parent.
            return countDownRing.gameObject.activeInHierarchy;
        }
        set
        {
            countDownRing.transform.parent.gameObject.SetActive(value);
        }
    }

    [SerializeField] private Image countDownRing;
    [SerializeField] private TextMeshProUGUI countDownText;

    [SerializeField] private float respawnDuration = 1.5f;

    private float timeRemaining;

    private void Awake()
    {
        timeRemaining = respawnDuration;
        IsShown = false;
    }

    public void RestartAndShow()
    {
        timeRemaining = respawnDuration;
        Configure();

        IsShown = true;
    }

    private void Configure()
    {
        // The fill grows from 0 to 1 as time runs out: with 1.5 s set and 0.75 s left, the fill is
        // 0.5.
        countDownRing.fillAmount = 1f - (timeRemaining / respawnDuration);
        // Above one second whole seconds show, so 1.4 shows as 1. At one second or less one
        // decimal shows, such as 0.7.
        countDownText.text = timeRemaining > 1f ? timeRemaining.ToString("N0") : timeRemaining.ToString("F1");
    }

    private void Update()
    {
        timeRemaining -= Time.deltaTime;

        if (timeRemaining > 0f)
            Configure();

        if (timeRemaining <= 0)
        {
            IsShown = false;

            if (OnCountDownFinished != null)
                OnCountDownFinished();
        }
    }
}
