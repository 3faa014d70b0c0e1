/*
 * Runs the episode and level selection screens. Open builds the episode list once from
 * configEpisode. OpenEpisode slides the level grid in, numbers its cells and scrolls to the chosen
 * episode, and the tween's completion enables tap handling in Update. A tap on an unlocked level
 * calls PlayLevel, which records the choice in DataManager, slides the screen out and loads the
 * Play scene. Episodes are pages 720 units wide, so page n sits at x = -(n - 1) * 720 for both the
 * arrow buttons and the initial scroll.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using FileHelpers;
using System.Collections.Generic;

public class LevelManager : SingletonMono<LevelManager> {
    public Transform content;
    public Transform episodeMain;
    public UIPanel scrollPannel;
    public int curEpisodeID;
    /// <summary>
    /// Set only after the episode list has slid out, and cleared when the screen closes; Update
    /// ignores input while it is false.
    /// </summary>
    private bool isOpenLevel = false;

    private EpisodeItem episodeItem;
    private Vector2 posMouse;
    public UILabel episodeLabel;
    public bool isFirtLoad = false;
    public UIGrid gridEpisode;

    void Start()
    {
        episodeItem = Resources.Load<EpisodeItem>("Prefabs/GUI/Other/EpisodeItem");
    }

    void Update()
    {
        if (!isOpenLevel) { return; }

        if (Input.GetMouseButtonDown(0))
        {
            posMouse = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector2 worldMousePosition = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
            // Counts press and release within 0.01 world units of each other as a tap, so drags
            // that scroll the panel do not open a level.
            if ((worldMousePosition - posMouse).magnitude < 0.01f)
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(worldMousePosition, Vector2.zero);
                for (int i = 0; i < hits.Length; i++)
                {
                    Level level = hits[i].transform.GetComponent<Level>();
                    // Only levels up to DataManager.curLevel are playable. A level beyond the
                    // configured map count plays the last configured map instead; with 30 maps, a
                    // tap on 32 plays level 30.
                    if (level && level.GetLevel() <= SingletonMono<DataManager>.instance.curLevel)
                    {
                        if (level.GetLevel() <= ConfigManager.configMap.count)
                        {
                            PlayLevel(level.GetLevel());
                        }
                        else
                        {
                            PlayLevel(ConfigManager.configMap.count);
                        }
                    }
                }
            }
        }
    }

    public void OnButtonHomeClick()
    {
        SingletonMono<LevelManager>.instance.GoToHomeView();
    }

    /// <summary>
    /// Stops at the last episode. Moving from episode 2 to 3 springs the panel to x = -(3 - 1) *
    /// 720 = -1440.
    /// </summary>
    public void OnNextButtonClick()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        if (curEpisodeID < ConfigManager.configEpisode.count)
        {            
            ++curEpisodeID;
            episodeLabel.text = ConfigManager.configEpisode.GetEpisodeRecordByID(curEpisodeID).name;
            SpringPanelCustom.Begin(scrollPannel.gameObject, new Vector3(-(curEpisodeID - 1) * 720, 0, 0), 10f);
        }
    }

    public void OnPreviouButtonClick()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // Never goes below episode 1, whose page is at x = 0.
        if (curEpisodeID >= 2)
        {
            --curEpisodeID;
            episodeLabel.text = ConfigManager.configEpisode.GetEpisodeRecordByID(curEpisodeID).name;
            SpringPanelCustom.Begin(scrollPannel.gameObject, new Vector3(-(curEpisodeID - 1) * 720, 0, 0), 10f);
        }
    }

    public void OnShopButtonClick()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
    }

    void LoadUILevel()
    {
        Transform parentLevel = GameObject.FindGameObjectWithTag("LevelParent").transform;
        // Walks the LevelParent hierarchy as screen, row and column, and numbers each cell through
        // GetIndexLevel.
        for (int screenIndex = 0; screenIndex < parentLevel.childCount; screenIndex++)
        {
            for (int rowIndex = 0; rowIndex < parentLevel.GetChild(screenIndex).childCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < parentLevel.GetChild(screenIndex).
                    GetChild(rowIndex).childCount; columnIndex++)
                {
                    parentLevel.GetChild(screenIndex).GetChild(rowIndex).GetChild(columnIndex).GetComponent<Level>().Setup(GetIndexLevel(screenIndex, rowIndex, columnIndex));
                }
            }
        }
    }

    int GetIndexLevel(int screenIndex, int rowIndex, int columnIndex)
    {
        // Each screen holds 12 levels in rows of 4, numbered from 1. Screen 1, row 2, column 3
        // gives 12 + 8 + 3 + 1 = 24.
        return screenIndex * 12 + rowIndex * 4 + columnIndex + 1;
    }

    int GetLevelIndexInScreen()
    {
        return Mathf.RoundToInt(scrollPannel.clipOffset.x / 720);
    }

    public void OpenEpisode(int episodeID)
    {
        curEpisodeID = episodeID;
        episodeLabel.text = ConfigManager.configEpisode.GetEpisodeRecordByID(curEpisodeID).name;
        content.gameObject.SetActive(true);
        LoadUILevel();
        
        // Both tweens take 0.4 s. Only the episode list's tween has a completion callback, which
        // hides the list and enables taps.
        iTween.MoveFrom(content.gameObject, iTween.Hash("x", 1000, "islocal", true,
            "time", 0.4f, "easetype", iTween.EaseType.linear));

        iTween.MoveTo(episodeMain.gameObject, iTween.Hash("x", -1000, "islocal", true, "time", 0.4f,
            "easetype", iTween.EaseType.linear, "oncomplete", "FinishWalkoutEpisode",
            "oncompletetarget", this.gameObject));

        StartCoroutine(UpdatePannel());
    }

    public void FinishWalkoutEpisode()
    {
        episodeMain.gameObject.SetActive(false);
        isOpenLevel = true;
    }

    /// <summary>
    /// Runs one frame after OpenEpisode, then sets the panel position and clip offset to opposite
    /// values for the chosen page. Episode 2 gives position x = -720 and clip offset x = 720.
    /// </summary>
    IEnumerator UpdatePannel()
    {
        yield return null;
        Vector3 pos = new Vector3(-(curEpisodeID - 1) * 720, 0, 0);
        scrollPannel.transform.localPosition = pos;
        scrollPannel.clipOffset = -pos;
    }

    public void Open()
    {
        transform.localPosition = Vector3.zero;
        // Episode items are instantiated only on the first Open; later calls just show the list
        // and reset its position.
        if (!isFirtLoad)
        {
            isFirtLoad = true;
            LoadEpisode();
        }
        episodeMain.gameObject.SetActive(true);
        episodeMain.localPosition = Vector3.zero;
    }

    public void LoadEpisode()
    {
        // Looks up episodes by IDs 1 to count, so the config must hold every ID in that range.
        for (int i = 1; i <= ConfigManager.configEpisode.count; ++i)
        {
            EpisodeItem item = Instantiate(episodeItem);
            item.transform.parent = gridEpisode.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one; 
            item.Setup(ConfigManager.configEpisode.GetEpisodeRecordByID(i));
        }
        gridEpisode.Reposition();
    }

    public void CloseChooseLevel()
    {
        // No oncompletetarget is given, so iTween calls FinishCloseChooseLevel on this object,
        // which is the tween's target.
        iTween.MoveTo(gameObject, iTween.Hash("x", -1000, "islocal", true,
            "time", 0.4f, "easetype", iTween.EaseType.linear, "oncomplete", "FinishCloseChooseLevel"));
    }

    public void FinishCloseChooseLevel()
    {
        isOpenLevel = false;
        content.gameObject.SetActive(false);
    }

    public void PlayLevel(int level)
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        SingletonMono<DataManager>.instance.curLevelChoose = level;
        CloseChooseLevel();
        TransitionManager.Instance.LoadScene("Play", true);
    }

    public void GoToHomeView()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        CloseChooseLevel();
        ViewManager.SwitchView(ViewIndex.HomeView);
    }
}
