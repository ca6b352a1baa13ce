/*
 * Hides its canvas at start and registers it with the screen manager under the configured scene
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenLoader : MonoBehaviour
{
	[SerializeField] private ScreenManager.CanvasScene canvasScene;
    [SerializeField] private Canvas canvas;

    private void Start()
    {
        canvas.enabled = false;
        ScreenManager.Instance.AddScreen(canvasScene, canvas);
    }
}
