/*
 * Each frame, sets a UI element's anchored x from a curve evaluated at the inverted scrollbar
 * value, keeping its y.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParalaxScroll : MonoBehaviour
{
    [SerializeField]
    private RectTransform targetRectTransform;

    [SerializeField]
    private Scrollbar scrollBar;

    [SerializeField]
    private AnimationCurve horizontalScroll;

    // Update is called once per frame
    void Update()
    {
        // Inverted, so a scrollbar value of 1 evaluates the curve at 0.
        float scrollValue = 1.0f - scrollBar.value;
        Vector2 anchoredPosition = targetRectTransform.anchoredPosition;
        targetRectTransform.anchoredPosition = new Vector2(horizontalScroll.Evaluate(scrollValue), anchoredPosition.y);
    }
}
