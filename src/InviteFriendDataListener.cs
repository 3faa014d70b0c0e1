/*
 * Fills one row of the invite list from a UserProfile and keeps its checked state. The name and
 * check mark are set at once, while the avatar loads in a coroutine, either from the user
 * manager's shared sprite cache or by download, which then fills that cache. A click toggles the
 * check mark and adds the profile to, or removes it from, the user manager's invitedFriendList;
 * unchecking also clears the view's select-all state through the scroll view three parents up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla.Profile;
using System.Collections.Generic;

public class InviteFriendDataListener : MonoBehaviour
{
    // data
    UserProfile friendData;

    // gui references
    GameObject friendAvatar;

    GameObject playerAvatarBorder;

    Image checkedBox;

    Text friendName;

    bool isChecked = false;

    /// <summary>
    /// Finds the child objects by name; Awake calls it, so the fields are set before
    /// StartLoadingFriendInfo runs on a newly built row.
    /// </summary>
    public void InitComponents()
    {
        friendName = transform.Find("if_name").GetComponent<Text>();
        checkedBox = transform.Find("if_checked").gameObject.GetComponent<Image>();
        friendAvatar = transform.Find("if_avatar").gameObject;
        playerAvatarBorder = transform.Find("if_avatarBorder").gameObject;
    }

    void Awake()
    {
        InitComponents();
    }

    void ShowAvatar(bool show)
    {
        friendAvatar.SetActive(show);
        playerAvatarBorder.SetActive(show);
    }

    public void StartLoadingFriendInfo(UserProfile data, bool checkedMe = false)
    {

        friendData = data;

        // Offline, no avatar load starts; only the name and check state are set.
        if (GameServices.ServiceUtils.CheckInternetConnection(true))
        {
            StartCoroutine(LoadAvatar());
        }

        string playerName = data.FirstName + " " + data.LastName;
        playerName = playerName.Trim();
        // Trimmed names longer than 14 characters are cut: a 20-character name keeps its first 14
        // characters followed by "...".
        if (playerName.Length > 14)
        {
            playerName = playerName.Substring(0, 14) + "...";
        }
        friendName.text = playerName;

        isChecked = checkedMe;
        if (isChecked) {
            checkedBox.transform.GetChild (0).gameObject.SetActive (true);
        } else {
            checkedBox.transform.GetChild (0).gameObject.SetActive (false);
        }

    }

    IEnumerator LoadAvatar()
    {
        // The cache is keyed by avatar link, so rows with the same link share one sprite and skip
        // the download.
        if (SingletonMono<UserManager>.instance.cachedAvatar.ContainsKey(friendData.AvatarLink))
        {
            friendAvatar.GetComponent<Image>().sprite = SingletonMono<UserManager>.instance.cachedAvatar[friendData.AvatarLink];
            yield break;
        }

        WWW www = new WWW(friendData.AvatarLink);
        yield return www;

        // After a failed download the image keeps its current sprite and nothing is cached, so a
        // later row with that link tries again.
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.texture;
            // The sprite covers the whole texture, with its pivot at the lower-left corner.
            Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            friendAvatar.GetComponent<Image>().sprite = spr;
            SingletonMono<UserManager>.instance.cachedAvatar[friendData.AvatarLink] = spr;
        }
        www.Dispose();
    }

    public void OnClick()
    {

        if (isChecked) {
            isChecked = false;
            checkedBox.transform.GetChild (0).gameObject.SetActive (false);

            SingletonMono<UserManager>.instance.invitedFriendList.Remove (friendData);

            // Any uncheck clears select-all on the view, since no longer every row is checked.
            transform.parent.parent.parent.GetComponent<InviteFriendScrollView> ().CancleSelectAllStatus ();
        } else {
            isChecked = true;
            checkedBox.transform.GetChild (0).gameObject.SetActive (true);

            SingletonMono<UserManager>.instance.invitedFriendList.Add (friendData);
        }

    }

    public bool IsCheckedMe() {
        return isChecked;
    }
}
