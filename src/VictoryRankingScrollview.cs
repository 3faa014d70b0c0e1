/*
 * Builds a horizontal row of ranking entries for the victory screen and scrolls it so the current
 * player is visible. Awake loads the row prefab and sets the canvas camera; Start, when online,
 * clears the grid and asks GameService for the ranking list, whose callback passes it to
 * ShowScrollViewWithData. That method creates one row per entry, hands each row its RankingInfo
 * and hides the loading indicator when done. VictoryPram carries a title as view parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using FileHelpers;

public class VictoryPram : ViewParams {
    public string title = string.Empty;

    ///-----------------------------------------------------------------------
    /// Constructor Methods
    #region Constructor Methods
    public VictoryPram(string title) {
        this.title = title;
    }
    #endregion
    ///-----------------------------------------------------------------------
}

public class VictoryRankingScrollview : MonoBehaviour {
    public int numVisibleRow = 4;
    public GameObject NoItemMessage;
    public Transform scrollBar;
    public Transform grid;
    public float lstItemHeight = 120;
    public float lstItemWidth = 120;
    public float RowXMargin;
    public float RowPadding = 0;

    private RectTransform rectTranform;
    private GameObject rowPrefab;
    private List<Transform> temp;

    /*-----------------------------------------------------------------------
    * Unity Methods
    /----------------------------------------------------------------------*/
    #region Unity Methods
    void Awake() {
        GetComponent();
    }

    void Start() {
        if (GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert (false)) {
            StartCoroutine (LoadRankingData ());
        }
    }

    void GetComponent() {
        rectTranform = GetComponent<RectTransform>();
        rowPrefab = (GameObject)Resources.Load("Prefabs/GUI/View/victory_ranking_row", typeof(GameObject));
        transform.parent.parent.GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();
    }

    /// <summary>
    /// Destroy takes effect after the current frame, so childCount stays stable while this loop
    /// runs by index.
    /// </summary>
    void ClearScrollView() {
        NoItemMessage.SetActive(false);
        for (int i = 0; i < grid.transform.childCount; i++) {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hidden by scaling to zero rather than by deactivating.
    /// </summary>
    void ShowScrollBar(bool show) {
        if (show) {
            scrollBar.localScale = Vector3.one;
        } else {
            scrollBar.localScale = Vector3.zero;
        }
    }

    void ShowScrollViewWithData(List<RankingInfo> lstData) {
        int count = lstData.Count;
        if (count == 0) {
            NoItemMessage.SetActive(true);
            SingletonMono<GUIManager>.instance.HideLoadingIndicator ();
            return;
        }

        // Offsets are reset so earlier scrolling does not carry over; row i then sits at x = i *
        // (lstItemWidth + RowXMargin), y = RowPadding.
        grid.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
        grid.GetComponent<RectTransform> ().offsetMax = Vector2.zero;

        int position = 0;
        float deltaWidth = lstItemWidth + RowXMargin;
        
        for (int i = 0; i < count; i++){
            RankingInfo data = lstData[i];
            GameObject row = GameObject.Instantiate(rowPrefab, Vector3.zero, Quaternion.identity);
            // Assigning parent keeps world scale, so local scale is reset to one.
            row.transform.parent = grid;
            row.transform.localScale = Vector3.one;

            row.GetComponent<RectTransform>().sizeDelta = new Vector2(lstItemWidth, lstItemHeight);

            float deltaX = i * deltaWidth;
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(deltaX, RowPadding);

            row.name = "vic_ranking_row_" + i;

            // Remembers the current player's row index; it stays 0 if the player is not signed in
            // or not in the list.
            if (UserManager.PlayerProfile != null && UserManager.PlayerProfile.ProfileId == data.userId) 
            {
                position = i;
            }

            row.GetComponent<VictoryRankingDataListener>().StartLoadingRankingInfo(data);
        }

        // The grid is widened only when rows exceed the visible count. If the player's row lies
        // past the first window, the grid shifts left so that row becomes the last visible one.
        // Example: 4 visible, 120 per row, 10 rows, player at 6: offsetMax.x 720, shift (6 - 3) *
        // 120 = 360, giving offsetMin.x -360 and offsetMax.x 360.
        if (count > numVisibleRow) {
            grid.GetComponent<RectTransform> ().offsetMax = new Vector2 (deltaWidth * (count - numVisibleRow), 0);

            if (position >= numVisibleRow) {
                position -= (numVisibleRow - 1);
                
                float deltaPos = position * deltaWidth;
                grid.GetComponent<RectTransform> ().offsetMin = new Vector2 (-deltaPos, 0);
                Vector2 offsetMax = grid.GetComponent<RectTransform> ().offsetMax;
                offsetMax.x -= deltaPos;
                grid.GetComponent<RectTransform> ().offsetMax = offsetMax;
            }
        
            ShowScrollBar (true);
        } else {
            ShowScrollBar (false);
        }
        SingletonMono<GUIManager>.instance.HideLoadingIndicator ();
    }

    /*-----------------------------------------------------------------------
    * Ranking Data
    /----------------------------------------------------------------------*/
    #region Ranking Data
    public IEnumerator LoadRankingData() {
        ClearScrollView ();
        GetRankingList();
        // Yields once after the request has been started; rows appear later from the request
        // callback.
        yield return null;
    }

    private void GetRankingList() {
        GameService gameServiceObject = new GameService();
        StartCoroutine(gameServiceObject.GetLevelRankingMethod(
            delegate(object response) {
                // A null response or the text ERROR ends loading with no rows and no empty
                // message; any other response must be a List<RankingInfo>.
                if(response == null || response.ToString() == "ERROR")
                {
                    Debug.LogError ("GetRankingMethodsCompleted error");
                    SingletonMono<GUIManager>.instance.HideLoadingIndicator ();
                    return;
                }
                if(response != null)
                {
                    List<RankingInfo> lstData = (List<RankingInfo>)response;
                    ShowScrollViewWithData(lstData);
                }
            }
        ));
    }
    #endregion
        #endregion
}
