/*
 * Lays out the level packs as fixed-height pages stacked inside a content container, and animates
 * expanding and collapsing a pack's content panel. Start loads the level-item prefab and sets the
 * scrollbar scale and the canvas camera; SetupScrollView then positions every child page and gives
 * it its index. ExpandContentAtRowIndex and HideContentAtRowIndex push later pages down or pull
 * them back by the content height and scroll the container so the pack is in view. The ScrollRect
 * stays off while a pack is expanded, and isExpanded stops a second expand until hide finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelPackagesScrollView : MonoBehaviour
{
	public int screenWith = 720;
    public int screenHeight = 1280;
	public int pageHeight = 1280;
	public int topbarHeight = 58;
	public float rowMarginX = 20;
	public int numberVisibleRow = 5;
	public Transform contentContainer;
	public Transform scrollbar;
    public bool showScrollbar = true;

	public bool isExpanded;
	
	GameObject _levelItemPrefab;

    /// <summary>
    /// Holds the number of page children, refreshed by SetupScrollView; the expand and hide bounds
    /// checks compare against it.
    /// </summary>
    private int PageCount = 1;

	public GameObject LevelItemPrefab {
		get { return _levelItemPrefab; }
	}
	
	private void SetupScrollView ()
	{
		PageCount = contentContainer.childCount;

		// With the defaults, pages are 720 - 2 × 20 = 680 wide and 1280 tall.
		float pageWidth = screenWith - rowMarginX * 2.0f;

		int numRow = 0;
		float locY = 0;
		
		// detach grid to set the size
		contentContainer.GetComponent<RectTransform>().offsetMax = new Vector2 (0, 0);
		for (int i = 0; i < PageCount; i ++)
		{
			RectTransform page = contentContainer.transform.GetChild (i).gameObject.GetComponent<RectTransform>();
			
			//set Y position will be (-spaceY * num row) => take advandage of anchor (top, left)
			locY = -i * pageHeight;
			
			//set row suitable with scrollview
			page.anchoredPosition = new Vector2(rowMarginX, locY);
			//set size and position for each row
			page.sizeDelta = new Vector2(pageWidth, pageHeight);

			contentContainer.transform.GetChild (i).gameObject.GetComponent<LevelPackageControl>().SetPackageIndex (i);
		}
		
		// set boundary
		contentContainer.GetComponent<RectTransform>().offsetMin = new Vector2 (0, - pageHeight * PageCount);
	}

    private void CheckIfShouldShowScrollBar ()
    {
        if (showScrollbar) {
            scrollbar.localScale = Vector3.one;
        }
        else {
            scrollbar.localScale = Vector3.zero;
        }
    }

    // Use this for initialization
	void Start ()
	{
		if (_levelItemPrefab == null)
		{
			_levelItemPrefab = (GameObject)Resources.Load ("Prefabs/GUI/View/LevelItem", typeof(GameObject));
		}

        CheckIfShouldShowScrollBar ();

		// The Canvas lookup relies on the hierarchy: the Canvas sits two parents above this
		// object.
		transform.parent.parent.GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();


		SetupScrollView ();
	}

	public IEnumerator ExpandContentAtRowIndex (int rowIndex, float contentHeight)
	{
		//expand from last package to needed row
		if (rowIndex < PageCount && !isExpanded)
		{
			isExpanded = true;

			// The last page is moved down at once, and the container bound is extended by
			// contentHeight before any animation runs.
			RectTransform last_child = contentContainer.transform.GetChild (PageCount - 1).gameObject.GetComponent<RectTransform>();

			Vector2 curPos = last_child.anchoredPosition;
			curPos.y -= contentHeight;
			last_child.anchoredPosition = curPos;

			Vector2 offsetMin = contentContainer.GetComponent<RectTransform>().offsetMin;
			offsetMin.y -= contentHeight;
			contentContainer.GetComponent<RectTransform>().offsetMin = offsetMin;

			yield return new WaitForSeconds (0.01f);

			// ScrollToShowPackage starts the scroll and returns its duration, which this coroutine
			// waits out before moving the pages.
			float wTime = ScrollToShowPackage (rowIndex);

			Debug.LogError("time wait to expand content == " + wTime);
			yield return new WaitForSeconds (wTime);

			for (int i = rowIndex + 1; i < PageCount - 1; i ++) {
				RectTransform child = contentContainer.transform.GetChild (i).gameObject.GetComponent<RectTransform>();
				Vector3 pos = child.localPosition;
				pos.y -= contentHeight;
				iTween.MoveTo (child.gameObject, iTween.Hash (
					"position", pos, "islocal", true, "time", 0.3f, "easeType", iTween.EaseType.easeOutQuad));
			}

			// Scrolling stays off until HideContentAtRowIndex re-enables it.
			GetComponent<ScrollRect> ().enabled = false;
		}

		yield return null;
	}
	
	public IEnumerator HideContentAtRowIndex (int rowIndex, float contentHeight)
	{
		if (rowIndex < PageCount) {
			// Pages after rowIndex slide up by contentHeight over 0.3 s, matching the wait below.
			for (int i = rowIndex + 1; i < PageCount; i ++) 
			{
				RectTransform child = contentContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
				Vector3 pos = child.localPosition;
				pos.y += contentHeight;
				iTween.MoveTo (child.gameObject, iTween.Hash (
					"position", pos, "islocal", true, "time", 0.3f, "easeType", iTween.EaseType.linear));
			}

			yield return new WaitForSeconds (0.3f);
			
			if (rowIndex > 0)
			{
				yield return new WaitForSeconds (0.2f);

				RectTransform packRectTranform = contentContainer.transform.GetChild (rowIndex).GetComponent<RectTransform>();
				
				// Example: a pack at y -2560 with 1280-high pages, 400 of content and a 1280
				// screen gives 2560 + 1280 + 400 = 4240, so the container's local y drops by 4240
				// - 1280 + 50 = 3010.
				float posY = Mathf.Abs (packRectTranform.anchoredPosition.y);
				posY += pageHeight + contentHeight;

				Vector3 tpos = contentContainer.GetComponent<RectTransform>().localPosition;
				tpos.y -= posY - screenHeight + 50;
				iTween.MoveTo (contentContainer.gameObject, iTween.Hash(
					"position", tpos, "islocal",true, "time", 0.3f, "easeType",iTween.EaseType.linear)) ;

				yield return new WaitForSeconds (0.4f);
			}


			// Shrinks the container by the content height that expansion added.
			Vector2 size = contentContainer.GetComponent<RectTransform>().sizeDelta;
			size.y -= contentHeight;
			contentContainer.GetComponent<RectTransform>().sizeDelta = size;

			GetComponent<ScrollRect> ().enabled = true;

			isExpanded = false;
		}
		
		yield return null;
	}
	
	// Return time to wait
	public float ScrollToShowPackage (int packageIndex)
	{
		//get child to check if its opening or not
		LevelPackageControl levelPackControl = contentContainer.transform.GetChild (packageIndex).GetComponent<LevelPackageControl>();
		//get child to get row height and packageScreenY as Y
		RectTransform child = contentContainer.transform.GetChild (packageIndex).gameObject.GetComponent<RectTransform>();
		// The pack's bottom edge in content space is its distance from the top plus pageHeight,
		// plus the content panel when it is open.
		float packageScreenY = Mathf.Abs (child.anchoredPosition.y);
		
		packageScreenY += pageHeight;

		if (levelPackControl.IsExpanded)
		{
			packageScreenY += levelPackControl.ContentHeight;
		}

		float waitTime = 0.3f;
		
		// Pack 0 scrolls instantly, matching the zero delay in LevelPackageControl's show
		// animation for index 0.
		if (packageIndex == 0) waitTime = 0.0f;
		
		// height of row is packageScreenY = packageScreenY + packageHeight + (content if have)
		//screenHeight = max can show
		
		if (packageScreenY > screenHeight)
		{
			//real needed height to scroll
			float temp = packageScreenY - screenHeight + 50;
			// Example: a bottom edge of 3840 with screenHeight 1280 gives temp = 2610. offsetMax.y
			// becomes 2610, offsetMin.y keeps the same height below it, and the content moves to
			// local y 2610, leaving a 50-unit margin.
			Vector2 curMin = contentContainer.GetComponent<RectTransform>().offsetMin;
			Vector2 curMax = contentContainer.GetComponent<RectTransform>().offsetMax;
			
			curMin.y = temp - (curMax.y - curMin.y);
			curMax.y = temp;
			
			Vector2 curSize = contentContainer.GetComponent<RectTransform>().sizeDelta;
			curSize.y = curMax.y - curMin.y;
			contentContainer.GetComponent<RectTransform>().sizeDelta = curSize;
			
			//move the scrollcontent down
			Vector3 toPos = contentContainer.GetComponent<RectTransform>().localPosition;
			toPos.y = curMax.y;
			iTween.MoveTo(contentContainer.gameObject, iTween.Hash ("position", toPos, 
			                                                       "islocal", true, 
			                                                       "time", waitTime, 
			                                                       "easeType", iTween.EaseType.linear));
		}

		return waitTime;
	}
}
