/*
 * Pages a horizontal ScrollRect one screen at a time, snapping its content to recorded page
 * positions after a swipe or a button press. Start waits, lays the child pages side by side, then
 * drives the scroll rect through every page to record the content position for each in _positions.
 * Every later move reads those positions, so nothing may navigate before Start finishes. A move
 * sets currentPageIndex and _lerp_target and turns on _lerp, and Update then eases the content
 * there. Pages are loaded lazily, and the page indicator and the next, previous and play buttons
 * follow currentPageIndex.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using UnityEngine.EventSystems;

public class LevelScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

    public int startingScreen = 1;
       public bool allowSwipe = false;
    public int screenWith = 720;
    public int screenHeight = 720;
    public float scrollSpeed = 10.0f;
    public int scrollThreshold = 100;

    public Transform contentContainer;

    public GameObject btnNext;
    public GameObject btnPrevious;

    public GameObject btnPlay;

    public PageIndicator pageIndicator;
    public Transform packScrollview;

    /// <summary>
    /// Content local position for each page, indexed by page; filled once in Start and read by
    /// every navigation method.
    /// </summary>
    List<Vector3> _positions;
    ScrollRect scrollRect;

    int PageCount = 1;
    int currentPageIndex = 0;

    Vector3 startPos;
    /// <summary>
    /// Position Update eases the content toward while _lerp is true.
    /// </summary>
    Vector3 _lerp_target;

    bool _lerp = false;

    /// <summary>
    /// Number of pages loaded up front; the page this far ahead of the current one is activated
    /// before each forward move.
    /// </summary>
    int visiblePages = 3;

    int curPackIndex;
    GameMechanic curMechanic = GameMechanic.Classic;

    /// <summary>
    /// The last two content children, which only the Classic mechanic shows.
    /// </summary>
    List<GameObject> packsForClassic;

    Vector2 firstPos;
    
    public void HideContent()
    {
        Debug.LogError("===> hide packid = " + curPackIndex);
        // Forwards to the pack child of packScrollview at the index stored by the last
        // ReloadContentWithMechanic call.
        packScrollview.GetChild(curPackIndex).GetComponent<LevelPackageControl>().OnClickHideContentButton();
    }
    
    public void ReloadContentWithMechanic(int packIndex, GameMechanic mechanic)
    {
        curPackIndex = packIndex;
        curMechanic = mechanic;

        // Recounted from the children each time; for non-classic mechanics the classic-only packs
        // are subtracted, e.g. 10 children minus 2 gives 8 pages.
        PageCount = contentContainer.childCount;
        if(curMechanic == GameMechanic.Classic)
        {
            
            foreach (GameObject obj in packsForClassic)
            {
                
                obj.SetActive(true);
            }
        }
        else
        {
                        
            foreach (GameObject obj in packsForClassic)
            {
                
                obj.SetActive(false);
            }
            
            PageCount = PageCount - packsForClassic.Count;
        }

        // Must run after PageCount is settled, since it sizes the content from it; it also reads
        // _positions, so Start must already have run.
        ResetScrollview();

        for (int i = 0; i < PageCount; i++)
        {
            var go = contentContainer.transform.GetChild(i).gameObject;
            // Only the first three pages get their levels now; the rest are deactivated and come
            // back through ShowPagesIfNeeded as the user moves forward.
            if (i < visiblePages)
            {
                
                LevelPage levelPage = go.GetComponent<LevelPage>();
                
                levelPage.LoadLevelsOfMechanic(curMechanic);
            }
            else
            {
                go.SetActive(false);
            }


        } 
        
    }

    public bool canClickLevelItem
    {
        get{
            // Level items check this before acting: clicks count only while this object's local y
            // is below 1.
            return this.GetComponent<RectTransform>().localPosition.y < 1.0f;
        }
    }

    void ResetScrollview()
    {

        currentPageIndex = 0;

        contentContainer.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

        // Widens the content past its anchored width by one screen per extra page, e.g. 720 × 4 =
        // 2880 for five pages, so every page lies inside the scrollable area.
        contentContainer.GetComponent<RectTransform>().offsetMax = new Vector2(screenWith * (PageCount - 1), 0);
               
        pageIndicator.ShowIndicatorForPage(currentPageIndex);
        ToggleNavigationButton();
        
        // Starts from page 0's recorded position so the next drag measures its distance from
        // there.
        startPos = _positions[currentPageIndex];
        
    }

    void SetupScrollView()
    {
        if(packsForClassic == null)
            packsForClassic = new List<GameObject>();
        
        packsForClassic.Clear();

        // startingScreen is 1-based; the page index is 0-based.
        currentPageIndex = startingScreen - 1;

        PageCount = contentContainer.childCount;

        scrollRect = this.gameObject.GetComponent<ScrollRect>();
        // Without inertia the content stops where the finger leaves it, so the snap in OnEndDrag
        // decides the final page.
        scrollRect.inertia = false;
        _lerp = false;
        int initialPosX = 0;
        int posX = 0;
        // loop through pages
        contentContainer.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        for (int i = 0; i < PageCount; i++)
        {
            var rectTransform = contentContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();

            // add pack game object to list if needed
            if (i > PageCount -3)
            {
                packsForClassic.Add(rectTransform.gameObject);
            }

            // Pages sit side by side one screen width apart, e.g. page 2 at x = 1440 when
            // screenWith is 720.
            posX = initialPosX + (i * screenWith);
            rectTransform.anchoredPosition = new Vector2(posX, 0);

            rectTransform.sizeDelta = new Vector2(screenWith, screenHeight);

            // Inactive pages are skipped here and loaded later when they are activated.
            if(rectTransform.gameObject.activeInHierarchy)
            {
                // load map, classic always
                rectTransform.GetComponent<LevelPage>().LoadLevelsOfMechanic(GameMechanic.Classic);
            }
        }
        contentContainer.GetComponent<RectTransform>().offsetMax = new Vector2(screenWith * (PageCount - 1), 0);

        pageIndicator.ShowIndicatorForPage(currentPageIndex);
    }

    IEnumerator Start()
    {
        // wait for maps loaded
        yield return new WaitForSeconds (0.5f);

        SetupScrollView();
        _positions = new List<Vector3>();

        if (PageCount > 0)
        {

            // Each normalized step is 1/(PageCount - 1): with 5 pages the stops are 0, 0.25, 0.5,
            // 0.75 and 1; Max(1, …) keeps a single page from dividing by zero.
            for (int i = 0; i < PageCount; i++)
            {

                // Drives the scroll rect to each page in turn and records the content position it
                // lands on.
                scrollRect.horizontalNormalizedPosition = i * (1f / Mathf.Max(1, PageCount - 1));
                    // calculate pages positions

                _positions.Add(contentContainer.localPosition);

            }

        }

        // Jumps straight to the starting page with no easing, using the same step formula.
        scrollRect.horizontalNormalizedPosition = (startingScreen - 1) * (1f / Mathf.Max(1, PageCount - 1));
        
        if(startingScreen == 1)
        {
            HidePreviousButton();
        }

        if(startingScreen == PageCount)
        {
            HideNextButton();
        }
    }

    void Update()
    {
        
        if (_lerp)
        {
            // Moves a fixed fraction of the remaining distance each frame, e.g. scrollSpeed 10 at
            // 60 fps covers about a sixth of the gap per frame, so the motion slows near the
            // target.
            contentContainer.localPosition = Vector3.Lerp(contentContainer.localPosition, _lerp_target, scrollSpeed * Time.deltaTime);
            // Lerp alone never arrives exactly, so within 0.1 units the content snaps to the
            // target and easing stops.
            if (Vector3.Distance(contentContainer.localPosition, _lerp_target) < 0.1f)
            {
                Debug.LogError("---> scroll Done");
                contentContainer.localPosition = _lerp_target;
                _lerp = false;
                
            }
        }

    }

    #region ---------------- Drag Handler ---------------

    public void OnBeginDrag (PointerEventData eventData)
    {
        if (!allowSwipe)
        {
            return;
        }

        Debug.LogError("--> start drag with page: " + currentPageIndex);
        // Drag distance is measured from the current page's recorded position, not from where the
        // pointer went down.
        startPos = _positions[currentPageIndex];
    }

    public void OnEndDrag (PointerEventData eventData)
    {
        // Ignores the release while a snap is still running.
        if(_lerp || !allowSwipe)
            return;

        if (scrollRect.horizontal)
        {
            bool moveFromCurrentPage = false;
            
            Debug.LogError("-----------> track drag startX:" + startPos.x + "; curX: " + contentContainer.localPosition.x
                + " --> threshold: " + Math.Abs(startPos.x - contentContainer.localPosition.x) + "; page: " + currentPageIndex);
            
            // Short drags return to the current page: with threshold 100, a move of 130 units
            // changes page and one of 60 snaps back.
            if (Math.Abs(startPos.x - contentContainer.localPosition.x) > scrollThreshold)
            {
                moveFromCurrentPage = true;
            }
            
            if(moveFromCurrentPage)
            {
                _lerp = true;
                
                
                // Content that moved left (x decreased) means a drag toward the next page; at
                // either end the index stays and the content eases back to the same page.
                if(startPos.x - contentContainer.localPosition.x > 0)
                {
                    if(currentPageIndex < PageCount - 1)
                    {
                        // Activates and loads the page visiblePages beyond the current index
                        // before the index moves, e.g. page 4 when leaving page 1.
                        ShowPagesIfNeeded();
                        currentPageIndex++;
                    }
                }
                else
                {
                    if(currentPageIndex > 0)
                        currentPageIndex--;
                }
                
                Debug.LogError("----> move to page: " + currentPageIndex);
                _lerp_target = _positions[currentPageIndex];
                pageIndicator.ShowIndicatorForPage(currentPageIndex);
                
                ToggleNavigationButton();
            }
            else
            {
                Debug.LogError("--------> return current page");
                
                ShowCurrentPage();
            }
        }
    }

    public void OnDrag (PointerEventData eventData)
    {
        if (!allowSwipe)
        {
            return;
        }
        // A new drag cancels any running snap so the finger takes control of the content.
        _lerp = false;
    }

    #endregion

    /// <summary>
    /// Returns the position nearest start by straight-line distance; an empty list yields
    /// Vector3.zero, and ties keep the earlier entry.
    /// </summary>
    public Vector3 FindClosestFrom (Vector3 start, List<Vector3> positions)
    {

        Vector3 closest = Vector3.zero;
        float distance = Mathf.Infinity;

        foreach (Vector3 position in positions)
        {

            if (Vector3.Distance(start, position) < distance)
            {
                distance = Vector3.Distance(start, position);
                closest = position;
            }
        }

        return closest;
    }

    public void OnNextPageButtonClick()
    {
        
        if(currentPageIndex < PageCount - 1)
        {
            ShowPagesIfNeeded();
            
            currentPageIndex ++;
        }
       _lerp = true;
        
        
        // startPos is updated too, so a following drag is measured from the new page.
        startPos = _positions[currentPageIndex];
        _lerp_target = startPos;
        
        pageIndicator.ShowIndicatorForPage(currentPageIndex);
        
        ToggleNavigationButton();
       		
	}

    public void OnPreviousPageButtonClick()
    {

        if(currentPageIndex > 0)
        {
            currentPageIndex --;
        }
        _lerp = true;
        startPos = _positions[currentPageIndex];
		_lerp_target = startPos;
        
        pageIndicator.ShowIndicatorForPage(currentPageIndex);
        
        ToggleNavigationButton();
    }
    
    private void ShowCurrentPage()
    {
        
        // Does nothing while a snap is already under way.
        if(_lerp)
            return;
        
        _lerp = true;
        startPos = _positions[currentPageIndex];
        _lerp_target = startPos;
        
        ToggleNavigationButton();
    }
    
    /// <summary>
    /// Loads levels with the active mechanic on the page three behind (scrollPrevious) or three
    /// ahead of the current one; the backward case checks that the index is not negative.
    /// </summary>
    private void ShowNeededPages(bool scrollPrevious)
    {
        if(scrollPrevious)
        {
            if(currentPageIndex - 3 >= 0)
            {
                contentContainer.transform.GetChild(currentPageIndex - 3).GetComponent<LevelPage>().LoadLevelsOfMechanic(this.curMechanic);
                
            }
        }
        else
        {
            Transform pageObj = contentContainer.transform.GetChild(currentPageIndex + 3);
            if(pageObj != null)
                pageObj.GetComponent<LevelPage>().LoadLevelsOfMechanic(this.curMechanic);
        }
    }
    
    private void ToggleNavigationButton()
    {
        if(currentPageIndex == 0)
        {
            HidePreviousButton();
        }
        else
        {
            ShowPreviousButton();
        }
        
        // On the last page the next button gives way to the play button (see HideNextButton).
        if(currentPageIndex == PageCount - 1)
        {
            HideNextButton();
        }
        else
        {
            ShowNextButton();
        }
        
    }
    
    private void ShowNextButton()
    {
        // btnPlay is toggled opposite to btnNext, and only when btnNext is assigned.
        if(btnNext != null)
        {
            btnNext.SetActive(true);
            btnPlay.SetActive(false);
        }
    }
    
    private void HideNextButton()
    {
        if(btnNext != null)
        {
            btnNext.SetActive(false);
            btnPlay.SetActive(true);
        }
    }
    
    private void ShowPreviousButton()
    {
        if(btnPrevious != null)
            btnPrevious.SetActive(true);
    }
    
    private void HidePreviousButton()
    {
        if(btnPrevious != null)
            btnPrevious.SetActive(false);
    }
    
    private void ShowPagesIfNeeded()
    {
        // Nothing happens when the page visiblePages ahead would lie past the end, e.g. on page 7
        // of 10.
        if(currentPageIndex + visiblePages < PageCount)
        {
            var go = contentContainer.transform.GetChild(currentPageIndex + visiblePages).gameObject;
            go.SetActive(true);
            
            LevelPage levelPage = go.GetComponent<LevelPage>();
            
            levelPage.LoadLevelsOfMechanic(this.curMechanic);
        }
    }
}
