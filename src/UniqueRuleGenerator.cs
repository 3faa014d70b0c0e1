/*
 * Generates layouts that split a ROW_NUM by ROW_NUM board into ROW_NUM connected groups of ROW_NUM
 * cells, and stores game progress in PlayerPrefs. RunAlgorimth starts a background thread whose
 * depth-first walk visits every cell once; each run of ROW_NUM consecutive cells on the walk
 * becomes one group, so every group is connected. A finished layout becomes a string and is
 * appended to uniqueRules unless that string is already there. ApplyRules stamps the newest layout
 * onto a tile grid and starts the next search, and RunAlgorithmWithSize polls until a layout
 * exists and hands it to DataManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public class UniqueRuleGenerator : Singleton<UniqueRuleGenerator> {

    /// <summary>
    /// Board side, number of groups and cells per group at once; it is static and
    /// RunAlgorithmWithSize overwrites it, so the size changes for every user of the class.
    /// </summary>
    public static int ROW_NUM = 6;
    public static int MAX_VISIBLE_TILE_IN_RULE = 4;

    public  int MAX_VISIBLE_TILE_IN_ROW = 3;
    /// <summary>
    /// Cap on FindNextLocations calls in one attempt; ResetAlgorithm sets the counter back to zero
    /// before each attempt.
    /// </summary>
    public int depthCount = 2000;
    public static int MAX_VISIBLE_TILES = 18;
    public static int MIN_VISIBLE_TILES = 8;
    public static int LEVEL_NUMBER_FOR_A_MODE = 5;

    /// <summary>
    /// PlayerPrefs key names; the level, score and level-config properties below use three of them.
    /// </summary>
    public static string BEST_SCORE_KEY = "BEST_SCORE_KEY";
    public static string CURRENT_LEVEL_KEY = "CURRENT_LEVEL_KEY";
    public static string CURRENT_GEMS_KEY = "CURRENT_GEMS_KEY";
    public static string CURRENT_SCORE_KEY = "CURRENT_SCORE_KEY";
    public static string CURRENT_LEVEL_CONFIG_KEY = "CURRENT_LEVEL_CONFIG_KEY";
    public static string CURRENT_MOVE_KEY = "CURRENT_MOVE_KEY";

    public List<string> uniqueRules;
    /// <summary>
    /// ROW_NUM groups of ROW_NUM cells, filled in walk order; after InitGeneratorAlgorithm, entries
    /// not yet reached hold -1,-1.
    /// </summary>
    private List<List<Location>> currentRule;
    /// <summary>
    /// 0 marks a free cell and 1 a cell already on the current walk.
    /// </summary>
    private List<List<int>> mainBoard;
    private Thread RunAlgorithmThread;

    //Algorithm counts number
    private int recursiveCount = 0;
    /// <summary>
    /// ruleCount is the group being filled and locCount the slot within it; together they say where
    /// the next walk cell goes.
    /// </summary>
    private int ruleCount = 0;
    private int locCount = 0;

    private bool foundSolution = false;
    private int ruleLevel;


    public void ApplyRules(List<List<SudokuTile>> list)
    {
        string rules = uniqueRules[uniqueRules.Count - 1];
        string[] ruleSets = rules.Split('|');
        for (int i = 0; i < ruleSets.Length; i++)
        {
            string[] locs = ruleSets[i].Split('+');
            for (int j = 0; j < locs.Length; j++)
            {
                string[] indexs = locs[j].Split(',');
                int row = int.Parse(indexs[0]);
                int col = int.Parse(indexs[1]);
                // Rows are flipped: with ROW_NUM 6, layout row 0 lands in list[5]. Group i gets
                // UniqueType value i + 1, so the first group is 1.
                list[ROW_NUM -1 - row][col].uniqueType = (UniqueType)(i + 1);
            }
        }
     
        // The next layout is searched for right away, on a new thread, after this one is applied.
        RunAlgorimth();
    }

    // Khoi tao mang mainboard dang so nguyen
    private void ResetMainBoard()
    {
        if (mainBoard == null)
            mainBoard = new List<List<int>>();
        mainBoard.Clear();
        for (int i = 0; i < ROW_NUM; i++)
        {
            var list = new List<int>();
            for (int j = 0; j < ROW_NUM; j++)
            {
                list.Add(0);
            }
            mainBoard.Add(list);
        }
    }

    private void ClearBoardElement(int row, int col)
    {
        mainBoard[row][col] = 0 ;
    }

    private string UniqueRuleToString()
    {
        string uniqueRuleString = string.Empty;
        for (int i = 0; i < ROW_NUM; i++)
        {
            if (i > 0)
                uniqueRuleString += "|";
            for (int j = 0; j < ROW_NUM; j++)
            {
                if (j == 0)
                {
                    // Cells are written as "x,y" joined by '+', and groups are joined by '|', such
                    // as "0,0+1,0+...|..."; this exact string is what the duplicate check
                    // compares.
                    uniqueRuleString += currentRule[i][j].x + "," + currentRule[i][j].y;
                }
                else
                {
                    uniqueRuleString += "+" + currentRule[i][j].x + "," + currentRule[i][j].y;
                }
            }
        }

        Debug.LogError("UniqueRuleToString -----> " + uniqueRuleString);
        return uniqueRuleString;
    }

    private void InitGeneratorAlgorithm()
    {
        // A fresh list drops earlier layouts, so duplicates are only checked against layouts found
        // since the board size last changed.
        uniqueRules = new List<string>();

        currentRule = new List<List<Location>>();
        for (int i = 0; i < ROW_NUM; i++)
        {
            var list = new List<Location>();
            for (int j = 0; j < ROW_NUM; j++)
            {
                Location loc = new Location();
                loc.x = -1;
                loc.y = -1;
                list.Add(loc);
            }
            currentRule.Add(list);
        }

        ResetMainBoard();
    }

    public void ResetAlgorithm()
    {
        ResetMainBoard();
        locCount = 0;
        ruleCount = 0;
        recursiveCount = 0;
        
        foundSolution = false;
    }
 
    public void RunAlgorimth()
    {
        // A search still running shares the board, counters and layouts with the next one, so it
        // ends first.
        if (RunAlgorithmThread != null)
            RunAlgorithmThread.Join();
        if (currentRule == null || currentRule.Count != ROW_NUM)
            InitGeneratorAlgorithm();

        int randomRow = UnityEngine.Random.Range(0, ROW_NUM);
        int randomCol = UnityEngine.Random.Range(0, ROW_NUM);
        ResetAlgorithm();

        Debug.LogError("RunAlgorimth with row: "+ randomRow + " ; col: "+ randomCol );
        RunAlgorithmThread = new Thread(() =>
        {
            FindUniqueRules(randomRow, randomCol);
        });
        RunAlgorithmThread.Start();
    }

    /// <summary>
    /// If the first search fails, it retries from the next diagonal cell (row+1, col-1, wrapping),
    /// stopping after 11 failed retries.
    /// </summary>
    public void FindUniqueRules(int row, int col)
    {
        int retryCount = 0;
        FindNextLocations(row, col);
        Debug.LogError("safasdfasdfsadkfjas;lkdjfl;kasjdfasjdfjas;dlfjas;dlkjf;lasdkjf");
        while (foundSolution == false)
        {
            if (retryCount > 10)
            {
                break;
            }
            // Example with ROW_NUM 6: a start at row 5, col 0 moves to row 0, col 5.
            row += 1;
            if (row == ROW_NUM)
                row = 0;

            col -= 1;
            if ( col < 0)
                col = ROW_NUM - 1;

            // Board and counters start over for each attempt, but uniqueRules keeps earlier
            // layouts, which still count as duplicates.
            ResetAlgorithm();              
            Debug.LogError("------------> Start new  position row: "+ row + " col: "+ col);
            FindNextLocations(row, col);
            Debug.LogError("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            retryCount++;
        }
        Debug.LogError("Finish Thread");
    }

    private bool FindNextLocations(int row, int col)
    {
        recursiveCount += 1;

        // Returning true unwinds every level at once without recording a layout; foundSolution
        // stays false, so FindUniqueRules tries another start cell.
        if (recursiveCount > depthCount)
        {
            Debug.LogError("------------> Start new  position out of recursive");
            return true;
        }
        //Check valid data
        if ( row < 0 || row == ROW_NUM || col < 0 || col == ROW_NUM || mainBoard[row][col] > 0)
            return false;
        // check valid rule
        mainBoard[row][col] = 1; // is visited
        var loc = currentRule[ruleCount][locCount];
        loc.x = row;
        loc.y = col;
        currentRule[ruleCount][locCount] = loc;
        locCount += 1;
        // Example with ROW_NUM 6: placing the sixth cell of a group moves on to the next group at
        // slot 0, but after the last group locCount stays at 6 and ruleCount reaches 6.
        if (locCount == ROW_NUM)
        {
            ruleCount += 1;
            if (ruleCount < ROW_NUM)
                locCount = 0;
        }
        if (ruleCount == ROW_NUM)
        {
            string ruleStr = UniqueRuleToString();

            if (uniqueRules.Contains(ruleStr) == true)
            {
                Debug.LogError("----------> Found duplicated rule");

                foundSolution = false;

                // Both counters step back to the last slot, 5 and 5 with ROW_NUM 6, so the
                // caller's backtracking stays in step as the walk tries other directions from the
                // previous cell.
                locCount --;
                ruleCount --;

                ClearBoardElement(row, col);
                return false;
            }
         
            Debug.LogError("----------> Found new rule");

            uniqueRules.Add(ruleStr);

            foundSolution = true;

            return true;
        }

        // Visit top
        if  (FindNextLocations(row + 1, col))
            return true;
        // Visit right
        if (FindNextLocations(row, col+1))
            return true;
        // Visit bottom
        if (FindNextLocations(row - 1, col))
            return true;
        // Visit left
        if (FindNextLocations(row, col - 1))
            return true;

        // All four neighbours, tried as row+1, col+1, row-1, col-1, have failed, so the cell is
        // freed and the counters step back one slot; from slot 0 of a later group this means the
        // last slot of the previous group, e.g. ruleCount 1, locCount 0 becomes 0 and 5 with
        // ROW_NUM 6.
        ClearBoardElement(row, col);

        if (locCount > 0)
            locCount--;
        else if (ruleCount > 0)
        {
            ruleCount--;
            locCount = ROW_NUM - 1;
        }
        return false;
    }

    //Save load data
    #region save load data   

    public string CurrentLevelConfigResult
    {
        get
        {
            return PlayerPrefs.GetString(CURRENT_LEVEL_CONFIG_KEY, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(CURRENT_LEVEL_CONFIG_KEY, value);
            PlayerPrefs.Save();
        }
    }

    public int CurrentScore
    {
        get
        {
            return PlayerPrefs.GetInt(CURRENT_SCORE_KEY, 0);
        }
        set
        {
            PlayerPrefs.SetInt(CURRENT_SCORE_KEY, value);
            PlayerPrefs.Save();
        }
    }

    public int CurrentLevel
    {
        get
        {
            return PlayerPrefs.GetInt(CURRENT_LEVEL_KEY, 1);
        }
        set
        {
            PlayerPrefs.SetInt(CURRENT_LEVEL_KEY, value);
            PlayerPrefs.Save();
        }
    }

    public void SaveCurrentLevel(int currentLevel, int score, List<List<SudokuTile>> listConfigTile)
    {
        StringBuilder strConfig = new StringBuilder();
        for (int i = 0; i < ROW_NUM; i++)
        {
            for (int j = 0; j < ROW_NUM; j++)
            {
                // Each cell is saved as row:col:value:uniqueType:isFill, e.g. "0:1:4:2:True", with
                // '|' between cells and none after the last.
                strConfig.Append(i + ":" + j + ":" + listConfigTile[i][j].value + ":" + (int)listConfigTile[i][j].uniqueType + ":" + listConfigTile[i][j].isFill.ToString());
                if (i < ROW_NUM - 1 || j < ROW_NUM - 1)
                    strConfig.Append("|");
            }
        }
        // Each property setter calls PlayerPrefs.Save, so the three values are written one after
        // another.
        CurrentScore = score;
        CurrentLevel = currentLevel;
        CurrentLevelConfigResult = strConfig.ToString();
    }

    public bool ShouldCreateNewLevel()
    {
        bool ret = true;
        if (PlayerPrefs.HasKey(CURRENT_LEVEL_KEY))
        {
            int currentLevel = PlayerPrefs.GetInt(CURRENT_LEVEL_KEY);
            // A new level is needed unless a saved level exists and matches the level DataManager
            // reports as chosen.
            if (SingletonMono<DataManager>.instance.curLevelChoose == currentLevel)
                ret = false;
        }
        return ret;
    }

    public void ApplyRuleForMechanicMode(List<List<SudokuTile>> list, string rule)
    {
        string[] ruleSets = rule.Split('|');
        int length = ruleSets.Length;
        for (int i = 0; i < length; i++)
        {
            string[] locs = ruleSets[i].Split('+');
            for (int j = 0; j < locs.Length; j++)
            {
                string[] indexs = locs[j].Split(',');
                int row = int.Parse(indexs[0]);
                int col = int.Parse(indexs[1]);
                // Unlike ApplyRules, rows are flipped by the number of groups in the string rather
                // than ROW_NUM, and no new search starts.
                list[length - 1 - row][col].uniqueType = (UniqueType)(i + 1);
            }
        }
    }

    public IEnumerator RunAlgorithmWithSize(int level, int boardSize)
    {
        if (RunAlgorithmThread != null)
        {
            // Any running search is stopped before ROW_NUM changes, since the worker reads it;
            // clearing the field means RunAlgorimth does not wait on the stopped thread.
            RunAlgorithmThread.Abort();
            RunAlgorithmThread = null;
        }
        ruleLevel = level;
        ROW_NUM = boardSize;
        // Tinh toan unique rules
        RunAlgorimth();
        yield return new WaitForSeconds(2f);
        // Polls every 2 seconds for as long as uniqueRules stays empty.
        while (!SaveLevelRule())
        {
            yield return new WaitForSeconds(2f);
        }

    }

    private bool SaveLevelRule()
    {
        if (uniqueRules.Count == 0)
            return false;
        string ruleSet = uniqueRules[uniqueRules.Count- 1];

        SingletonMono<DataManager>.instance.SaveStoryLevelRule(SingletonMono<DataManager>.instance.curMechanic, ruleLevel, ruleSet);
        // Clearing empties uniqueRules, which also drops the duplicate history for later searches
        // at this size.
        uniqueRules.Clear();
        return true;
    }

    private void OnDestroy()
    {
        Debug.LogError("ON Destroy");
        // Stops a running search when this object is destroyed.
        if (RunAlgorithmThread != null)
        {
            RunAlgorithmThread.Abort();
            RunAlgorithmThread = null;
        }
    }

    #endregion

}
