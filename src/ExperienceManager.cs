/*
 * Tracks the player's stored experience total, turns it into a level through a threshold curve,
 * and drives the on-screen level bar. Experience is saved in PlayerPrefs as text through ExpTotal,
 * and each level is recomputed from that total rather than kept in a field. UpdateExp adds to the
 * total and then grows the bar by per-point steps. When the bar fills, it resets, plays the
 * level-up effects, recolours itself and recomputes the steps for the new level. Start calls
 * DetermineCurrentEXPLevel to rebuild the bar from the saved total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class ExperienceManager : SingletonMono<ExperienceManager> 
{
	// EXP UI
	public GameObject ExpUI;
	public Text levelText;
	public Text levelUpText;
	public Image topBar;
	public RectTransform expBubbles;
	public RectTransform expBar;
	public SkeletonAnimation levelupAnim;
	public SkeletonAnimation updateExpAnim;
	private float barScaleStep;
	private float topBarYStep;
	private List<Color> colorList;
	public float startBarScale = 0.2f;
	private float startTopBarY = 15f;
	private float maxTopBarY = 135f;

	public static string EXPERIENCE_KEY = "EXPERIENCE_KEY";
	public static string EXPERIENCE_COLORS_CODE = "255,71,48|100,78,233|204,49,255|255,224,49|255,116,49|255,49,97|49,107,255|156,49,255|255,49,190";

	/// <summary>
	/// Returns i-1 for the first level i whose threshold exceeds the score. With MIN_EXP 100 and
	/// EXP_FACTOR 0.5, say, the thresholds are 100, 150 and 225, so a score of 160 gives level 2
	/// and any score below MIN_EXP gives 0.
	/// </summary>
	public static int ExpLevelWithScore(long score)
	{
		int level = 0;
		long expAtLevel = 0;

		for (int i = 1; i < int.MaxValue; i++)
		{
			expAtLevel = ExpAtLevel(i);

			if (score < expAtLevel) {
				level = i - 1;
				break;
			}
		}
		return level;
	}

	/// <summary>
	/// Level 1 costs MIN_EXP and each later level multiplies the previous one by (1 + EXP_FACTOR).
	/// The sum runs in float and is rounded at the end, and any level of 0 or less returns 0.
	/// </summary>
	public static long ExpAtLevel(int level)
	{
		float result = 0;

		for (int i = 1; i <= level; i++) {
			if (i == 1) {
				result = GameConfig.MIN_EXP;
			} else {
				result += GameConfig.EXP_FACTOR * result;
			}
		}

		return (long)Mathf.Round(result);
	}

	/// <summary>
	/// The total is stored as a decimal string and saved at once. A missing key reads as 0, and a
	/// stored string that is not a number makes long.Parse throw.
	/// </summary>
	public long ExpTotal
	{
		set
		{
			PlayerPrefs.SetString(EXPERIENCE_KEY, value.ToString());
			PlayerPrefs.Save();
		}
		get
		{
			string expStr = PlayerPrefs.GetString(EXPERIENCE_KEY, "0");
			return long.Parse(expStr);
		}
	}

	/// <summary>
	/// Same search as ExpLevelWithScore, applied to the saved total.
	/// </summary>
	public int ExpLevel
	{
		get
		{
			int level = 0;
			long expAtLevel = 0;
			long totalExp = ExpTotal;

			for (int i = 1; i < int.MaxValue; i++)
			{
				expAtLevel = ExpAtLevel(i);

				if (totalExp < expAtLevel) {
					level = i - 1;
					break;
				}
			}
			return level;
		}
	}

	public Vector3 textPosition
	{
		get
		{
			return levelText.rectTransform.localPosition;
		}
	}

	public void CalulateBarScaleStep()
	{
        // Spreads the bar's remaining scale and the top bar's travel across the span to the next
        // level, 1.1 times the current level's threshold, as DetermineCurrentEXPLevel does.
        long d = (long)Mathf.Round(GameConfig.EXP_FACTOR * ExpAtLevel(ExpLevel));
        barScaleStep = (1f - startBarScale) / d;
        topBarYStep = (maxTopBarY - startTopBarY) / d;
	}

	public void UpdateExp(int exp)
	{
        // The total must be saved before the bar update, because the level-up branch reads
        // ExpLevel for the new level text, colour and step size.
        ExpTotal += exp;
        UpdateExpBar(exp);
	}

	private void UpdateExpBar(long exp)
	{
		// Calculate position for bar and check level up
		Vector2 topBarPos = topBar.GetComponent<RectTransform>().anchoredPosition;
		Vector3 scale = expBar.localScale;
        scale.y += exp * barScaleStep;

		// Any fill past 1 is dropped, and the bar restarts at startBarScale.
		if (scale.y >= 1) // Level Up
		{
			topBarPos.y = startTopBarY;
            PlayLevelUpAnim();
            DetermineValidColor();
            scale.y = startBarScale;
            levelText.text = ExpLevel.ToString();
            CalulateBarScaleStep();
		}
		else
		{
            topBarPos.y += exp * topBarYStep;
		}

		expBar.localScale = scale;
		topBar.GetComponent<RectTransform>().anchoredPosition = topBarPos;

		Vector3 s = expBubbles.localScale;
		// Counter-scales the bubbles so their height times the bar's height stays 1; for example,
		// a bar at 0.2 gives bubbles at 5.
		s.y = 1 / scale.y;
		expBubbles.localScale = s;
	}

	public void DetermineCurrentEXPLevel()
	{
		int level = ExpLevel;
        levelText.text = level.ToString();
		long curLvExp = ExpAtLevel(level);
		long barExp = ExpTotal - curLvExp;
		DetermineValidColor();

        // At level 0 the span to level 1 is MIN_EXP itself; above that it is EXP_FACTOR times the
        // current threshold, which is the gap to the next threshold.
        float nextLevelExp = GameConfig.MIN_EXP;
		if (level > 0)
		{
			nextLevelExp = GameConfig.EXP_FACTOR * curLvExp;
		}

		barScaleStep = (1 - startBarScale) / nextLevelExp;
        topBarYStep = (maxTopBarY - startTopBarY) / nextLevelExp;

		// Grows the bar by only the experience earned past the current level's threshold.
		UpdateExpBar(barExp);
	}

	public void HideExpUI()
	{
		ExpUI.SetActive(false);
	}

	public void ShowExpUI()
	{
		// The bar appears only during play, so a call from menus leaves it hidden.
		if (GameManager.instance.gameState == GameState.Playing) {
            ExpUI.SetActive(true);
		}
	}

	// Use this for initialization
	void Start () 
	{
		DetermineCurrentEXPLevel();
	}

	private void UpdateTopBarPosition(float exp, bool firstLoad = false)
	{
		Vector2 topBarPos = topBar.GetComponent<RectTransform>().anchoredPosition;

		// Moves the top bar by the experience step while the bar is unfilled, and snaps it back to
		// the start height once the bar is full; firstLoad adds a fixed 10-unit offset.
		if (expBar.localScale.y < 1) {
			topBarPos.y += exp * topBarYStep;
		} else {
			topBarPos.y = startTopBarY;
		}

		if (firstLoad) {
			topBarPos.y += 10;
		}

		topBar.GetComponent<RectTransform>().anchoredPosition = topBarPos;
	}

	void InitColorList()
	{
		colorList = new List<Color>();
		// Each '|'-separated entry holds r,g,b values from 0 to 255, which are divided by 255 to
		// fit Unity's 0–1 colour range.
		string[] components = EXPERIENCE_COLORS_CODE.Split("|"[0]);
		for (int i = 0; i < components.Length; i++)
		{
			string[] colorRange = components[i].Split(","[0]);
			Color c = new Color(float.Parse(colorRange[0])/255f, float.Parse(colorRange[1])/255f, float.Parse(colorRange[2])/255f);
			colorList.Add(c);
		}
	}

	public void DetermineValidColor()
	{
		if (colorList == null) {
            InitColorList();
		}

		// The palette repeats: the level wraps around the number of colours, so the bar and the
		// top bar always share one colour.
		int index = ExpLevel % colorList.Count;
		expBar.GetComponent<Image>().color = colorList[index];
		topBar.color = colorList[index];
	}

	public IEnumerator ShowLevelUpTextEffect()
	{
		levelUpText.text = "Level Up!";
		// Saves the starting position so the text can return there after it rises; the next
		// level-up then begins from the same place.
		Vector2 anchorPos = levelUpText.rectTransform.anchoredPosition;

		yield return new WaitForSeconds(0.1f);

		Vector3 canvasPos = levelUpText.rectTransform.localPosition;
		canvasPos.y += 120;

        // Moves the text 120 local units upward in a straight line over 2 seconds; the wait that
        // follows matches this duration.
        iTween.MoveTo(levelUpText.gameObject, iTween.Hash("position", canvasPos, "islocal", true, "time", 2.0f, "easeType", iTween.EaseType.linear));

		yield return new WaitForSeconds(2.0f);

		levelUpText.text = string.Empty;
		levelUpText.rectTransform.anchoredPosition = anchorPos;

		yield return null;
	}

	public void PlayLevelUpAnim()
	{
		levelupAnim.Reset();
		levelupAnim.state.SetAnimation(0, "LEVEL UP", false);

		StartCoroutine(ShowLevelUpTextEffect());
	}

	public void PlayUpdateExpAnim()
	{
		updateExpAnim.Reset();
		updateExpAnim.state.SetAnimation(0, "animation", false);
	}
}
