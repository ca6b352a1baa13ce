using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElvoVik.UI;

/// <summary>
/// Fills the image with FractionComplete, which other code raises while Show's coroutine copies it
/// to the fill each frame. Reaching or passing 1 hides the canvas and resets the fill to 0.
/// </summary>
public class LoadingChicken : MonoBehaviour
{
    [SerializeField] private Canvas loadingCanvas;
    [SerializeField] private Image chickenImage;

    public float FractionComplete { get; set; }

    private void Awake() {
        chickenImage.type = Image.Type.Filled;
        chickenImage.fillClockwise = true;

        FractionComplete = 0;
        chickenImage.fillAmount = FractionComplete;
        // The canvas is visible from Awake until the first Hide.
        loadingCanvas.enabled = true;
    }

    public void Show()
    {
        StartCoroutine(LoadingScreen());
    }

    public void Hide() {
        StopAllCoroutines();
        loadingCanvas.enabled = false;

        FractionComplete = 0;
        chickenImage.fillAmount = FractionComplete;
    }

    private IEnumerator LoadingScreen() {
        // Starts at 0.15 so some fill shows immediately.
        FractionComplete = 0.15f;
        loadingCanvas.enabled = true;

        while(true)
        {
            chickenImage.fillAmount = FractionComplete;

            if (FractionComplete < 1f)
                yield return null;
            else
            {
                Hide();
                yield break;
            }
        }
    }
}
