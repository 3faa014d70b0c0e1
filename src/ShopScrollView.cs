/*
 * Lays shop rows out as a vertical list and sizes the content to fit them. Start shows or hides
 * the scrollbar by scale, gives the canvas three levels up the UICamera, then positions each row.
 */
using UnityEngine;

public class ShopScrollView : MonoBehaviour {

	public Transform contentContainer;
	public Transform scrollbar;
	
	public bool showScrollbar = true;
	
	public float marginX = 20;
	public int rowHeight = 200;
	public int rowWidth = 616;

	int rowCount = 1;
	
	void SetupScrollView()
    {
		 
        rowCount = contentContainer.childCount;
        int initialPosX = 0;
		
        int posY = 0;
        // loop through rows
		contentContainer.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
		
        for (int i = 0; i < rowCount; i++)
        {	
			
            var rectTransform = contentContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
			
			
			// Rows stack downward: row i sits at y = -i × rowHeight, e.g. row 3 at -600.
			posY = - i * rowHeight;
            rectTransform.anchoredPosition = new Vector2(marginX, posY);
            rectTransform.sizeDelta = new Vector2(rowWidth, rowHeight);

        }

		// Extends the content down by the total row height, e.g. 5 × 200 = 1000, so every row is
		// scrollable.
		contentContainer.GetComponent<RectTransform>().offsetMin = new Vector2(0, -rowHeight * rowCount);
		
		
    }

	void CheckIfShouldShowScrollBar()
	{
		if(showScrollbar)
		{
			scrollbar.localScale = Vector3.one;
		}
		else
		{
			// Zero scale hides the scrollbar while its object stays active.
			scrollbar.localScale = Vector3.zero;
		}
	}

	void Start()
	{
		CheckIfShouldShowScrollBar();
		this.transform.parent.parent.parent.GetComponent<Canvas>().worldCamera = 
					GameObject.Find("UICamera").GetComponent<Camera>();
		
		
		SetupScrollView();
	}
}
