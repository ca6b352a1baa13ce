using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one registered canvas at a time and drives the loading screen.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public enum CanvasScene { GALLERY, SIGNUP }

    public static ScreenManager Instance { get; private set; }

    [SerializeField] private LoadingChicken loadingChicken;

    private Dictionary<CanvasScene, Canvas> canvases = new Dictionary<CanvasScene, Canvas>();

    /// <summary>
    /// Holds GALLERY, the first member, until SetScene runs; CanvasSceneLoaded tells the two cases
    /// apart.
    /// </summary>
    public CanvasScene CurrentCanvasScene { get; private set; }

    /// <summary>
    /// False until the first SetScene.
    /// </summary>
    public bool CanvasSceneLoaded { get; private set; }

    public float FractionLoadedVisual
    {
        get { return loadingChicken.FractionComplete; }
        set { loadingChicken.FractionComplete = value; }
    }

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }

    public void AddScreen(CanvasScene canvasScene, Canvas canvas)
    {
        // Registering a scene again replaces its canvas.
        canvases[canvasScene] = canvas;
    }

    public void SetScene(CanvasScene canvasScene)
    {
        foreach (KeyValuePair<CanvasScene, Canvas> screen in canvases)
        {
            // Only the chosen scene's canvas stays enabled, and a scene that was never registered
            // disables them all.
            screen.Value.enabled = screen.Key == canvasScene;
        }

        CurrentCanvasScene = canvasScene;
        CanvasSceneLoaded = true;
    }

    public void ShowLoadingScreen()
    {
        loadingChicken.Show();
    }

    public void HideLoadingScreen()
    {
        loadingChicken.Hide();
    }
}
