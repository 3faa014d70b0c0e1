/*
 * Builds the language picker list: Awake loads the row prefab and hooks the enclosing Canvas to
 * the scene camera, then Start stacks one row per language under grid, top to bottom. Each row is
 * set up with its LanguageType and named after it. RefeshLanguageSelectedStatus later asks every
 * row under grid to update its own selected state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeLanguageViewScrollView : MonoBehaviour {

	public Transform grid;

	public int numVisibleRow=11;
	public float lstItemHeight=85.0f;
	public float lstItemWidth=612.0f;
	public float RowXMargin;
	
	private RectTransform rectTranform;
	private GameObject rowPrefab;
	private List<Transform> temp;
	/// <summary>
	/// Awake runs before Start, so rowPrefab and the canvas camera are set before ShowLanguagesList
	/// instantiates any row.
	/// </summary>
	void Awake(){
		GetComponent ();
	}
	// Use this for initialization
	void Start () {	

		ShowLanguagesList ();
	}

	private void GetComponent(){
		rectTranform = GetComponent<RectTransform> ();
		rowPrefab  = (GameObject)Resources.Load("Prefabs/GUI/View/language_row",typeof(GameObject));
		// Needs a Canvas exactly two levels above this object and a scene object named "UICamera"
		// with a Camera.
		transform.parent.parent.GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();

	}


	//Clear Scroll View
	private void ClearScrollView(){
		
		for(int i=0;i<grid.transform.childCount;i++)
		{
			Destroy(grid.transform.GetChild(i).gameObject);
			
		}
		
	}

	//Init all list Languages into scroll view
	private void ShowLanguagesList(){
		// Zero offsets make the grid's edges sit exactly on its anchors before rows are placed in
		// it.
		grid.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
		grid.GetComponent<RectTransform> ().offsetMax = Vector2.zero;

		int totalVisibleRow = GameConfig.LOCALIZATION_LANGUAGE_NUMBER; 
		// The loop starts at 1 because each index is cast straight to LanguageType below.
		for (int i = 1; i <=totalVisibleRow; i++) {

			GameObject tempRow = GameObject.Instantiate(rowPrefab, Vector3.zero, Quaternion.identity);
			tempRow.transform.parent = grid;
			tempRow.transform.localScale =Vector3.one;
			
			//Change size of ro item width and height coresponding to scroll view.
			tempRow.GetComponent<RectTransform> ().sizeDelta = new Vector2 (lstItemWidth, lstItemHeight);
			// Rows stack downward from the top: with height 85, row 1 sits at y 0, row 3 at -170.
			float yPos = -(i-1) * lstItemHeight;
			tempRow.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (RowXMargin, yPos);
			
			LanguageType tempLanguageType = (LanguageType)i;
			tempRow.GetComponent<ChangeLanguageViewDataListener> ().SetupLanguageWithType (tempLanguageType);
			
			tempRow.name = "lang_row_" + tempLanguageType.ToString();
		}


	}

	public void RefeshLanguageSelectedStatus(){

		// Every child of grid must carry a ChangeLanguageViewDataListener, or GetComponent returns
		// null here.
		for(int i=0;i<grid.transform.childCount;i++)
		{
			grid.transform.GetChild(i).GetComponent<ChangeLanguageViewDataListener>().CheckStatus();
		}
		
	}


}
