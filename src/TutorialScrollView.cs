/*
 * Turns a ScrollRect into a paged horizontal carousel for tutorial screens. Start lays out the
 * content's children as full-screen pages and records the content position for each page. Dragging
 * or the next and previous buttons then choose a page index, and Update eases the content toward
 * that page's recorded position. Navigation buttons are shown or hidden from the page index, with
 * the play button replacing next on the last page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class TutorialScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// 1-based page shown first, while currentPageIndex is 0-based.
    /// </summary>
    public int startingScreen = 1;
    public int screenWith = 720;
    public int screenHeight = 1280;
    public bool allowSwipe;
    public float scrollSpeed = 10f;
    /// <summary>
    /// Minimum horizontal drag, in content local units, that turns a release into a page change.
    /// </summary>
    public int scrollThreshold = 100;
    public Transform contentContainer;
    public GameObject btnNext;
    public GameObject btnPrevious;
    public GameObject btnPlay;

    private int PageCount = 1;
    /// <summary>
    /// Content localPosition for each page, filled in Start and used as snap targets.
    /// </summary>
    private List<Vector3> _positions;
    private ScrollRect scrollRect;
    private int currentPageIndex = 0;
    private Vector3 startPos;
    private Vector3 _lerp_target;
    /// <summary>
    /// True while Update is easing toward _lerp_target; drags and button presses are ignored
    /// meanwhile.
    /// </summary>
    private bool _lerp;

    /// <summary>
    /// Places child i at x = i * screenWith, sized as one screen, and stretches the content by
    /// PageCount - 1 screens. Example: 3 children at 720 give x 0, 720 and 1440 and offsetMax.x
    /// 1440. Inertia is off so that after release only the snap in Update moves the content.
    /// </summary>
    void SetupScrollView () {
        currentPageIndex = startingScreen - 1;
        PageCount = contentContainer.childCount;

        scrollRect = gameObject.GetComponent<ScrollRect>();
        scrollRect.inertia = false;
        _lerp = false;

        int startX = 0;
        int deltaX = 0;
        contentContainer.GetComponent<RectTransform> ().offsetMin = Vector2.zero;

        for (int i = 0; i < PageCount; ++i)
        {
            RectTransform rt = contentContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
            deltaX = startX + i * screenWith;
            rt.anchoredPosition = new Vector2(deltaX, 0.0f);
            rt.sizeDelta = new Vector2(screenWith, screenHeight);
        }

        contentContainer.GetComponent<RectTransform> ().offsetMax = new Vector2 (screenWith * (PageCount - 1), 0f);
    }

    // Use this for initialization
    void Start () {
        // Assigns the camera of the object named UICamera to the canvas two levels up.
        transform.parent.parent.GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();

        SetupScrollView ();
            
        _positions = new List<Vector3>();

        if (PageCount > 0)
        {
            for(int i = 0; i < PageCount; ++i)
            {
                // Each page's position is read by setting the normalized scroll position and
                // storing the resulting content position; Mathf.Max avoids dividing by zero for a
                // single page. Example: 3 pages give 0, 0.5 and 1.
                scrollRect.horizontalNormalizedPosition = (float)i / Mathf.Max(1, PageCount - 1);
                _positions.Add(contentContainer.localPosition);
                Debug.LogError ("horizontalNormalizedPosition --> " + scrollRect.horizontalNormalizedPosition + " ==> pos: x = " + contentContainer.localPosition.x);
            }
        }

        // Then jumps to the starting page without easing.
        scrollRect.horizontalNormalizedPosition = (float)(startingScreen - 1) / Mathf.Max(1, PageCount - 1);

        if (startingScreen == 1)
            HidePreviousButton ();
        if (startingScreen == PageCount)
            HideNextButton ();
    }

    void Update () {
        if (_lerp) {
            // Moves a fixed fraction of the remaining distance each frame, e.g. 10 * 0.016 = 16%
            // at 60 fps, and snaps exactly once closer than 0.01.
            contentContainer.localPosition = Vector3.Lerp(contentContainer.localPosition, _lerp_target, scrollSpeed * Time.deltaTime);
            if (Vector3.Distance(contentContainer.localPosition, _lerp_target) < 0.01f) {
                contentContainer.localPosition = _lerp_target; 
                _lerp = false;
            }
        }
    }

    public void OnBeginDrag (PointerEventData eventData) {
        if (_lerp || !allowSwipe)
        {
            return;
        }
        // Starting point for measuring the drag distance in OnEndDrag.
        startPos = contentContainer.localPosition;
    }

    public void OnEndDrag (PointerEventData eventData) {
        if (_lerp || !allowSwipe)
        {
            return;
        }

        if (scrollRect.horizontal)
        {
            bool OkToMovePage = false;
            // Example: startPos.x -720 released at -850 gives 130 > 100 and positive, so the
            // content moved left and the next page is chosen; a negative difference goes back.
            // Shorter drags snap back to the current page, and the index is clamped at both ends.
            if(System.Math.Abs(startPos.x - contentContainer.localPosition.x) > scrollThreshold)
            {
                OkToMovePage = true;
            }

            if(OkToMovePage)
            {
                _lerp = true;
                if (startPos.x - contentContainer.localPosition.x > 0)
                {
                    if(currentPageIndex < PageCount - 1)
                        currentPageIndex++;
                }
                else
                {
                    if(currentPageIndex > 0)
                        currentPageIndex--;
                }

                _lerp_target = _positions[currentPageIndex];
                
                ToggleNavigationButton ();
            }
            else
            {
                _lerp = true;
                _lerp_target = _positions[currentPageIndex];
            }
        }
    }

    public void OnDrag (PointerEventData eventData) {
        if(!allowSwipe)
            return;

        // Any drag cancels the easing so the content follows the pointer.
        _lerp = false;
    }

    /// <summary>
    /// Returns the entry nearest to start, or Vector3.zero for an empty list.
    /// </summary>
    public Vector3 FindClosestFrom (Vector3 start, List<Vector3> positions) {
        Vector3 closest = Vector3.zero;
        float distance = Mathf.Infinity;

        foreach (Vector3 position in positions) {
            if (Vector3.Distance (start, position) < distance) {
                distance = Vector3.Distance (start, position);
                closest = position;
            }
        }

        return closest;
    }

    public void OnNextPageButtonClick () {
        if (_lerp)
            return;
        
        // At the last page the index stays put and the content simply eases back to it.
        if (currentPageIndex < PageCount - 1)
            currentPageIndex++;

        _lerp = true;
        startPos = _positions [currentPageIndex];
        _lerp_target = startPos;

        ToggleNavigationButton ();
    }

    public void OnPreviousPageButtonClick () {
        if (_lerp)
            return;
        
        if(currentPageIndex > 0)
            currentPageIndex--;

        _lerp = true;
        startPos = _positions [currentPageIndex];
        _lerp_target = startPos;

        ToggleNavigationButton ();
    }

    /// <summary>
    /// Previous is hidden on the first page and next on the last.
    /// </summary>
    private void ToggleNavigationButton () {
        if (currentPageIndex == 0)
            HidePreviousButton ();
        else
            ShowPreviousButton ();
        
        if (currentPageIndex == PageCount - 1)
            HideNextButton ();
        else
            ShowNextButton ();
    }

    private void ShowNextButton () {
        if (btnNext != null) {
            btnNext.SetActive (true);
            btnPlay.SetActive (false);
        }
    }

    /// <summary>
    /// On the last page the play button takes the next button's place; both toggles do nothing when
    /// btnNext is unset.
    /// </summary>
    private void HideNextButton () {
        if (btnNext != null) {
            btnNext.SetActive (false);
            btnPlay.SetActive (true);
        }
    }

    private void ShowPreviousButton () {
        if (btnPrevious != null) {
            btnPrevious.SetActive (true);
        }
    }

    private void HidePreviousButton () {
        if (btnPrevious != null) {
            btnPrevious.SetActive (false);
        }
    }
}
