/*
 * Shows the invite list a page at a time and handles search and select-all for InviteFriendView.
 * LoadFriendList clears the rows and the selection, then builds the first page of the user
 * manager's friendList; if that list is null it fetches the list first and builds in
 * GetInvitableFriendsFinished. ShowScrollViewWithData builds rows from activeList, and when the
 * scroll reaches the bottom, LoadMoreFriends appends the next GameConfig.PAGING_COUNT profiles and
 * builds only the new rows. The owning InviteFriendView is found four parents up, and its
 * CheckedAll flag decides whether newly built rows end up checked.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Profile;
using System.Collections.Generic;

public class InviteFriendScrollView : MonoBehaviour {

    /// <summary>
    /// With more rows than this, the grid is stretched to hold every row and the scroll bar shows.
    /// </summary>
    public int numVisibleRow = 9;
    public GameObject NoItemMessage;

    public float lstItemHeight = 120f;

    public float lstItemWidth = 620f;

    public Transform scrollBar;

    public Transform grid;

    public InputField searchField;

    public float rowXMargin;
    private RectTransform rectTranform;
    GameObject rowPrefab;

    List<UserProfile> activeList;
    List<UserProfile> searchResultList;
    /// <summary>
    /// Set when a page load starts and cleared once rows are built or the list is empty, so scroll
    /// events during a load start no second one.
    /// </summary>
    bool loadingMore = false;
    /// <summary>
    /// Index of the last page appended to activeList; page p starts at p * GameConfig.PAGING_COUNT.
    /// </summary>
    int currentPage = 0;
    /// <summary>
    /// Grid position saved when paging starts and restored after the new rows are built, so the
    /// list keeps its place.
    /// </summary>
    Vector3 loadMorePosition;
    bool kpiSearch = false;

    void Awake()
    {
        GetComponent();
    }

    void Start()
    {
        searchResultList = new List<UserProfile>();
        activeList = new List<UserProfile>();
        LoadFriendList();
        ShowScrollBar(false);
    }

    /// <summary>
    /// A list that loaded empty, or never got its answer, leaves its handler attached; it goes
    /// with the view, so a later fetch, such as a login's, does not reach this destroyed copy.
    /// </summary>
    void OnDestroy()
    {
        // At quit the manager can be destroyed first, and then there is nothing to detach from.
        if (SingletonMono<UserManager>.instance == null)
        {
            return;
        }
        SingletonMono<UserManager>.instance.OnGetInvitableFriendsFinished -= new UserManager.InvitFriendsHandler(GetInvitableFriendsFinished);
    }

    void GetComponent()
    {
        rectTranform = GetComponent<RectTransform>();
        rowPrefab = (GameObject)Resources.Load("Prefabs/GUI/View/invite_friend_row", typeof(GameObject));
        // Points the canvas two parents up at the camera of the object named UICamera.
        transform.parent.parent.GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    void ClearScrollView()
    {
        activeList.Clear();
        currentPage = 0;
        NoItemMessage.SetActive(false);
        // Destroy is deferred until the end of the frame, so the rows leave the grid at once: the
        // load that follows selects only its own rows.
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject po = grid.transform.GetChild(i).gameObject;
            po.transform.parent = null;
            Destroy(po);
        }
    }


    /// <summary>
    /// The bar is hidden by zero scale rather than deactivated.
    /// </summary>
    void ShowScrollBar(bool show)
    {
        if (show)
        {
            scrollBar.localScale = Vector3.one;
        }
        else
        {
            scrollBar.localScale = Vector3.zero;
        }
    }

    void ShowScrollViewWithData(List<UserProfile> lstData, int startIndex = 0)
    {
        int count = lstData.Count;

        // An empty list shows NoItemMessage and builds no rows.
        if (count == 0)
        {
            NoItemMessage.SetActive(true);
            SingletonMono<GUIManager>.instance.HideLoadingIndicator();
            loadingMore = false;
            return;
        }

        // The grid is reset to its parent's size before rows are added; only a long list stretches
        // it further below.
        grid.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        grid.GetComponent<RectTransform>().offsetMax = Vector2.zero;

        // Rows before startIndex already exist from earlier pages. Each row sits at y = -i *
        // lstItemHeight, so with the default height of 120, row 10 sits at -1200.
        for (int i = startIndex; i < count; i++)
        {

            UserProfile profileData = lstData[i];

            // A profile already selected, such as one kept through a search, is built checked.
            bool isChecked = SingletonMono<UserManager>.instance.invitedFriendList.Contains(profileData);

            GameObject listItemObj = Instantiate(rowPrefab, Vector3.zero, Quaternion.identity);
            listItemObj.transform.parent = grid;
            listItemObj.transform.localScale = Vector3.one;
            listItemObj.GetComponent<RectTransform>().sizeDelta = new Vector2(lstItemWidth, lstItemHeight);
            float yOffSet = -i * lstItemHeight;
            listItemObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(rowXMargin, yOffSet);
            listItemObj.name = "iv_row_" + i;

            listItemObj.GetComponent<InviteFriendDataListener>().StartLoadingFriendInfo(profileData, isChecked);
        }

        // The bottom edge moves down by count * lstItemHeight: 20 rows at 120 give an offsetMin of
        // -2400.
        if (count > numVisibleRow)
        {
            grid.GetComponent<RectTransform>().offsetMin = new Vector2(0, -lstItemHeight * count);
            ShowScrollBar(true);
        }
        else
        {
            ShowScrollBar(false);
        }

        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        loadingMore = false;
        grid.localPosition = loadMorePosition;

        // With select-all on, the load ends by checking the rows not yet checked, which adds them to
        // invitedFriendList; otherwise each row shows whether it is in invitedFriendList.
        if (transform.parent.parent.parent.parent.GetComponent<InviteFriendView>().CheckedAll == true) {
            SelectAll (true);
        }
    }

    public void LoadFriendList()
    {
		SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);
		ClearScrollView ();

        // Every reload empties the selection, reusing the existing list object when there is one.
        if (SingletonMono<UserManager>.instance.invitedFriendList == null) {
            SingletonMono<UserManager>.instance.invitedFriendList = new List<UserProfile>();
        } else {
            SingletonMono<UserManager>.instance.invitedFriendList.Clear ();
        }

        // With no cached friends, the list is requested and rows are built when
        // GetInvitableFriendsFinished runs; otherwise the first page is built at once.
        if (SingletonMono<UserManager>.instance.friendList == null)
        {
            SingletonMono<UserManager>.instance.OnGetInvitableFriendsFinished += new UserManager.InvitFriendsHandler(GetInvitableFriendsFinished);
            // this is the invite friend
            SingletonMono<UserManager>.instance.GetInvitableFriends(GameConfig.INVITE_FRIEND_COUNT, 0);
        }
        else
        {
            LoadFriendsListWithCurrentPage(SingletonMono<UserManager>.instance.friendList);
			ShowScrollViewWithData(activeList, 0);
        }
    }

    // For Testing
    void GetTestingFriendList() {
        if (SingletonMono<UserManager>.instance.friendList == null) {
            SingletonMono<UserManager>.instance.friendList = new List<UserProfile>();
        }

        int count = Random.Range (6, 20);

        for (int i = 0; i < count; i++) {
            UserProfile profile = new UserProfile ();
            profile.FirstName = "Friend" + i.ToString ();
            profile.LastName = "Tester";
            profile.ProfileId = "1000000001";

            SingletonMono<UserManager>.instance.friendList.Add (profile);
        }

        LoadFriendsListWithCurrentPage(SingletonMono<UserManager>.instance.friendList);
        ShowScrollViewWithData(activeList, 0);
    }

    /// <summary>
    /// On a null result nothing happens here; otherwise activeList is emptied and the first page is
    /// rebuilt from the user manager's friendList.
    /// </summary>
    void GetInvitableFriendsFinished(object obj)
    {
        List<UserProfile> friendList = (List<UserProfile>)obj;

        if (friendList != null)
        {
			activeList.Clear ();
            LoadFriendsListWithCurrentPage(SingletonMono<UserManager>.instance.friendList);
            ShowScrollViewWithData(activeList, 0);
        }
    }

    /// <summary>
    /// Unless select-all is on, the selected profiles go first into searchResultList, so they stay
    /// listed and checked whatever the search. With select-all on, the selection is emptied and
    /// only the matches are listed, to be checked again when their rows are built.
    /// </summary>
    public void ReloadSearchingFriendList()
    {
        ClearScrollView();

        searchResultList.Clear();

        loadMorePosition = Vector3.zero;

        if (transform.parent.parent.parent.parent.GetComponent<InviteFriendView>().CheckedAll == true) {
            SingletonMono<UserManager>.instance.invitedFriendList.Clear ();
        } else {
            for (int i = 0; i < SingletonMono<UserManager>.instance.invitedFriendList.Count; i++) {
                UserProfile profile = SingletonMono<UserManager>.instance.invitedFriendList [i];
                searchResultList.Add (profile);
            }
        }

        string searchPiece = searchField.text.Trim();

        // Select-all is offered only for an empty search, and hiding it also clears its state.
        if (searchPiece.Length == 0) {
            transform.parent.parent.parent.parent.GetComponent<InviteFriendView>().ShowSelectAllButton();
        } else {
            transform.parent.parent.parent.parent.GetComponent<InviteFriendView>().HideSelectAllButton();
        }

        for (int i = 0; i < SingletonMono<UserManager>.instance.friendList.Count; i++)
        {
            UserProfile user = SingletonMono<UserManager>.instance.friendList[i];

            // Profiles already added as selected are skipped, so none appears twice.
            if (searchResultList.Contains(user)) {
                continue;
            }

            string fullName = user.FirstName + " " + user.LastName;

            // Matching is a case-sensitive substring test on the trimmed full name; an empty
            // search matches every name.
            if (fullName.Trim().Contains(searchPiece))
            {
                searchResultList.Add (user);
            }
        }

        LoadFriendsListWithCurrentPage(searchResultList);
        ShowScrollViewWithData(activeList, 0);
    }

    public void CancleSelectAllStatus() {
        transform.parent.parent.parent.parent.GetComponent<InviteFriendView>().UpdateSelectAllStatus (false);
    }

    /// <summary>
    /// Only rows whose state differs are toggled, through each row's OnClick, so invitedFriendList
    /// changes by exactly those rows. Rows not yet built are unaffected; later pages are checked as
    /// they load while CheckedAll stays on.
    /// </summary>
    public void SelectAll(bool _checked) {
        if (_checked == true) {
            for (int i = 0; i < grid.transform.childCount; i++) {
                var item = grid.transform.GetChild (i).gameObject.GetComponent<InviteFriendDataListener> ();

                if (item.IsCheckedMe () == false) {
                    item.OnClick ();
                }
            }
        } else {
            for (int i = 0; i < grid.transform.childCount; i++) {
                var item = grid.transform.GetChild (i).gameObject.GetComponent<InviteFriendDataListener> ();

                if (item.IsCheckedMe () == true) {
                    item.OnClick ();
                }
            }
        }
    }

    /// <summary>
    /// Appends page currentPage of the list, stopping at its end: with a PAGING_COUNT of 20 and 45
    /// profiles, page 2 adds indexes 40 to 44, and page 3 adds nothing.
    /// </summary>
    void LoadFriendsListWithCurrentPage(List<UserProfile> list)
    {       
        int friendsCount = list.Count;
        int startIndex = currentPage * GameConfig.PAGING_COUNT;
        int endIndex = startIndex + GameConfig.PAGING_COUNT;
        if (endIndex > friendsCount)
        {
            endIndex = friendsCount;
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            UserProfile profile = list[i];
            activeList.Add(profile);
        }
    }

    void LoadMoreFriends()
    {
        currentPage++;
        // Pages searchResultList when it has entries, otherwise the full friendList.
        if (searchResultList.Count > 0)
        {
            LoadFriendsListWithCurrentPage(searchResultList);
        }
        else
        {
            LoadFriendsListWithCurrentPage(SingletonMono<UserManager>.instance.friendList);
        }
        // Passing the new page's first index builds only its rows, after the existing ones; a page
        // that adds nothing builds no rows but still clears loadingMore.
        ShowScrollViewWithData(activeList, currentPage * GameConfig.PAGING_COUNT);
    }

    public void OnScrollviewChangeOffset(Vector2 pos)
    {
        // Starts a load when the vertical normalized position, with 0 at the bottom, drops below
        // 0.01.
        if (pos.y < 0.01f && !loadingMore)
        {
            loadMorePosition = grid.localPosition;
            loadingMore = true;
            LoadMoreFriends();
        }
    }
}
