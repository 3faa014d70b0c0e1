/*
 * Keeps the player's game state in one singleton and stores most of it in PlayerPrefs: coins,
 * current level, purchase and ad flags, and per-mechanic story progress (stars, best score and
 * board rule per level). The level-setup methods assign curMechanic, curLevelRecord,
 * curLevelMechanicRecord and curLevelChoose together. The derived properties (board size, hint
 * count, default rule) read those fields, so a setup call must run before them. Star keys follow
 * "<mechanic>_starLevel<n>". The first level without stars marks how far a mechanic has been
 * played, and the totals, unlock checks and next-level choice all start from that point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DataManager : SingletonMono<DataManager>
{
    /// <summary>
    /// Only read in Awake, where it picks the branch that assigns the web service address.
    /// </summary>
    public bool releasedMode = false;

    public bool isInPlayingScene = false;
    public bool retryLevel = false;
    public bool nextLevel = false;

    /// <summary>
    /// A value of -1 means PlayerPrefs has not been read yet. The coin and curLevel properties fill
    /// these lazily on first access.
    /// </summary>
    int coin_ = -1;
    int curLevel_ = -1;
    /// <summary>
    /// ID of the level now loaded. The setup methods assign it, and ResetLevelData and
    /// GetStoryLevelRule compare against it.
    /// </summary>
    public int curLevelChoose = 1;
    public int score = 0;
    public ConfigMapRecord curLevelRecord = null;
    public ConfigMechanicRecord curLevelMechanicRecord = null;

    /// <summary>
    /// Reset to 3 by ResetLevelData at the start of each level.
    /// </summary>
    public int storyLevelStarNum = 3;
    public GameMechanic curMechanic = GameMechanic.Classic;
    public int mechanicMove = 0;
    [HideInInspector]
    public bool PlayingRandomMode = false;

    /// <summary>
    /// Sequential play counter. LoadPlayLevelOfMechanic seeds it with the first unstarred level,
    /// and SetupNextLevelForCurrentMechanic adds one per level.
    /// </summary>
    public int gameplayLevelCount = 0;

    /// <summary>
    /// Text-effect prefabs keyed by the CandyTextEffect name string. It stays null until
    /// LoadTextEffect runs from Start.
    /// </summary>
    public Dictionary<string, GameObject> dicTextEffect = null;


    public bool levelUpShowRanking;
    public int allTimeLevelUp;
    public int dailyLevelUp;


    void Awake()
    {
        // Caps rendering at 60 frames per second, then assigns GameConfig.WEBSERVICE_URL before
        // any other member runs.
        Application.targetFrameRate = 60;

        if (releasedMode)
        {
            GameConfig.WEBSERVICE_URL = "https://gameservices.example/cws_develop_services/Services.asmx";
        }
        else
        {
            GameConfig.WEBSERVICE_URL = "https://gameservices.example/cws_develop_services/Services.asmx";
        }
    }

    void Start()
    {
        LoadTextEffect();
    }

    /// <summary>
    /// Adds to the running score (10 by default) and shows it at once in GameManager's levelScore
    /// text, so a GameManager instance must exist.
    /// </summary>
    public void UpdateScore(int addedScore = 10)
    {
        score += addedScore;

        SingletonMono<GameManager>.instance.levelScore.text = score.ToString();
    }

    /// <summary>
    /// Forgets the saved in-progress level and its config, sets the saved current score to 0, and
    /// returns level selection to 1.
    /// </summary>
    public void RemoveLevelData()
    {
        PlayerPrefs.DeleteKey(UniqueRuleGenerator.CURRENT_LEVEL_KEY);
        PlayerPrefs.DeleteKey(UniqueRuleGenerator.CURRENT_LEVEL_CONFIG_KEY);
        PlayerPrefs.SetInt(UniqueRuleGenerator.CURRENT_SCORE_KEY, 0);
        PlayerPrefs.Save();

        SingletonMono<DataManager>.instance.curLevelChoose = 1;
    }

    #region Data
    public int coin
    {
        get
        {
            // -1 means not read yet; the first read loads "coin" from PlayerPrefs.
            if (coin_ == -1)
            {
                coin_ = PlayerPrefs.GetInt("coin", 0);
            }
            return coin_;
        }
        // Writes through to PlayerPrefs without calling Save, so the value only reaches disk at
        // the next Save elsewhere or when Unity flushes on quit.
        set
        {
            coin_ = value;
            PlayerPrefs.SetInt("coin", coin_);
        }
    }
    public int curLevel
    {
        get
        {
            if (curLevel_ != -1)
            {
                return curLevel_;
            }
            // Falls back to 1 when nothing is stored, so a fresh install starts at level 1.
            curLevel_ = PlayerPrefs.GetInt("curLevel", 1);
            return curLevel_;
        }
        set
        {
            curLevel_ = value;
            PlayerPrefs.SetInt("curLevel", value);
        }
    }

    public bool AlreadyShowFBDialog
    {
        get
        {
            return PlayerPrefs.GetInt("SHOW_LOGIN_FB_DIALOG", 0) > 0;
        }
        set
        {
            if (value == true)
            {
                PlayerPrefs.SetInt("SHOW_LOGIN_FB_DIALOG", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SHOW_LOGIN_FB_DIALOG", 0);
            }

            PlayerPrefs.Save();
        }
    }

    public bool BoughtPremium
    {
        get
        {
            // The setter stores bool.ToString output ("True"/"False"), and bool.Parse ignores
            // case, so both that and the "false" default parse.
            return bool.Parse(PlayerPrefs.GetString("BOUGHT_PREMIUM_KEY", "false"));
        }
        set
        {
            PlayerPrefs.SetString("BOUGHT_PREMIUM_KEY", value.ToString());
            PlayerPrefs.Save();
        }
    }

    public bool RemoveAds
    {
        get
        {
            return bool.Parse(PlayerPrefs.GetString("REMOVE_ADS_KEY", "false"));
        }
        set
        {
            PlayerPrefs.SetString("REMOVE_ADS_KEY", value.ToString());
            PlayerPrefs.Save();
        }
    }

    public bool FirstTimePlayGame
    {
        get
        {
            // True only while the key is absent. Setting this to any value, even true, writes the
            // key, and from then on it returns false.
            return !PlayerPrefs.HasKey("FIRST_TIME_PLAY_GAME");
        }
        set
        {
            PlayerPrefs.SetString("FIRST_TIME_PLAY_GAME", value.ToString());
            PlayerPrefs.Save();
        }
    }

    public int bestScore
    {
        get
        {
            return PlayerPrefs.GetInt(UniqueRuleGenerator.BEST_SCORE_KEY, 0);
        }
        set
        {
            PlayerPrefs.SetInt(UniqueRuleGenerator.BEST_SCORE_KEY, value);
            PlayerPrefs.Save();
        }
    }

    public int life
    {
        get
        {
            // Read-only here. Defaults to 5 when the move key has never been written.
            return PlayerPrefs.GetInt(UniqueRuleGenerator.CURRENT_MOVE_KEY, 5);
        }
    }
    public int AdShowCount
    {
        get
        {
            return PlayerPrefs.GetInt("CLICK_ADS_COUNT_KEY", 0);
        }
        set
        {
            PlayerPrefs.SetInt("CLICK_ADS_COUNT_KEY", value);
            PlayerPrefs.Save();
        }
    }

    public int ShowAdsEXP
    { 
        get 
        {
            return PlayerPrefs.GetInt("SHOW_ADS_EXP_COUNT", 0);
        }
        set 
        {
            PlayerPrefs.SetInt("SHOW_ADS_EXP_COUNT", value);
            PlayerPrefs.Save();
        }
    }
    #endregion

    /// <summary>
    /// Before the per-level counters reset, moves the saved story level forward to curLevelChoose
    /// if that is higher, so the saved level never goes backwards. For example, saved 4 and chosen
    /// 6 saves 6; saved 6 and chosen 4 changes nothing.
    /// </summary>
    public void ResetLevelData(GameMechanic mechanic)
    {
        if (this.GetCurStoryLevel(mechanic) < curLevelChoose)
        {
            this.SaveCurStoryLevel(mechanic, curLevelChoose);
        }

        mechanicMove = 0;
        score = 0;
        storyLevelStarNum = 3;
    }

    /// <summary>
    /// Sums the stars for mechanic IDs 1 through 7. Each mechanic's scan stops at its first
    /// unstarred level, because PlayedLevelNumberOfMechanic returns that level's index.
    /// </summary>
    public int TotalStars
    {
        get
        {
            int NumberOfStarsEarned = 0;
            for (int mechanicIdx = 1; mechanicIdx <= 7; mechanicIdx++)
            {
                GameMechanic mechanic = (GameMechanic)mechanicIdx;
                int baseNumberOfLevel = PlayedLevelNumberOfMechanic(mechanic);

                for (int levelIdx = 1; levelIdx <= baseNumberOfLevel; levelIdx++)
                {
                    int starNum = GetStarStoryLevel(mechanic, levelIdx);
                    // Levels that were never stored read back as their default, and a -1 default
                    // is skipped instead of subtracted.
                    if (starNum == -1) continue; // Is not existed!
                    NumberOfStarsEarned += starNum;
                }
            }
            return NumberOfStarsEarned;
        }
    }

    public int currentBoardSize
    {
        get
        {
            // The size field holds comma-separated sizes. Index 0 is the Classic size and index 1
            // is used for every other mechanic, so "4,6" gives 4 in Classic and 6 elsewhere.
            // curLevelRecord must be set.
            string[] sizes = curLevelRecord.size.Split(',');
            if (curMechanic == GameMechanic.Classic)
            {
                return int.Parse(sizes[0]);
            }
            else
            {
                return int.Parse(sizes[1]);
            }
        }
    }

    public int nextBoardSize
    {
        get
        {
            // Same layout as size, but read from nextSize.
            string[] sizes = curLevelRecord.nextSize.Split(',');
            if (curMechanic == GameMechanic.Classic)
            {
                return int.Parse(sizes[0]);
            }
            else
            {
                return int.Parse(sizes[1]);
            }
        }
    }

    public int currentLevelHintNum
    {
        get
        {
            // hintNum lists one count per mechanic in the order Classic, SweetTooth, MagicBubble,
            // PirateWitch, SlotWheel. Any other mechanic gets 0.
            string[] hintNums = curLevelRecord.hintNum.Split(',');
            int hintNumber = 0;
            switch (curMechanic)
            {
                case GameMechanic.Classic:
                    hintNumber = int.Parse(hintNums[0]);
                    break;
                case GameMechanic.SweetTooth:
                    hintNumber = int.Parse(hintNums[1]);
                    break;
                case GameMechanic.MagicBubble:
                    hintNumber = int.Parse(hintNums[2]);
                    break;
                case GameMechanic.PirateWitch:
                    hintNumber = int.Parse(hintNums[3]);
                    break;
                case GameMechanic.SlotWheel:
                    hintNumber = int.Parse(hintNums[4]);
                    break;
            }
            return hintNumber;
        }
    }

    public string DefaultRule
    {
        get
        {
            // For Classic boards of size 3 to 6, returns a fixed layout of "|"-separated groups of
            // "+"-joined coordinate pairs, with as many groups as the board size (size 3 gives 3
            // groups of 3 pairs). Any other case uses the record's configStringResult.
            if (curMechanic == GameMechanic.Classic)
            {
                switch (currentBoardSize)
                {
                    case 3:
                        return "0,0+1,0+2,0|0,1+0,2+1,2|1,1+2,1+2,2";
                    case 4:
                        return "0,0+1,0+2,0+3,0|1,1+2,1+1,2+2,2|0,1+0,2+0,3+1,3|3,1+3,2+3,3+2,3";
                    case 5:
                        return "0,0+1,0+2,0+3,0+4,0|4,1+4,2+4,3+4,4+3,4|2,4+1,4+0,4+0,3+1,3|2,3+3,3+3,2+2,2+1,2|0,2+0,1+1,1+2,1+3,1";
                    case 6:
                        return "1,1+2,1+3,1+4,1+5,1+5,2|5,3+5,4+5,5+4,5+3,5+2,5|1,5+0,5+0,4+1,4+2,4+3,4|4,4+4,3+4,2+3,2+3,3+2,3|2,2+1,2+1,3+0,3+0,2+0,1|0,0+1,0+2,0+3,0+4,0+5,0";
                }
            }
            return curLevelRecord.configStringResult;
        }
    }

    public int TotalStarInCurrentMechanic
    {
        get
        {
            int NumberOfStarsEarned = 0;
                // Same count as TotalStars, but only for curMechanic, and it skips levels reading
                // Const.LEVEL_LOCK.
                int baseNumberOfLevel = PlayedLevelNumberOfMechanic(curMechanic);

                for (int levelIdx = 1; levelIdx <= baseNumberOfLevel; levelIdx++)
                {
                    int starNum = GetStarStoryLevel(curMechanic, levelIdx);
                    if (starNum == Const.LEVEL_LOCK) continue; // Is not existed!
                    NumberOfStarsEarned += starNum;
                }
            return NumberOfStarsEarned;
        }
    }

    public GameMechanic NextMechanic
    {
        get
        {
            // Moves through the five story mechanics in a fixed chain. SlotWheel is the last and
            // returns itself, and unlisted mechanics also return themselves.
            switch (curMechanic)
            {
                case GameMechanic.Classic:
                    return GameMechanic.SweetTooth;
                case GameMechanic.SweetTooth:
                    return GameMechanic.MagicBubble;
                case GameMechanic.MagicBubble:
                    return GameMechanic.PirateWitch;
                case GameMechanic.PirateWitch:
                    return GameMechanic.SlotWheel;
                case GameMechanic.SlotWheel:
                    return GameMechanic.SlotWheel;
                default:
                    return curMechanic;
            }
        }
    }

    public int GetCurStoryLevel(GameMechanic mechanic)
    {
        // Keys are formed from the mechanic's enum name, for example "Classic_curStoryLevel".
        // Unsaved mechanics start at 1.
        return PlayerPrefs.GetInt(mechanic.ToString() + "_curStoryLevel", 1);
    }

    public void SaveCurStoryLevel(GameMechanic mechanic, int level)
    {
        PlayerPrefs.SetInt(mechanic.ToString() + "_curStoryLevel", level);
        PlayerPrefs.Save();
    }

    public void SaveStoryLevel(GameMechanic mechanic, int level, int star, bool unlockNextLevel = true)
    {
        // Never lowers a stored star count. For example, a level with 3 stars ignores a later
        // 2-star save.
        if (star < GetStarStoryLevel(mechanic, level)) return;

        PlayerPrefs.SetInt(mechanic.ToString() + "_starLevel" + level, star);
        PlayerPrefs.Save();

        if (unlockNextLevel)
        {
            // Opens the next level only if it still reads as locked, by storing 0 stars for it.
            // The recursive call passes false, so the unlocking stops after one level.
            if (GetStarStoryLevel(mechanic, level + 1) == Const.LEVEL_LOCK)
            {
                SaveStoryLevel(mechanic, level + 1, 0, false);
            }
        }
    }

    public int GetStarStoryLevel(GameMechanic mechanic, int level)
    {
        // Level 1 defaults to 0 stars, so it always counts as unlocked. Every later level defaults
        // to Const.LEVEL_LOCK until something is saved for it.
        if (level == 1)
        {
            return PlayerPrefs.GetInt(mechanic.ToString() + "_starLevel" + level, 0);
        }
        else
        {
            return PlayerPrefs.GetInt(mechanic.ToString() + "_starLevel" + level, Const.LEVEL_LOCK);
        }
    }

    public void SaveStoryLevelRule(GameMechanic mechanic, int level, string rules)
    {
        PlayerPrefs.SetString(mechanic.ToString() + "_storyLevelRule" + level, rules);
        PlayerPrefs.Save();
    }


    public string GetStoryLevelRule(GameMechanic mechanic, int level)
    {
        // Level 1 always uses the loaded record's own rule and ignores any saved rule.
        if (level == 1 && curLevelRecord != null)
        {
            return curLevelRecord.configStringResult;
        }
        string rule = PlayerPrefs.GetString(mechanic.ToString() + "_storyLevelRule" + level, string.Empty);
        if (rule.Length == 0 && curLevelRecord != null)
        {
            //overwrite random plus rule
            string plus = "0";
            ConfigMapRecord localRecord = curLevelRecord;
            int boardSize = this.currentBoardSize;

            // For a level beyond the one now chosen, that level's own record supplies the board
            // size and the classicMode flag, instead of the current record.
            if (level > curLevelChoose)
            {
                localRecord = ConfigManager.configMap.GetConfigBoardRecordByID(level);

                string[] sizes = localRecord.size.Split(',');
                if (mechanic == GameMechanic.Classic)
                {
                    boardSize = int.Parse(sizes[0]);
                }
                else
                {
                    boardSize = int.Parse(sizes[1]);
                }
            }
            // classicMode holds two flags like the size field: index 0 for Classic and index 1 for
            // the other mechanics.
            string[] pluses = localRecord.classicMode.Split(',');
            if (mechanic == GameMechanic.Classic)
            {
                plus = pluses[0];
            }
            else
            {
                plus = pluses[1];
            }

            // The flag "1" only changes the rule for boards of size 4 or 6. Any other size, or any
            // other flag, returns the empty string.
            if (plus == "1")
            { 
                // overide for plus mode
                switch (boardSize)
                {
                    case 4:
                        rule = "0,0+0,1+1,1+1,0|2,0+3,0+2,1+3,1|0,2+1,2+0,3+1,3|2,2+3,2+2,3+3,3";
                        break;
                    case 6:
                        // Range(0,2) yields 0 or 1 and chooses between two layouts. The result is
                        // not saved here, so repeated calls for a size-6 level can return
                        // different rules.
                        int ran = UnityEngine.Random.Range(0,2);
                        if (ran == 0)
                        {
                            rule = "0,0+1,0+2,0+0,1+1,1+2,1|3,0+4,0+5,0+3,1+4,1+5,1|0,2+1,2+2,2+0,3+1,3+2,3|3,2+4,2+5,2+3,3+4,3+5,3|0,4+1,4+2,4+0,5+1,5+2,5|3,4+4,4+5,4+3,5+4,5+5,5";    
                        }
                        else
                        {
                            rule = "0,0+0,1+0,2+1,0+1,1+1,2|2,0+2,1+2,2+3,0+3,1+3,2|4,0+4,1+4,2+5,0+5,1+5,2|0,3+0,4+0,5+1,3+1,4+1,5|2,3+2,4+2,5+3,3+3,4+3,5|4,3+4,4+4,5+5,3+5,4+5,5";
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        return rule;
    }


    public void SaveStoryLevelScore(GameMechanic mechanic, int level, int score)
    {
        // Keeps only a strictly higher score. An equal score is not rewritten.
        if (this.GetStoryLevelBestScore(mechanic, level) < score)
        {
            PlayerPrefs.SetInt(mechanic.ToString() + "_storyLevelBestScore" + level, score);
            PlayerPrefs.Save();
        }
    }

    public int GetStoryLevelBestScore(GameMechanic mechanic, int level)
    {
        return PlayerPrefs.GetInt(mechanic.ToString() + "_storyLevelBestScore" + level, 0);
    }

    public void ClearMechanicData()
    {
        // Also removes the remove-ads purchase flag. Per-mechanic current story level and unlock
        // status keys are left untouched.
        PlayerPrefs.DeleteKey("REMOVE_ADS_KEY");

        for (int mechanicIdx = 1; mechanicIdx <= 7; mechanicIdx++)
        {
            GameMechanic mechanic = (GameMechanic)mechanicIdx;
            // Scans 160 levels per mechanic (200 for Classic). A level reading -1 keeps its keys,
            // so only levels that read back some other value have their score, rule and star keys
            // deleted.
            int levelBase = 160;
            if (mechanic == GameMechanic.Classic)
            {
                levelBase = 200;
            }

            for (int lv = 1; lv <= levelBase; lv++)
            {
                int star = GetStarStoryLevel(mechanic, lv);
                if (star == -1) continue; // Is not existed!
                PlayerPrefs.DeleteKey(mechanic.ToString() + "_storyLevelBestScore" + lv);
                PlayerPrefs.DeleteKey(mechanic.ToString() + "_storyLevelRule" + lv);
                PlayerPrefs.DeleteKey(mechanic.ToString() + "_starLevel" + lv);
            }
        }
    }

    public int StarNumberToUnlockMechanic(GameMechanic mechanic)
    {
        MechanicInfo info = MechanicInfo.GetMechanicInfo(mechanic);
        return info.starUnlock;
    }
    /// <summary>
    /// A premium purchase unlocks every mechanic. Otherwise a stored unlock flag wins. Failing
    /// that, the mechanic unlocks once TotalStars reaches its starUnlock, which needs that
    /// mechanic's info saved through MechanicInfo.SaveLocal.
    /// </summary>
    public bool UnlockStatusOfMechanic(GameMechanic mechanic)
    {
        if (BoughtPremium)
        { 
            return true;
        }
        bool unlockStatus = bool.Parse(PlayerPrefs.GetString("MECHANIC_UNLOCK_STATUS_" + mechanic.ToString(), "false"));
        if (!unlockStatus)
        {
            MechanicInfo info = MechanicInfo.GetMechanicInfo(mechanic);
            Debug.LogError("UnlockStatusOfMechanic ==> " + info.ToString());
            return (TotalStars >= info.starUnlock);
        }
        return unlockStatus;
    }

    /// <summary>
    /// This is for granting Paitner to play the mechanic!
    /// </summary>
    /// <param name="mechanic"></param>
    /// <param name="unlock"></param>
    public void SaveUnlockStatusOfMechanic(GameMechanic mechanic, bool unlock)
    {
        PlayerPrefs.SetString("MECHANIC_UNLOCK_STATUS_" + mechanic.ToString(), unlock.ToString());
        PlayerPrefs.Save();
    }

    //------for game play--------
    public int LevelNumberOfCurMechanic
    {
        get
        {
            // Picks the level cap from MechanicSheetManager: a separate constant for Classic, and
            // a shared one for all other mechanics.
            int levelBase = MechanicSheetManager.MAX_LEVEL_FOR_NORMAL_MECHANIC;
            if (curMechanic == GameMechanic.Classic)
            {
                levelBase = MechanicSheetManager.MAX_LEVEL_FOR_CLASSIC_MECHANIC;
            }

            return levelBase;
        }
    }


    public int PlayedLevelNumberOfMechanic(GameMechanic mechanic)
    {
        int level = 1;
        // Counts up from level 1 while each level has at least one star, and returns the first
        // level without one. For example, stars 3 and 2 on levels 1 and 2, with level 3 at 0 or
        // locked, returns 3. A mechanic with no stars returns 1.
        while (true)
        {
            if (GetStarStoryLevel(mechanic, level) > 0)
            {
                level++;
            }
            else
            {
                break;
            }
        }
        Debug.LogError("PlayedLevelOfMechanic " + mechanic.ToString() + " : " + level);
        return level;
    }

    public bool CanPlayRandomMode
    {
        get
        {
            // Random mode opens only after level 160 of SlotWheel has at least one star.
            int star = GetStarStoryLevel(GameMechanic.SlotWheel, 160);
            return (star > 0);
        }
    }

    public void SetupLevelForRandomMode()
    {
        PlayingRandomMode = true;
        gameplayLevelCount = 0;

        // Random mode only draws from these five mechanic IDs.
        int[] mechanicArr = { 1, 3, 4, 6, 7 };

        int randomMechanicID = UnityEngine.Random.Range(0, mechanicArr.Length);

        curMechanic = (GameMechanic)mechanicArr[randomMechanicID];
        // curMechanic must be assigned first, because LevelNumberOfCurMechanic depends on it.
        // Range with integer arguments excludes its maximum, so +1 makes the last level reachable.
        int levelIdx = UnityEngine.Random.Range(1, LevelNumberOfCurMechanic + 1);
        curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(levelIdx);
        curLevelMechanicRecord = ConfigManager.configMechanic.GetConfigMechanicByID(levelIdx);
        curLevelChoose = levelIdx;

        // Switches to the empty view first and loads the "Play" scene only in its completion
        // callback, after all level fields are set.
        ViewManager.SwitchView(ViewIndex.EmptyView, () =>
        {
            TransitionManager.Instance.LoadScene("Play");
        });
    }

    public void LoadPlayLevelOfMechanic(GameMechanic mechanic)
    {
        // Resumes at the first level without stars.
        gameplayLevelCount = PlayedLevelNumberOfMechanic(mechanic);

        Debug.LogError("-----> curLevel of mechanic " + mechanic.ToString() + " : " + gameplayLevelCount);

        int baseNum = MechanicSheetManager.MAX_LEVEL_FOR_NORMAL_MECHANIC;

        if (mechanic == GameMechanic.Classic)
        {
            baseNum = MechanicSheetManager.MAX_LEVEL_FOR_CLASSIC_MECHANIC;
        }

        int levelID = gameplayLevelCount;

        // After every level of the mechanic has stars, the count passes the cap, and a random
        // level from 1 to the cap is replayed instead.
        if (levelID > baseNum)
        {
            levelID = UnityEngine.Random.Range(1, baseNum + 1);
        }

        curMechanic = mechanic;
        curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(levelID);
        curLevelMechanicRecord = ConfigManager.configMechanic.GetConfigMechanicByID(levelID);
        curLevelChoose = levelID;

        ViewManager.SwitchView(ViewIndex.EmptyView, () =>
        {
            TransitionManager.Instance.LoadScene("Play");
        });
    }

    public void SetupNextLevelForCurrentMechanic()
    {
        // Moves to the next level and applies the same cap-then-random rule as
        // LoadPlayLevelOfMechanic. Unlike that method, it loads no scene, so the caller must start
        // the level.
        gameplayLevelCount += 1;
        int levelID = gameplayLevelCount;

        if (levelID > LevelNumberOfCurMechanic)
        {
            levelID = UnityEngine.Random.Range(1, LevelNumberOfCurMechanic + 1);
        }

        curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(levelID);
        curLevelMechanicRecord = ConfigManager.configMechanic.GetConfigMechanicByID(levelID);
        curLevelChoose = levelID;
    }

    void LoadTextEffect()
    {
        // The null check keeps this to one load. A second pass would call Add with existing keys,
        // and Dictionary.Add throws on duplicate keys.
        if (dicTextEffect != null)
        {
            return;
        }

        dicTextEffect = new Dictionary<string, GameObject>();

        dicTextEffect.Add(CandyTextEffect.Genius.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_genius"));
        dicTextEffect.Add(CandyTextEffect.Fantastis.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_fantastic"));
        dicTextEffect.Add(CandyTextEffect.Super.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_super"));
        dicTextEffect.Add(CandyTextEffect.Nice.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_nice"));
        dicTextEffect.Add(CandyTextEffect.PortalCleared.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_portal-cleared"));

        dicTextEffect.Add(CandyTextEffect.PetFeed.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_pet-fed"));
        dicTextEffect.Add(CandyTextEffect.BubbleCleared.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_bubble-cleared"));
        dicTextEffect.Add(CandyTextEffect.TreasureFound.ToString(), Resources.Load<GameObject>("Prefabs/Effect/treasure-found"));

        dicTextEffect.Add(CandyTextEffect.MagicGlobeCleared.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_magic-globe-cleared"));
        dicTextEffect.Add(CandyTextEffect.FreezeCandyReveal.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_frezze-candy-reveal"));
        dicTextEffect.Add(CandyTextEffect.CandyFound.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_candy-found"));

        dicTextEffect.Add(CandyTextEffect.WrongBubble.ToString(), Resources.Load<GameObject>("Prefabs/Effect/text_wrong-bubble"));
    }
}
