/*
 * Fills one row of the victory ranking with a score and, when possible, the player's Facebook
 * avatar. Awake finds the child elements by name; StartLoadingRankingInfo sets the score and
 * starts LoadAvatar, which uses UserManager's shared avatar cache before downloading.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class VictoryRankingDataListener : MonoBehaviour {
    private GameObject playerAvatar;
    private GameObject playerAvatarBorder;
    private Text playerScore;
    private RankingInfo rankingData;

    public void InitComponents() {
        playerScore = transform.Find ("vic_score").GetComponent<Text> ();
        playerAvatar = transform.Find ("vic_avatar").gameObject;
        playerAvatarBorder = transform.Find ("vic_avatar_border").gameObject;
    }

    void Awake() {
        InitComponents ();
    }

    public void StartLoadingRankingInfo(RankingInfo data) {
        rankingData = data;

        // Avatars load only when online and userId is above 2000; userId must parse as a long or
        // this throws.
        if(GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert(false) && long.Parse(rankingData.userId) > 2000)
            StartCoroutine (LoadAvatar ());
        
        playerScore.text = data.score;
    }

    private IEnumerator LoadAvatar() {
        // A cached sprite is reused so a repeated id costs no download.
        if(SingletonMono<UserManager>.instance.cachedAvatar.ContainsKey(rankingData.userId))
        {
            playerAvatar.SetActive(true);
            playerAvatar.GetComponent<Image>().sprite = SingletonMono<UserManager>.instance.cachedAvatar[rankingData.userId];
            yield break;
        }
        
        WWW www = new WWW(GameServices.ServiceUtils.FacebookAvatarUrlWithFBId(rankingData.userId));
        yield return www;
        
        if (string.IsNullOrEmpty(www.error))
        {
            playerAvatar.SetActive(true);
            Texture2D tex = www.texture;
            if(tex != null)
            {
                // The sprite covers the whole texture with its pivot at the bottom-left and is
                // cached for other rows with the same id.
                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                playerAvatar.GetComponent<Image>().sprite = spr;
                SingletonMono<UserManager>.instance.cachedAvatar[rankingData.userId] = spr;
            }
        }
        // Released whether or not the download succeeded.
        www.Dispose();
    }
}
