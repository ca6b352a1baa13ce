/*
 * Snaps a scrollbar to evenly spaced page values built from the grid's active columns. Drag
 * handlers choose a target page from how far a drag moved, and the page methods and the
 * CurrentPage setter set the target directly. Update eases the bar toward the target and records
 * the page as current only once it arrives. snapValues always holds at least one value, and it is
 * rebuilt only in InitializeSnaps, which must run again after the grid's children change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private GridLayoutGroup gridLayoutGroup;

    [SerializeField] private ScreenManager.CanvasScene illustrationCanvas = ScreenManager.CanvasScene.GALLERY;
    [SerializeField] private bool illustrateScroll = true;

    [SerializeField] private Image rightArrow;
    [SerializeField] private Image leftArrow;

    public int SnapCount
    {
        get
        {
            return snapValues.Count;
        }
    }

    public int CurrentPage
    {
        get
        {
            return currentSnapIndex;
        }
        set
        {
            // Sets only the target, and the getter returns it once Update has scrolled there.
            targetSnapIndex = value;
            
            if(targetSnapIndex < 0)
            {
                targetSnapIndex = 0;
            }
            else if (targetSnapIndex > SnapCount - 1)
            {
                targetSnapIndex = SnapCount - 1;
            }
        }
    }

    public bool IsNearMiddle
    {
        get { return currentSnapIndex > 0 && currentSnapIndex < SnapCount - 1; }
    }

    public bool IsFarRight
    {
        get { return currentSnapIndex == SnapCount - 1; }
    }

    public bool IsFarLeft
    {
        get { return currentSnapIndex == 0; }
    }

    private float initialScrollValue;
    /// <summary>
    /// A sixth of one page step: with three pages the step is 0.5, so a drag must move the bar more
    /// than about 0.083.
    /// </summary>
    private float autoScrollThreshold;

    private int currentSnapIndex;
    private int targetSnapIndex;

    private List<float> snapValues = new List<float>();
    /// <summary>
    /// Scrollbar units per second, so a full sweep from 0 to 1 takes one second.
    /// </summary>
    private float autoScrollSpeed = 1f;
    private bool isDragging;
    
    private void Awake()
    {
        InitializeSnaps();
    }

    public void InitializeSnaps()
    {
        snapValues.Clear();

        var columns = GetTotalActiveGridColumns();

        // In the gallery one column is not counted as a page, so 4 columns give 3 pages.
        if (illustrationCanvas == ScreenManager.CanvasScene.GALLERY)
            --columns;

        if (columns > 1)
        {
            // Dynamically create snap values
            // 
            // For two pages:    1,2 ->           0.0, 1.0
            // For three pages:  1,2,3 ->         0.0, 0.5, 1.0
            // For four pages:   1,2,3,4 ->       0.0, 0.3333, 0.6666, 1.0
            // For five pages:   1,2,3,4,5 ->     0.0, 0.25, 0.5, 0.75, 1.0
            // For six pages:    1,2,3,4,5,6 ->   0.0, 0.2, 0.4, 0.6, 0.8, 1.0
            // For seven pages:  1,2,3,4,5,6,7 -> 0.0, 0.1666, 0.333, 0.5, 0.666, 0.8333, 1.0
            var currentLerp = 0f;
            var lerpStep = 0.01f;
            // Rounds each 0.01 step to the nearest of columns - 1 intervals and keeps each new
            // result. With 3 columns, the steps round to 0, 0.5 and 1.
            while (currentLerp <= 1f)
            {
                var snapValue = Mathf.Round(currentLerp * (columns - 1)) / (columns - 1);
                if (!snapValues.Contains(snapValue))
                    snapValues.Add(snapValue);
                currentLerp += lerpStep;
            }

            autoScrollThreshold = (snapValues[1] - snapValues[0]) * 0.1666f;
        }
        else
        {
            snapValues.Add(0f);
        }

        scrollBar.value = 0f;
        
        // Pulls the target back in range when the rebuild produced fewer pages.
        if (targetSnapIndex > SnapCount - 1)
            targetSnapIndex = SnapCount -1;

        // Each call starts another wait.
        if (illustrateScroll)
            StartCoroutine(IllustrateScroll());
    }

    public IEnumerator IllustrateScroll()
    {
        // Waits until the illustration scene is loaded and current, then targets the middle page:
        // 5 pages give index 2, and 4 pages also give 2.
        yield return new WaitUntil(() => ScreenManager.Instance.CanvasSceneLoaded && ScreenManager.Instance.CurrentCanvasScene == illustrationCanvas);

        targetSnapIndex = (int)(SnapCount * 0.5f);
    }

    void Update()
    {
        var targetValue = snapValues[targetSnapIndex];
        if (!isDragging)
            scrollBar.value = Mathf.MoveTowards(scrollBar.value, targetValue, autoScrollSpeed * Time.deltaTime);

        // Only an exact arrival counts, which MoveTowards reaches on its last step, so until then
        // CurrentPage keeps the old page.
        if (Mathf.Abs(scrollBar.value - targetValue) < Mathf.Epsilon)
            currentSnapIndex = targetSnapIndex;

        leftArrow.enabled = SnapCount > 1 && (IsFarRight || IsNearMiddle);
        rightArrow.enabled = SnapCount > 1 && (IsFarLeft || IsNearMiddle);
    }

    public void IncrementPage()
    {
        if (SnapCount > 1)
        {
            // Counts from the page reached, not from the pending target, so repeated taps during a
            // scroll move at most one page past it.
            targetSnapIndex = currentSnapIndex + 1;

            if (targetSnapIndex > SnapCount - 1)
                targetSnapIndex = SnapCount - 1;
        }
    }

    public void DecrementPage()
    {
        if (SnapCount > 1)
        {
            targetSnapIndex = currentSnapIndex- 1;

            if(targetSnapIndex < 0)
                targetSnapIndex = 0;
        }
    }

    public void OnBeginDrag(PointerEventData data)
    {
        isDragging = true;
        initialScrollValue = scrollBar.value;
    }

    public void OnDrag(PointerEventData data)
    {
        // With a single page, the bar is pinned at its only value for the whole drag.
        if (SnapCount == 1)
            scrollBar.value = snapValues[0];
    }

    public void OnEndDrag(PointerEventData data)
    {
        isDragging = false;

        // Positive when the bar moved toward 0. A drag from 0.5 to 0.3 gives 0.2, which passes the
        // three-page threshold and goes back a page, while small drags return to the current page.
        var scrollStep = initialScrollValue - scrollBar.value;
        var autoScroll = Mathf.Abs(scrollStep) > autoScrollThreshold;

        if (autoScroll && scrollStep < 0f)
            IncrementPage();
        else if (autoScroll && scrollStep > 0f)
            DecrementPage();
        else
            targetSnapIndex = currentSnapIndex;
    }

    /// <summary>
    /// Counts children whose activeSelf is set, then divides by constraintCount, rounding up: 7
    /// active children with a constraintCount of 2 give 4.
    /// </summary>
    private int GetTotalActiveGridColumns()
    {
        var total = gridLayoutGroup.transform.childCount;
        if (total == 0)
            return 0;
        else
        {
            var childCount = total;
            for (var i = 0; i < childCount; i++)
            {
                if (!gridLayoutGroup.transform.GetChild(i).gameObject.activeSelf)
                    --total;
            }
            return Mathf.CeilToInt((float)total / gridLayoutGroup.constraintCount);
        }
    }
}
