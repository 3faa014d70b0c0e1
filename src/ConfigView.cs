/*
 * Level editor for jigsaw sudoku boards. A board of 3 to 6 cells a side is laid out from pooled
 * ConfigTile objects kept in listConfigTile, indexed [x][y]. Each tile holds a region
 * (uniqueType), a value and an isFill flag. Generate hands the regions to JigsawSudoku and copies
 * its solved grid back into the tiles. Save writes each tile as "x:y:value:type:isFill", joined by
 * '|', into a tab-separated level table, and Load parses that same string. Create or Load must run
 * before Clean, Generate or Save, because those work on the tiles the board holds.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using System.IO;
using System.Text;
using UnityEngine;
public class ConfigView : View
{
    [HideInInspector]
    public Position[,] position;
    public Vector2 WHScreen;
    public Vector2 WHTitle;
    [HideInInspector]
    public ConfigTile tileBase;
    public UIInput boardSizeInput;
    public UIInput levelInput;
    public UIInput moveInput;
    public UIInput move3StarInput;
    public UIInput move2StarInput;
    private SpawnPool tilePool;
    public UniqueConfigManager uniqueManager;
    public List<List<ConfigTile>> listConfigTile = new List<List<ConfigTile>>();
    public int deepCout = 1000;
    public JigsawSudoku sudoku;
    public UISprite checkSetting;
    public bool isGenerating;

    /// <summary>
    /// Parses the input on every read and throws if the text is not an integer; OnChangeBoardSize
    /// keeps the text in range.
    /// </summary>
    public int size
    {
        get
        {
            return int.Parse(boardSizeInput.value);
        }
    }
    //==========================================================
    public override void Setup(ViewParams viewParams)
    {

        levelInput.value = ConfigManager.configMap.count.ToString();
        tilePool = PoolManager.Pools["configPool"];
        tileBase = Resources.Load("Prefabs/Config/Tile",typeof(ConfigTile)) as ConfigTile;
        uniqueManager.Init();
    }

    public void OnChangeBoardSize()
    {
        // Sizes above 6 become 6, sizes below 3 become 3, and text that is not a number becomes 6.
        try
        {
            int size = int.Parse(boardSizeInput.value);
            if(size>6)
            {
                boardSizeInput.value = "6";
            }
            else if(size<3)
            {
                boardSizeInput.value = "3";
            }
        }
        catch (Exception)
        {
            boardSizeInput.value = "6";
        }
    }

    public void OnButtonCreateBoard()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // Tile centres are in hundredths of a unit: with tile width 100, screen width 600 and x 0,
        // the centre is (0 + 50 - 300) / 100 = -2.5.
        position = new Position[size, size];
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                position[x, y] = new Position();
                position[x,y].x = (x * WHTitle.x + WHTitle.x / 2 - WHScreen.x / 2) / 100;
                position[x,y].y = (y * WHTitle.y + WHTitle.y / 2 - WHScreen.y / 2) / 100;
            }
        }
        // Shifts the pool by half the unused screen space, so a 4-wide board of 100-unit tiles on
        // a 600-unit screen gets an x offset of (600 - 400) / 2 = 100.
        tilePool.transform.localPosition = new Vector3((WHScreen.x - (size * WHTitle.x)) / 2, (WHScreen.y - (size * WHTitle.y)) / 2, 0);
        tilePool.DespawnAll();
        CreateBoard();
        // Region counts are reset after the new tiles exist, so a following Load can count regions
        // from zero.
        uniqueManager.ResetData(size);
    }

    public void OnButtonClean()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        uniqueManager.ResetData(size);
        for (int i = 0; i < listConfigTile.Count; i++)
        {
            for (int j = 0; j < listConfigTile[i].Count; j++)
            {
                listConfigTile[i][j].uniqueType = UniqueType.None;
                listConfigTile[i][j].value = 0;
                listConfigTile[i][j].isFill = false;
            }
        }
    }

    public void OnButtonLoad()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        int id = int.Parse(levelInput.value);
        // An id past the stored count gives an empty board of the current size, not an error.
        if (id <= ConfigManager.configMap.count)
        {
            ConfigMapRecord map = ConfigManager.configMap.GetConfigBoardRecordByID(id);
            boardSizeInput.value = map.size.ToString();
            // Rebuilding the board first resizes listConfigTile to the record's size before the
            // indices in the string are used.
            OnButtonCreateBoard();
            string[] listTmp = map.configStringResult.Split('|');
            for (int i = 0; i < listTmp.Length; i++)
            {
                // Fields are x, y, value, region number, isFill; for example "0:1:3:2:True" gives
                // tile [0][1] value 3, region 2, filled.
                string[] tmp = listTmp[i].Split(':');
                listConfigTile[int.Parse(tmp[0])][int.Parse(tmp[1])].uniqueType = (UniqueType)int.Parse(tmp[3]);
                uniqueManager.AddCountUnique(listConfigTile[int.Parse(tmp[0])][int.Parse(tmp[1])].uniqueType);
                listConfigTile[int.Parse(tmp[0])][int.Parse(tmp[1])].value = int.Parse(tmp[2]);
                listConfigTile[int.Parse(tmp[0])][int.Parse(tmp[1])].isFill = bool.Parse(tmp[4]);
            }
        }
        else
        {
            OnButtonCreateBoard();
        }
    }

    public void OnButtonClose()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        ViewManager.SwitchView(ViewIndex.HomeView);
    }

    public void OnChangeLevelInput()
    {
        try
        {
            int level = int.Parse(levelInput.value);
            // Level ids run from 0 to one past the stored count; anything else, or text that is
            // not a number, becomes the next free id, e.g. 21 when 20 levels exist.
            if (level < 0 || level > ConfigManager.configMap.count + 1)
            {
                levelInput.value = (ConfigManager.configMap.count + 1).ToString();
            }
        }
        catch (Exception)
        {
            levelInput.value = (ConfigManager.configMap.count + 1).ToString();
        }
    }

    public void OnChangeMoveInput()
    {
        try
        {
            // The value is parsed only to check it; text that is not an integer is replaced by 10.
            int move = int.Parse(moveInput.value);
        }
        catch (Exception)
        {
            moveInput.value = "10";
        }
    }

    public void OnChangeMove3StarInput()
    {
        try
        {
            int move = int.Parse(move3StarInput.value);
        }
        catch (Exception)
        {
            move3StarInput.value = "10";
        }
    }

    public void OnChangeMove2StarInput()
    {
        try
        {
            int move = int.Parse(move2StarInput.value);
        }
        catch (Exception)
        {
            move2StarInput.value = "10";
        }
    }

    public void OnButtonSave()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // Saving needs every tile to hold a non-zero value, which in practice means a finished
        // Generate.
        if (IsReadySave())
        {
            string path = "Config/ConfigBoard";
            // The PlayerPrefs copy is read first; only when it is empty is the streaming-assets
            // file read and then cached.
            string content = PlayerPrefs.GetString(path, string.Empty);
            try
            {
                ConfigMap mapTmp = new ConfigMap();
                if (string.IsNullOrEmpty(content))
                {
                    content = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, path + ".txt"));
                    PlayerPrefs.SetString(path, content);
                }
                mapTmp.BeginLoadAppend();
                mapTmp.LoadFromString(content);
                mapTmp.EndLoadAppend();
                int level = int.Parse(levelInput.value);
                // The edited level replaces the stored record of its id, or is added; every record
                // is then written back with all its columns.
                mapTmp.records.RemoveAll(rec => rec.id == level);
                mapTmp.records.Add(new ConfigMapRecord { id = level, size = size.ToString(), scale = 1, move = int.Parse(moveInput.value), move3Star = int.Parse(move3StarInput.value), move2Star = int.Parse(move2StarInput.value), configStringResult = JigsawToConfigFormat() });
                StringBuilder sbTmp = new StringBuilder();
                sbTmp.AppendLine("id\tsize\tscale\tmove\tmove3Star\tmove2Star\tconfigStringResult");
                foreach (var rec in mapTmp.records)
                {
                    sbTmp.AppendLine(string.Join("\t", new object[] { rec.id, rec.size, rec.scale, rec.move, rec.move3Star, rec.move2Star, rec.configStringResult, rec.nextSize, rec.hintNum, rec.classicMode }));
                }
                // The table goes both to the file and to PlayerPrefs, and ConfigManager is
                // reloaded so the next Load sees the new level.
                File.WriteAllText(Path.Combine(Application.streamingAssetsPath, path + ".txt"), sbTmp.ToString());
                PlayerPrefs.SetString(path, sbTmp.ToString());
                Singleton<ConfigManager>.instance.Reload();
                SingletonMono<Client>.instance.UpdateConfigLevelMapToServer(level);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("SAve config failed. " + e.ToString());
            }
        }
        else
        {
            DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam("Please press generate and wait result!", null));
        }
    }

    public string JigsawToConfigFormat()
    {
        StringBuilder sbReturn = new StringBuilder();
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                sbReturn.Append(i + ":" + j + ":" + listConfigTile[i][j].value+":"+(int)listConfigTile[i][j].uniqueType+":"+listConfigTile[i][j].isFill.ToString());
                // A '|' follows every cell except the last: a 3-wide board gives 9 entries and 8
                // separators.
                if (i < size - 1 || j < size - 1)
                {
                    sbReturn.Append("|");
                }
            }
        }
        return sbReturn.ToString();
    }

    public void OnButtonCleanContent()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        for (int i = 0; i < listConfigTile.Count; i++)
        {
            for (int j = 0; j < listConfigTile[i].Count; j++)
            {
                listConfigTile[i][j].value = 0;
                listConfigTile[i][j].isFill = false;
            }
        }
    }

    public void OnButtonGenerate()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        if (IsReadyGenerate() && !isGenerating)
        {
            isGenerating = true;
            // Values are cleared first, so every cell handed to JigsawSudoku below is 0 and the
            // solver fills the whole grid.
            OnButtonCleanContent();
            List<List<int>> listTmp = new List<List<int>>();
            for (int i = 0; i < listConfigTile.Count; i++)
            {
                List<int> inlist = new List<int>();
                for (int j = 0; j < listConfigTile[i].Count; j++)
                {
                    try
                    {
                        int numberTmp = listConfigTile[i][j].value;
                        if (numberTmp > 0 && numberTmp <= size)
                        {
                            inlist.Add(numberTmp);
                        }
                        else
                        {
                            inlist.Add(0);
                        }
                    }
                    catch (Exception)
                    {
                        inlist.Add(0);
                    }
                }
                if (inlist.Count > 0)
                {
                    listTmp.Add(inlist);
                }
            }

            sudoku = new JigsawSudoku(listTmp);
            // One location list is added per region number 1 to 6; on smaller boards the higher
            // numbers give empty lists.
            for (int k = 1; k <= 6; k++)
            {
                List<Location> inlist = new List<Location>();
                for (int i = 0; i < listConfigTile.Count; i++)
                {
                    for (int j = 0; j < listConfigTile[i].Count; j++)
                    {
                        if ((int)listConfigTile[i][j].uniqueType == k)
                        {
                            inlist.Add(listConfigTile[i][j].location);
                        }
                    }
                }
                sudoku.AddUniqueRule(inlist);
            }
            // deepCout is passed to the solver before it picks its random base and runs Generate.
            sudoku.SetDeepCout(deepCout);
            sudoku.ChooseAndRamdomUniqueBase();
            if (sudoku.Generate())
            {
                ShowResultGenereate();
            }
            else
            {
                DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam("Generate no result please try again!", null));
            }
            // The flag is cleared after the solver returns, whether or not it found a result.
            isGenerating = false;
        }
        else
        {
            DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam("Please Fill Full Unique before generate!", null));
        }
    }

    private ConfigTile SpawnTile(UniqueType type)
    {
        ConfigTile tile = tilePool.Spawn(tileBase.transform).GetComponent<ConfigTile>();
        // The tile's background sprite is looked up by the enum member's name, such as "None".
        tile.background.spriteName = type.ToString();
        return tile;
    }

    private void Despawn(Transform transform)
    {
        tilePool.Despawn(transform);
    }

    public void CreateBoard()
    {
        listConfigTile.Clear();
        for (int i = 0; i < size; i++)
        {
            List<ConfigTile> listConfigTileTmp = new List<ConfigTile>();
            for (int j = 0; j < size; j++)
            {
                ConfigTile tile = SpawnTile(UniqueType.None);
                // Scales the hundredth-unit positions back by 100 and puts tiles at z -150 inside
                // the pool.
                tile.transform.localPosition = new Vector3(position[i, j].x, position[i, j].y, -1.5f) * 100;
                // Tile names follow the "x:y" order used by the saved string.
                tile.name = i + ":" + j;
                tile.Setup(this, new Location() { x = i, y = j });
                tile.value = 0;
                tile.isFill = false;
                tile.uniqueType = UniqueType.None;
                listConfigTileTmp.Add(tile);
            }
            listConfigTile.Add(listConfigTileTmp);
        }
    }

    public void ShowResultGenereate()
    {
        // Copies the solver result with the same [x][y] indexing as listConfigTile.
        for (int i = 0; i < sudoku.result.Count; i++)
        {
            for (int j = 0; j < sudoku.result[i].Count; j++)
            {
                listConfigTile[i][j].value = sudoku.result[i][j];
            }
        }
    }

    public void OnButtonShow()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        if (checkSetting.gameObject.activeSelf)
        {
            checkSetting.gameObject.SetActive(false);
        }
        else
        {
            checkSetting.gameObject.SetActive(true);
        }
    }

    public bool isSetShowSetting
    {
        get
        {
            return checkSetting.gameObject.activeSelf;
        }
    }

    public bool IsReadyGenerate()
    {
        // With no tiles at all, nothing fails the check and this returns true.
        for (int i = 0; i < listConfigTile.Count; i++)
        {
            for (int j = 0; j < listConfigTile[i].Count; j++)
            {
                if (listConfigTile[i][j].uniqueType == UniqueType.None)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool IsReadySave()
    {
        // Unlike IsReadyGenerate, an empty board is refused here.
        if (listConfigTile.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < listConfigTile.Count; i++)
        {
            for (int j = 0; j < listConfigTile[i].Count; j++)
            {
                if (listConfigTile[i][j].value == 0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override void WalkedOut()
    {
        // Slides the view 1000 units left over 0.4 seconds with linear easing.
        iTween.MoveTo(gameObject,
            iTween.Hash("y", 0, "x", -1000, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.linear)
            );
    }
}
