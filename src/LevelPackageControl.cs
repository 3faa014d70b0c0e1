/*
 * Drives one level-pack entry. Start writes the played-level count and moves the content panel up
 * by its own height plus 10. OnClickMe plays a sound, then passes guards for open dialogs, the
 * loading indicator and locked packs before it either sets up random mode or loads the pack's
 * level. OnClickHideContentButton slides the panel back up and asks the LevelPackagesScrollView
 * three parents up to close the gap at this pack's index. canHideContent is set at the end of the
 * show animation and cleared when hiding starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelPackageControl : MonoBehaviour
{
	public Text levelText;
	public GameObject contentScrollView;
	public GameObject hideBtn;
	public GameMechanic mechanic;
	
	private int packageIndex;
	private bool canHideContent;
	// Use this for initialization
	void Start ()
	{
		if (mechanic != GameMechanic.RandomMode)
		{
			CheckCompletedLevel ();
			contentScrollView.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0,ContentHeight);
		}
	}

	public float ContentHeight {
		// This is the panel height plus a 10-unit gap; show and hide both move the panel by this
		// amount.
		get { return contentScrollView.GetComponent<RectTransform>().sizeDelta.y + 10; }
	}

	public bool IsExpanded {
		get { return contentScrollView.activeInHierarchy; }
	}

	public void SetPackageIndex (int index)
	{
		packageIndex = index;
	}

	public void OnClickMe ()
	{
        SingletonMono<AudioManager>.instance.ButtonPlay();

		if (mechanic == GameMechanic.None || SingletonMono<DialogManager>.instance.isHaveDialog () 
		    || SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
		{
			return;
		}

		// A locked pack shows the star count it needs as TotalStars over the unlock threshold,
		// e.g. "12/30".
		if (!SingletonMono<DataManager>.instance.UnlockStatusOfMechanic (mechanic))
		{
            string message = LocalizationManager.StringForKey("Collect more stars to unlock this pack.");
			string countStars = SingletonMono<DataManager>.instance.TotalStars + "/" + SingletonMono<DataManager>.instance.StarNumberToUnlockMechanic(mechanic);
            MoreStarsDialogParam param = new MoreStarsDialogParam(message, countStars);
            DialogManager.Show(DialogIndex.MoreStarsDialog, param);
			return;
		}

		if (mechanic == GameMechanic.RandomMode)
		{
			SingletonMono<DataManager>.instance.SetupLevelForRandomMode();
		}
		else
		{
			SingletonMono<DataManager>.instance.PlayingRandomMode = false;
			SingletonMono<DataManager>.instance.LoadPlayLevelOfMechanic (mechanic);
		}
	}
	
	public void OnClickHideContentButton ()
	{
        // canHideContent blocks a second hide until a show animation has finished.
        if (SingletonMono<DialogManager>.instance.isHaveDialog()
            || !canHideContent)
        {
            return;
        }
        
		SingletonMono<AudioManager>.instance.ButtonPlay();

		HideContentScrollview ();
		StartCoroutine (transform.parent.parent.parent.GetComponent<LevelPackagesScrollView>().HideContentAtRowIndex (packageIndex, ContentHeight));
	}
	
	IEnumerator ShowContentScrollview ()
	{
		float delay = 0.3f;
		if (packageIndex == 0) delay = 0.0f;
		// Pack 0 waits only 0.01 s and the other packs wait 0.31 s before sliding down.
		yield return new WaitForSeconds (delay + 0.01f);
		
		Vector3 pos = contentScrollView.GetComponent<RectTransform>().localPosition;
		pos.y -= ContentHeight;
		iTween.MoveTo (contentScrollView, iTween.Hash (
			"position", pos, "islocal", true, "time", 0.3f, "easeType", iTween.EaseType.linear));


		yield return new WaitForSeconds (0.4f);

		canHideContent = true;
	}
	
	void HideContentScrollview ()
	{
        canHideContent = false;

		Vector3 pos = contentScrollView.GetComponent<RectTransform>().localPosition;
		pos.y += ContentHeight;
		iTween.MoveTo (contentScrollView, iTween.Hash (
			"position", pos, "islocal", true, "time", 0.3f, "easeType", iTween.EaseType.linear, "oncomplete", "HideContentComplete", "oncompletetarget", gameObject));
	}

	void HideContentComplete ()
	{
	}

	void CheckCompletedLevel ()
	{
		if (mechanic == GameMechanic.None)
		{
			levelText.text = string.Empty;
			return;
		}

		// This shows the played-level count minus one, so a result of 5 reads "Played: 4".
		int playedLevels = SingletonMono<DataManager>.instance.PlayedLevelNumberOfMechanic (mechanic) - 1;
		levelText.text = "Played: " + playedLevels;
	}
}
