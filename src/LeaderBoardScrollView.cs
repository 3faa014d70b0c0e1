/*
 * Builds the leaderboard list. LoadRankingData shows the loading indicator, clears old rows, and
 * either reuses the ranking list cached on UserManager or requests it through GameService, whose
 * completion callback caches the list. ShowScrollViewWithData then instantiates one row prefab per
 * RankingInfo, stacked downward inside the grid, and hands each row its data. It sizes the grid to
 * fit all rows and, when the current player sits below the visible rows, shifts the grid so that
 * row shows. RankingInfo is the plain record each row reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GameServices;

public class RankingInfo
{
	public string rank;
	public string userId;
	public string firstName;
	public string lastName;
	public string score;
	public int levelUp;
	public bool isAllTimeInfo;
}

public class LeaderBoardScrollView : MonoBehaviour
{
	public int numVisibleRow = 7;
	//row height
	public float lstItemHeight = 120;
	//row width
	public float lstItemWidth = 620;

	public GameObject NoItemMessage;
	public Transform scrollBar;
	public Transform grid;
	public float RowXMargin;
	public bool allTimeRanking;

	RectTransform rectTranform;

	GameObject rowPrefab;
	List<Transform> temp;

	void Awake ()
	{
		GetComponent ();
	}

	/// <summary>
	/// Despite its name, this caches the RectTransform, loads the row prefab from Resources and
	/// points the Canvas three levels up at the object named UICamera.
	/// </summary>
	void GetComponent ()
	{
		rectTranform = GetComponent<RectTransform> ();
		rowPrefab = (GameObject)Resources.Load ("Prefabs/GUI/View/leaderboard_row", typeof(GameObject));
		transform.parent.parent.parent.GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();
	}

	void ClearScrollView ()
	{
		NoItemMessage.SetActive (false);
		
		for (int i = 0; i < grid.transform.childCount; i++) {
			Destroy (grid.transform.GetChild (i).gameObject);
		}
	}
	
	void ShowScrollBar (bool show)
	{
		if (show) {
			scrollBar.localScale = Vector3.one;
		} else {
			scrollBar.localScale = Vector3.zero;
		}
	}
	
	public void ShowScrollViewWithData (List<RankingInfo> lstData)
	{
		int numRow = lstData.Count;

		// An empty list shows NoItemMessage and builds no rows.
		if (numRow == 0) {
			NoItemMessage.SetActive (true);
            SingletonMono<GUIManager>.instance.HideLoadingIndicator();
			return;
		}
		
		// detach grid to set the size
		grid.GetComponent<RectTransform>().offsetMin = Vector2.zero;
		grid.GetComponent<RectTransform>().offsetMax = Vector2.zero;
		
		// This stays 0 when the player is not in the list, so the grid is then left at the top.
		int playerRow = 0;
		// [lst rows]
		string playerId = UserManager.PlayerProfile != null ? UserManager.PlayerProfile.ProfileId : "0";
		for (int i = 0; i < numRow; i ++)
		{
			RankingInfo row = lstData[i];
			GameObject rowObj = Instantiate (
				rowPrefab, 
				Vector3.zero, 
				Quaternion.identity);
			
			//set row's parent to be Grid
			rowObj.transform.parent = grid;
			//set style of row
			rowObj.transform.localScale = Vector3.one;
			rowObj.GetComponent<RectTransform>().sizeDelta = new Vector2(lstItemWidth, lstItemHeight);
			
			// Rows stack downward from the grid's top: row 3 with 120-unit rows sits at y = -360.
			float locY = -i * lstItemHeight;
			
			rowObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(RowXMargin, locY);
			//set name that can re-use for many character data
			rowObj.name = "lb_row_" + i;

			//must be caculated in here, if in last loop, index missed
			if (playerId == row.userId)
			{
				playerRow = i;
			}	
			rowObj.GetComponent<LeaderBoardDataListener>().StartLoadingRankingInfo(row);
		}
		
		// set boundary
		if (numRow > numVisibleRow) {
			// The grid grows to fit every row; for example, 10 rows of 120 give offsetMin.y =
			// -1200.
			grid.GetComponent<RectTransform>().offsetMin = new Vector2 (0, - lstItemHeight * numRow);
			
			//if player row out of boundary
			if (playerRow >= numVisibleRow) {

				// Example: 10 rows, 7 visible, height 120, player at row 9. playerRow becomes 9 -
				// 6 = 3 and locY = 360, so offsetMin.y goes from -1200 to -840 and offsetMax.y
				// becomes 360, leaving row 9 as the last visible row.
				playerRow -= numVisibleRow - 1;
				float locY = playerRow * lstItemHeight;

				Vector2 minAnchor = grid.GetComponent<RectTransform>().offsetMin;
				minAnchor.y += locY;

				grid.GetComponent<RectTransform>().offsetMin = minAnchor;
				grid.GetComponent<RectTransform>().offsetMax = new Vector2 (0, locY);
			}
			
			ShowScrollBar (true);
		} else {
			ShowScrollBar (false);
		}

        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
	}
	
	public IEnumerator LoadRankingData ()
	{
        SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
		ClearScrollView ();

		if (SingletonMono<UserManager>.instance.rankingList == null)
		{
			GetRankingList ();
		}
		else
		{
			ShowScrollViewWithData (SingletonMono<UserManager>.instance.rankingList);
		}

        yield return null;
	}

	void GetRankingList ()
	{
		GameService service = new GameService ();
		service.GetRankingMethodsCompleted += GetRankingMethodsCompleted;

		StartCoroutine (service.GetRankingMethods ());
	}

	void GetRankingMethodsCompleted (object obj)
	{
		// A failed request reports the string ERROR; the loading indicator is then hidden and a
		// dialog is shown instead of rows.
		if (obj.ToString () == "ERROR") {
			Debug.LogError ("GetRankingMethodsCompleted error");
            SingletonMono<GUIManager>.instance.HideLoadingIndicator();
            DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Connect to server failed!")));
			return;
		}

		if (obj != null)
		{
			// Caching the list lets later LoadRankingData calls skip the request.
			SingletonMono<UserManager>.instance.rankingList = (List<RankingInfo>)obj;
			ShowScrollViewWithData (SingletonMono<UserManager>.instance.rankingList);
		}
	}
}
