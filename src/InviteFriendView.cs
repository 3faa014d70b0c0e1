/*
 * Hosts the invite screen: it holds the select-all state that the scroll view reads, sends
 * invitations for the selected friends, and returns to the empty view. Entering from the playing
 * scene hides the banner and pauses the game, and closing or finishing a send shows the banner and
 * sets the game back to playing. A send starts only with no open dialog, no loading indicator, a
 * connection and at least one selected friend; it subscribes for the result, calls the user
 * manager and waits for SendInviteRequestFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla;

public class InviteFriendView : View
{
    public InviteFriendScrollView scrollView;
    public Image btnSelectAll;
    bool isSelectedAll = false;

    public bool CheckedAll {
        get {
            return isSelectedAll;
        }
    }

    public void ShowSelectAllButton()
    {
        btnSelectAll.gameObject.SetActive(true);
    }

    public void HideSelectAllButton()
    {
        btnSelectAll.gameObject.SetActive(false);
        UpdateSelectAllStatus(false);
    }

    public void OnCloseButtonClick()
    {
        if (SingletonMono<DialogManager>.instance.isHaveDialog())
        {
            return;
        }

        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // The banner and playing state come back only inside the playing scene, undoing what
        // WalkedIn did there.
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.ShowBannerAds(true);
            SingletonMono<GameManager>.instance.gameState = GameState.Playing;
        }
        ViewManager.SwitchView(ViewIndex.EmptyView);
    }

    public void OnSendButtonClick()
    {
        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy || SingletonMono<DialogManager>.instance.isHaveDialog()) {
            return;
        }

        SingletonMono<AudioManager>.instance.ButtonPlay();

        if (GameServices.ServiceUtils.CheckInternetConnection(true)) {

            if (SingletonMono<UserManager>.instance.invitedFriendList.Count > 0) {
                
                SendInviteFriendRequests();
             
            } else {

                DialogManager.Show(DialogIndex.BaseOK, 
                    new BasicOKDialogParam("Please select at least one friend.", null));
            }
        }

        // The send tap is logged whether or not anything was sent.
        SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.InviteFriendSend.ToString());
    }

    /// <summary>
    /// Sets the flag and the check mark without touching any rows; the scroll view calls this when
    /// a row is unchecked.
    /// </summary>
    public void UpdateSelectAllStatus(bool checkedStatus)
    {
        isSelectedAll = checkedStatus;
        if (isSelectedAll) {
            this.btnSelectAll.transform.GetChild(0).gameObject.SetActive(true);
        } else {
            this.btnSelectAll.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This path also checks or unchecks every built row, through the scroll view.
    /// </summary>
    public void OnSelectAllButtonClick()
    {
        isSelectedAll = !isSelectedAll;
        if (isSelectedAll) {
            this.btnSelectAll.transform.GetChild(0).gameObject.SetActive(true);
        } else {
            this.btnSelectAll.transform.GetChild(0).gameObject.SetActive(false);
        }
        scrollView.SelectAll (isSelectedAll);
    }
    
    void SendInviteFriendRequests()
    {
        SingletonMono<GUIManager>.instance.ShowLoadingIndicator(true);

        List<string> toUserList = new List<string>();
        
    
        int randomFrom = 0;

        int count = SingletonMono<UserManager>.instance.invitedFriendList.Count;

        // At most MAX_INVITABLE_FRIEND_COUNT ids are sent, as one consecutive run from a random
        // start: with 30 selected and a maximum of 25, randomFrom is 5, the start is 0 to 4, and a
        // start of 3 sends entries 3 to 27.
        if (count > GameConfig.MAX_INVITABLE_FRIEND_COUNT) {
            randomFrom = count - GameConfig.MAX_INVITABLE_FRIEND_COUNT;
            count = GameConfig.MAX_INVITABLE_FRIEND_COUNT;
        }

        int index = 0;
        
        int randomIndex = 0;

        if (randomFrom > 0) {
            randomIndex = Random.Range(0, randomFrom);
        }

        while (index < count) {
            Debug.LogError ("-------> send invite request to: " + SingletonMono<UserManager>.instance.invitedFriendList [randomIndex].ProfileId);
            toUserList.Add (SingletonMono<UserManager>.instance.invitedFriendList [randomIndex].ProfileId);
            index++;
            randomIndex++;
        }

        SingletonMono<UserManager>.instance.OnSendInviteFriendRequestFinished += new UserManager.InvitFriendsHandler (SendInviteRequestFinished);
        SingletonMono<UserManager>.instance.FacebookSendInviteFriend(toUserList);
    }

    void SendInviteRequestFinished(object obj)
    {

        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        // Detaches first, so the next send adds a fresh handler and each result runs this only
        // once.
        SingletonMono<UserManager>.instance.OnSendInviteFriendRequestFinished -= new UserManager.InvitFriendsHandler (SendInviteRequestFinished);

        Debug.LogError ("----> send invite friends response: " + obj.ToString ());

        // The result is parsed as a JSON string; an error_code or cancelled field is only logged,
        // and the view closes either way.
        JSONObject jsObj = new JSONObject((string)obj);
        if (jsObj.HasField ("error_code") || jsObj.HasField ("cancelled")) {

            Debug.LogError ("----> send invite friends request failed: " + jsObj.ToString ());
        } 

        Debug.LogError ("-------> send invite friends request success");
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.ShowBannerAds(true);
            SingletonMono<GameManager>.instance.gameState = GameState.Playing;
        }
        ViewManager.SwitchView(ViewIndex.EmptyView);
    }

    // Setup the view before display it on the screen
    public override void WalkedIn()
    {
        gameObject.SetActive(true);
        // Only in the playing scene is the banner hidden and the game paused while this view is
        // open.
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.ShowBannerAds(false);
            SingletonMono<GameManager>.instance.gameState = GameState.Pause;
        }
    }

    public override void WalkedOut()
    {
        
    }
}
