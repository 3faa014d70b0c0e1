/*
 * Fills one leaderboard row from a RankingInfo. Awake caches the row's child widgets by name and
 * hides the highlight and the level arrows. StartLoadingRankingInfo then writes the rank, name and
 * score, swaps the rank number for a cup sprite on ranks 1 to 3, and highlights the current
 * player's row. When the device is online and the user id parses above 2000, the LoadAvatar
 * coroutine reads UserManager's avatar cache and downloads the picture into a sprite that is
 * stored back in that cache.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameServices;


public class LeaderBoardDataListener : MonoBehaviour {

	private RankingInfo rankingData;
	
	private GameObject playerAvatar;
	private GameObject rankingCupBg;
	
	private Text playerName;
	private Text playerScore;
	private Text rankingNumber;
	
	private Image rowBackground;
	
	public Sprite allTimeSelectionBG;
	public Sprite dailySelectionBG;
	
	public Sprite goldCup;
	public Sprite silverCup;
	public Sprite copperCup;
	
	private GameObject levelUpIcon;
	private GameObject levelDownIcon;

	/// <summary>
	/// Children are looked up by exact name, so renaming ld_highlight, name, score, rank, avatar,
	/// levelUpIcon, levelDownIcon or ld_cup in the row prefab breaks this lookup.
	/// </summary>
	public void InitComponents()
	{
		rowBackground = transform.Find("ld_highlight").GetComponent<Image>();
		playerName = transform.Find("name").GetComponent<Text>();
		playerScore = transform.Find("score").GetComponent<Text>();
		rankingNumber = transform.Find("rank").GetComponent<Text>();
		playerAvatar = transform.Find("avatar").gameObject;
		levelUpIcon = transform.Find("levelUpIcon").gameObject;
		levelDownIcon = transform.Find("levelDownIcon").gameObject;
		rankingCupBg = transform.Find("ld_cup").gameObject;
		
		rowBackground.gameObject.SetActive(false);
		levelUpIcon.SetActive(false);
		levelDownIcon.SetActive(false);
	}
	
	void Awake()
	{
		InitComponents();
	}
	
	/// <summary>
	/// The rank text and the cup image are exclusive alternatives; true shows only the cup.
	/// </summary>
	void ShowSpecialElements(bool show)
	{
		if (show) {
			rankingNumber.gameObject.SetActive(false);
			rankingCupBg.SetActive(true);
		}
		else
		{
			rankingNumber.gameObject.SetActive(true);
			rankingCupBg.SetActive(false);
		}
	}
	
	public void StartLoadingRankingInfo(RankingInfo data)
	{
		rankingData = data;

		// The avatar is fetched only when online and the numeric user id is above 2000; long.Parse
		// expects userId to hold digits.
		if (ServiceUtils.CheckInternetConnection(false) && long.Parse(rankingData.userId) > 2000)
		{
			StartCoroutine(LoadAvatar());
		}
		
		if (data.rank == "1")
		{
			ShowSpecialElements(true);
			rankingCupBg.GetComponent<Image>().sprite = goldCup;
		}
		else if (data.rank == "2")
		{
			ShowSpecialElements(true);
			rankingCupBg.GetComponent<Image>().sprite = silverCup;
		}
		else if (data.rank == "3")
		{
			ShowSpecialElements(true);
			rankingCupBg.GetComponent<Image>().sprite = copperCup;
		}
		else
		{
			ShowSpecialElements(false);
		}
		
		// Example: "Alexander" + " " + "Hamilton" is 18 characters after Trim, so it shows as
		// "Alexander Ham...". Trim also drops the joining space when one name part is empty.
		string name = data.firstName + " " + data.lastName;
		name = name.Trim();
		
		if (name.Length > 13)
		{
			name = name.Substring(0, 13) + "...";	
		}
		
		playerName.text = name;
		playerScore.text = data.score;
		rankingNumber.text = data.rank + ".";

		if (data.levelUp > 0)
		{
			levelUpIcon.SetActive(true);
		}
		else if (data.levelUp < 0)
		{
			levelDownIcon.SetActive(true);
		}
		
		// Only the current player's row gets the highlight, with its sprite chosen by whether the
		// list is all-time or daily.
		if (data.userId == UserManager.PlayerProfile.ProfileId)
		{
			rowBackground.gameObject.SetActive(true);
			rowBackground.sprite = data.isAllTimeInfo ? allTimeSelectionBG : dailySelectionBG;
		}
	}
	
	IEnumerator LoadAvatar()
	{
        if (SingletonMono<UserManager>.instance.cachedAvatar.ContainsKey(rankingData.userId))
        {
		    playerAvatar.GetComponent<Image>().sprite = SingletonMono<UserManager>.instance.cachedAvatar[rankingData.userId];
		    yield return null;
        }

		WWW loader = new WWW(GameServices.ServiceUtils.FacebookAvatarUrlWithFBId(rankingData.userId));
		
		yield return loader;
		
		if (string.IsNullOrEmpty(loader.error))
		{
			playerAvatar.SetActive(true);
            Texture2D tex = loader.texture;
			Sprite spr = Sprite.Create(tex, new Rect(0,0, tex.width, tex.height), Vector2.zero);
			playerAvatar.GetComponent<Image>().sprite = spr;
            SingletonMono<UserManager>.instance.cachedAvatar[rankingData.userId] = spr;
		}
		loader.Dispose();
	}
}
