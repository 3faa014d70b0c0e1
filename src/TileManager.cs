/*
 * Builds and runs the puzzle board. Init loads prefab and sprite tables from Resources and makes
 * one ResultTile per cell, either from a fixed tutorial string or from a grid made by
 * JigsawSudoku. Start then spawns a Civilization piece for every cell, moves the pre-filled pieces
 * onto the board and adds the supports and obstacles that the level's mechanic record asks for.
 * Cell queries, rule checks and scoring all read the shared resulltData list. The line checks in
 * CheckForCompleteRule index into that list directly, so they rely on its x-major order. Completed
 * colour groups and lines, and early solves, become scores and timed effects, and the board stays
 * locked while combo effects play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manager về mảng các tile trên bàn cờ,clear board sau mỗi ván để chuẩn bị ván mới
/// </summary>
public class TileManager : SingletonMono<TileManager>
{

    private Vector2 WH;
    /// <summary>
    /// Civilization prefab per civilization type, cloned by both CreateCivic overloads. Asking for
    /// a type that Init did not add throws KeyNotFoundException.
    /// </summary>
    private Dictionary<CiviType, Civilization> dicFood = new Dictionary<CiviType, Civilization>();
    /// <summary>
    /// Background sprite per civilization type. GetBackgroundOfUniqueGroup reads it with a group
    /// number cast to CiviType, so group numbers and CiviType values share one key space here.
    /// </summary>
    private Dictionary<CiviType, Sprite> dicSpriteTextureForFood = new Dictionary<CiviType, Sprite>();
    /// <summary>
    /// Support prefabs keyed by type and cloned by CreateSupport. The key names and the resource
    /// file names do not always match, for example Flag loads the MagicGlobe prefab.
    /// </summary>
    private Dictionary<SupportType, Tile> dicSuppport = new Dictionary<SupportType, Tile>();
    private Dictionary<CiviType, Sprite> dicFlagSprite = new Dictionary<CiviType, Sprite>();
    private Dictionary<ObstacleType, Tile> dicObstacle = new Dictionary<ObstacleType, Tile>();
    private Dictionary<CiviType, Sprite> dicIconSprite = new Dictionary<CiviType, Sprite>();
    /// <summary>
    /// Sprites keyed by their resource name. GetNumberSprite reads them back with the same string,
    /// such as "ice_step3" or "globe_distance_2".
    /// </summary>
    private Dictionary<string, Sprite> dicNumberSprite = new Dictionary<string, Sprite>();

    /// <summary>
    /// One ResultTile per board cell. When LoadNextLevel or the tutorial string builds it, the list
    /// is in x-major order (x outer, y inner), and the index arithmetic in CheckForCompleteRule
    /// depends on that order.
    /// </summary>
    public List<ResultTile> resulltData;
    /// <summary>
    /// Pieces created for cells that start unfilled. CreateBoard parks them at positionOut, and
    /// GetFoodFromListNotCorrect hands them out by type.
    /// </summary>
    public List<Civilization> listFoodNotCorrect = new List<Civilization>();
    private float scale;
    /// <summary>
    /// Local position above the board where CreateBoard parks every new piece until it is moved
    /// into place.
    /// </summary>
    public static Vector3 positionOut = new Vector3(0, 10, 0);
    public CiviType curCiviTypeChoose = CiviType.None;
    private List<int> shuffe = new List<int> { 1, 2, 3, 4, 5, 6 };
    /// <summary>
    /// Every support the setup coroutines create. IsTileReference, UpdateIceSupports and any other
    /// reader see supports only after each coroutine step has added them.
    /// </summary>
    public List<Support> listSupport = new List<Support>();
    /// <summary>
    /// Every obstacle SetupObstacleMechanic creates. PlaySkillObstacle and IsTileReference walk
    /// this list.
    /// </summary>
    public List<Obstacle> listObstacle = new List<Obstacle>();
    public bool isSelect;
    private Civilization curFoodDrag;

    public void Init()
    {
        // Resources.Load returns null when no asset matches the path. A missing prefab therefore
        // only fails later, when CreateCivic tries to instantiate it.
        dicFood.Add(CiviType.Japan, Resources.Load("Prefabs/Civilization/Spine/Japan", typeof(Civilization)) as Civilization);
        dicFood.Add(CiviType.Persian, Resources.Load("Prefabs/Civilization/Spine/Persian", typeof(Civilization)) as Civilization);
        dicFood.Add(CiviType.Mayan, Resources.Load("Prefabs/Civilization/Spine/Mayan", typeof(Civilization)) as Civilization);
        dicFood.Add(CiviType.Egyptian, Resources.Load("Prefabs/Civilization/Spine/Egyptian", typeof(Civilization)) as Civilization);
        dicFood.Add(CiviType.Roman, Resources.Load("Prefabs/Civilization/Spine/Roman", typeof(Civilization)) as Civilization);
        dicFood.Add(CiviType.China, Resources.Load("Prefabs/Civilization/Spine/China", typeof(Civilization)) as Civilization);

        // The keys are civilization types, but the file names come from UniqueType colour names.
        // This ties each civilization to one colour, for example Japan to the Orange texture.
        dicSpriteTextureForFood.Add(CiviType.Japan, Resources.Load<Sprite>("NewTexture/" + UniqueType.Orange));
        dicSpriteTextureForFood.Add(CiviType.Persian, Resources.Load<Sprite>("NewTexture/" + UniqueType.Green));
        dicSpriteTextureForFood.Add(CiviType.Mayan, Resources.Load<Sprite>("NewTexture/" + UniqueType.Blue));
        dicSpriteTextureForFood.Add(CiviType.Egyptian, Resources.Load<Sprite>("NewTexture/" + UniqueType.Yellow));
        dicSpriteTextureForFood.Add(CiviType.Roman, Resources.Load<Sprite>("NewTexture/" + UniqueType.Purple));
        dicSpriteTextureForFood.Add(CiviType.China, Resources.Load<Sprite>("NewTexture/" + UniqueType.Red));

        dicSuppport.Add(SupportType.Portal, Resources.Load<Tile>("Prefabs/Support/Portal"));
        dicSuppport.Add(SupportType.Flag, Resources.Load<Tile>("Prefabs/Support/MagicGlobe"));
        dicSuppport.Add(SupportType.Tacke, Resources.Load<Tile>("Prefabs/Support/SweetToothSupport"));
        dicSuppport.Add(SupportType.MagicBubble, Resources.Load<Tile>("Prefabs/Support/MagicBubble"));
        dicSuppport.Add(SupportType.SupperPortal, Resources.Load<Tile>("Prefabs/Support/sSuperPortal"));
        dicSuppport.Add(SupportType.PirateWitch, Resources.Load<Tile>("Prefabs/Support/PirateWitch"));
        dicSuppport.Add(SupportType.SlotWheel2, Resources.Load<Tile>("Prefabs/Support/SlotWheel2"));
        dicSuppport.Add(SupportType.SlotWheel3, Resources.Load<Tile>("Prefabs/Support/SlotWheel3"));
        dicSuppport.Add(SupportType.IceSupport, Resources.Load<Tile>("Prefabs/Support/sIceSupport"));

        // Icon file names are the enum name followed by "Icon", so CiviType.Roman loads
        // "NewTexture/RomanIcon".
        dicIconSprite.Add(CiviType.Japan, Resources.Load<Sprite>("NewTexture/" + CiviType.Japan + "Icon"));
        dicIconSprite.Add(CiviType.Persian, Resources.Load<Sprite>("NewTexture/" + CiviType.Persian + "Icon"));
        dicIconSprite.Add(CiviType.Mayan, Resources.Load<Sprite>("NewTexture/" + CiviType.Mayan + "Icon"));
        dicIconSprite.Add(CiviType.Egyptian, Resources.Load<Sprite>("NewTexture/" + CiviType.Egyptian + "Icon"));
        dicIconSprite.Add(CiviType.Roman, Resources.Load<Sprite>("NewTexture/" + CiviType.Roman + "Icon"));
        dicIconSprite.Add(CiviType.China, Resources.Load<Sprite>("NewTexture/" + CiviType.China + "Icon"));

        dicNumberSprite.Add("globe_distance_1", Resources.Load<Sprite>("NewTexture/globe_distance_1"));
        dicNumberSprite.Add("globe_distance_2", Resources.Load<Sprite>("NewTexture/globe_distance_2"));
        dicNumberSprite.Add("globe_distance_3", Resources.Load<Sprite>("NewTexture/globe_distance_3"));
        dicNumberSprite.Add("globe_distance_4", Resources.Load<Sprite>("NewTexture/globe_distance_4"));
        dicNumberSprite.Add("globe_distance_5", Resources.Load<Sprite>("NewTexture/globe_distance_5"));

        dicNumberSprite.Add("ice_step1", Resources.Load<Sprite>("NewTexture/ice_step1"));
        dicNumberSprite.Add("ice_step2", Resources.Load<Sprite>("NewTexture/ice_step2"));
        dicNumberSprite.Add("ice_step3", Resources.Load<Sprite>("NewTexture/ice_step3"));
        dicNumberSprite.Add("ice_step4", Resources.Load<Sprite>("NewTexture/ice_step4"));
        dicNumberSprite.Add("ice_step5", Resources.Load<Sprite>("NewTexture/ice_step5"));


        dicObstacle.Add(ObstacleType.OldWitch, Resources.Load<Tile>("Prefabs/Obstacle/OldWitch"));
        dicObstacle.Add(ObstacleType.OldWomanWitch, Resources.Load<Tile>("Prefabs/Obstacle/OldWomanWitch"));

        // The tutorial uses a fixed 3 by 3 layout. Every other mechanic clears the board and
        // builds a fresh grid through LoadNextLevel.
        if (DataManager.instance.curMechanic == GameMechanic.Tutorial)
        {
            // Each '|' entry reads x:y:civilization:group:filled. For example, "0:1:1:3:True" is
            // the cell at (0,1) whose answer is civilization 1, which lies in group 3 and starts
            // filled.
            resulltData = CreateGridFromString("0:0:2:3:False|0:1:1:3:True|0:2:3:1:True|1:0:1:2:True|1:1:3:3:False|1:2:2:1:False|2:0:3:2:False|2:1:2:2:True|2:2:1:1:False"); //test rule
        }
        else
        {
            resulltData = LoadNextLevel();
        }
    }
    // Use this for initialization
    void Start()
    {
        // The board's own Init runs only when the in-game UI exists. The scale below is applied
        // either way.
        if (GUIManager.instance.inGameUI != null)
        {
            GameManager.instance.board.Init();
        }

        // CreateBoard reads resulltData, which Init assigns, so Init has to have run before this
        // Start.
        CreateBoard();
        // Both coroutines start in the same frame. DecorateBoard waits 0.1 seconds before moving
        // pieces, and SetUpMechanic spaces its batches with short waits of its own.
        StartCoroutine(SetUpMechanic());
        StartCoroutine(DecorateBoard());
        //scale the board to fit the screen
        GameManager.instance.board.transform.localScale = Vector3.one * GUIManager.screenScale;
    }

    #region Utilities for raycast detect and load level
    /// <summary>
    /// Raycast to select the tile name
    /// </summary>
    private Location RaycastAndGetLocation(Vector3 position)
    {
        // A ray with zero direction only tests the point itself, so the hit is whichever 2D
        // collider lies under the given position.
        RaycastHit2D hit = Physics2D.Raycast((Vector2)position, Vector2.zero);
        // the ray hit
        if (hit)
        {
            Transform hitObject = hit.transform;
            return GetLocationFromHitName(hitObject.name);
        }

        // (-1,-1) signals a miss. The cells built here use coordinates from 0 up to the board size
        // minus one, so no cell has this location.
        return new Location { x = -1, y = -1 };
    }

    private Location GetLocationFromHitName(string name)
    {
        // The object name must be "x-y", so "2-1" gives x 2 and y 1. A name without a dash, or
        // with non-numeric parts, makes the array index or int.Parse throw.
        string[] strs = name.Split('-');
        int x = int.Parse(strs[0]);
        int y = int.Parse(strs[1]);
        return new Location { x = x, y = y };
    }

    public List<ResultTile> CreateGridFromString(string configResult)
    {
        Debug.LogError("current level config ---> " + configResult);
        ResultTile tilePreFab = Resources.Load("Prefabs/Other/BgFixConfig1", typeof(ResultTile)) as ResultTile;
        List<ResultTile> listTile = new List<ResultTile>();
        string[] listTileConfig = configResult.Split('|');
        for (int i = 0; i < listTileConfig.Length; i++)
        {
            string[] tileConfigArray = listTileConfig[i].Split(':');
            // Each cell clones the same BgFixConfig1 prefab that LoadNextLevel uses and becomes a
            // child of this object, so ClearBoard removes it later.
            ResultTile tile = Instantiate(tilePreFab);
            tile.transform.parent = transform;
            // The fourth field goes into the Setup slot that LoadNextLevel fills with the group
            // number, and the third field is cast straight to CiviType. bool.Parse accepts "True"
            // or "False" in any letter case and throws on anything else.
            tile.Setup(new Location { x = int.Parse(tileConfigArray[0]), y = int.Parse(tileConfigArray[1]) }, int.Parse(tileConfigArray[3]), (CiviType)(int.Parse(tileConfigArray[2])), bool.Parse(tileConfigArray[4]));
            listTile.Add(tile);
        }
        Debug.Log("--------------> LOAD CURRENT LEVEL CONFIG DONE!!!");
        return listTile;
    }

    #endregion

    #region CreateBoard

    /// <summary>
    /// Spawns one piece per cell, typed by the cell's answer and parked at positionOut. A
    /// pre-filled cell keeps its piece as civiComplete so DecorateBoard can move it later. Pieces
    /// for the other cells go into listFoodNotCorrect.
    /// </summary>
    private void CreateBoard()
    {
        for (int i = 0; i < resulltData.Count; i++)
        {
            Civilization tile = CreateCivic(resulltData[i].civiTypeResult, resulltData[i].location);
            tile.transform.parent = transform;
            tile.transform.localPosition = positionOut;
            if (resulltData[i].isFill)
            {
                resulltData[i].civiComplete = tile;
            }
            else
            {
                listFoodNotCorrect.Add(tile);
            }
        }
    }

    //sau khi init thìbố trí các food lại vào vị trí đúng trên board
    //đợi 1 chút để các food kịp init xong thì mới di chuyển 
    private IEnumerator DecorateBoard()
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < resulltData.Count; i++)
        {
            if (resulltData[i].isFill)
            {
                Civilization food = resulltData[i].civiComplete;
                // Moves each pre-filled piece to the location CreateCivic gave it through
                // OnCreate. Pieces in listFoodNotCorrect stay parked above the board.
                food.UpdatePosition(food.location, true);
            }
        }
    }
    #endregion

    public void ClearBoard()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during this
        // loop and every child present at the call is removed. Children parented later in the same
        // frame, as LoadNextLevel does right after this call, are not touched.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    #region Các hàm tạo tiles, support, obstacle

    /// <summary>
    /// Creates the food.
    /// </summary>
    /// <returns>The food.</returns>
    /// <param name="foodType">Food type.</param>
    public Civilization CreateCivic(CiviType foodType)
    {
        // Returns the clone at the prefab's own scale, without OnCreate, so it has no board
        // location.
        return Instantiate(dicFood[foodType]);
    }

    public Civilization CreateCivic(CiviType foodType, Location location)
    {
        // Unlike the one-argument overload, this one scales the piece to 0.8 on x and y and hands
        // it its board location through OnCreate.
        Civilization food = Instantiate(dicFood[foodType]);
        food.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        food.OnCreate(location);
        return food;
    }

    private Civilization RandomCivic()
    {
        int randomIndex = Random.Range(0, 2);
        return CreateCivic((CiviType)randomIndex);
    }


    public T CreateSupport<T>(SupportType type) where T : Tile
    {
        // The cast to T throws InvalidCastException if the cloned prefab is not a T. An unknown
        // type throws KeyNotFoundException before that.
        return (T)Instantiate(dicSuppport[type]);
    }

    public T CreateObstacle<T>(ObstacleType type) where T : Tile
    {
        return (T)Instantiate(dicObstacle[type]);
    }

    #endregion

    public void UpdateIceSupports()
    {
        // Unity's overloaded null check also skips supports that have been destroyed but are still
        // in the list. Every other support type is left alone.
        foreach (var support in listSupport)
        {
            if (support == null)
            {
                continue;
            }
            if (support.type == SupportType.IceSupport)
            {
                support.Play();
            }
        }
    }

    #region Mechanic Generator
    /// <summary>
    /// Reads the level's mechanic record. Its portal, iceCube and magicGlobe fields are
    /// comma-separated lists with one "a|b" entry per mechanic, in the order Classic, SweetTooth,
    /// MagicBubble, PirateWitch, SlotWheel. "0|0", the starting value, means there is nothing to
    /// place.
    /// </summary>
    public IEnumerator SetUpMechanic()
    {
        //setUp mechanic level
        if (DataManager.instance.curMechanic != GameMechanic.Tutorial)
        {
            // Each field needs at least as many comma entries as the index the current mechanic
            // uses, up to five for SlotWheel, or the indexing below throws
            // IndexOutOfRangeException.
            string[] portals = DataManager.instance.curLevelMechanicRecord.portal.Split(",".ToCharArray());
            string[] ices = DataManager.instance.curLevelMechanicRecord.iceCube.Split(",".ToCharArray());
            string[] globes = DataManager.instance.curLevelMechanicRecord.magicGlobe.Split(",".ToCharArray());

            string curPortalString = "0|0";
            string curGlobeString = "0|0";
            string curIceString = "0|0";

            switch (DataManager.instance.curMechanic)
            {
                case GameMechanic.Classic:
                    curPortalString = portals[0];
                    curGlobeString = globes[0];
                    curIceString = ices[0];
                    break;
                case GameMechanic.SweetTooth:
                    curPortalString = portals[1];
                    curGlobeString = globes[1];
                    curIceString = ices[1];
                    // sweetTooth is a string compared with "0". Any other value must parse as an
                    // int, which becomes the setup parameter of the single support.
                    if (DataManager.instance.curLevelMechanicRecord.sweetTooth != "0")
                    {
                        int param = int.Parse(DataManager.instance.curLevelMechanicRecord.sweetTooth);
                        StartCoroutine(SetupSupportMechanic(SupportType.Tacke, 1, param));
                    }
                    else
                    {
                        GameManager.instance.ShowDefaultCharacter();
                    }
                    break;
                // MagicBubble sets no globe entry, so curGlobeString keeps "0|0" and no globe is
                // placed. Its character is an obstacle rather than a support.
                case GameMechanic.MagicBubble:
                    curPortalString = portals[2];
                    curIceString = ices[2];
                    if (DataManager.instance.curLevelMechanicRecord.magicBubble > 0)
                    {
                        // Obstacles are created at once inside this coroutine, with no per-item
                        // wait.
                        SetupObstacleMechanic(ObstacleType.OldWitch, 1, DataManager.instance.curLevelMechanicRecord.magicBubble);
                    }
                    else
                    {
                        GameManager.instance.ShowDefaultCharacter();
                    }
                    break;

                case GameMechanic.PirateWitch:
                    curPortalString = portals[3];
                    curGlobeString = globes[3];
                    curIceString = ices[3];
                    if (DataManager.instance.curLevelMechanicRecord.pirateWitch > 0)
                    {
                        StartCoroutine(SetupSupportMechanic(SupportType.PirateWitch, 1, DataManager.instance.curLevelMechanicRecord.pirateWitch));
                    }
                    else
                    {
                        GameManager.instance.ShowDefaultCharacter();
                    }
                    break;

                case GameMechanic.SlotWheel:
                    curPortalString = portals[4];
                    curGlobeString = globes[4];
                    curIceString = ices[4];
                    // Every SlotWheel level has a wheel; slotWheel above 0 picks the three-slot one.
                    if (DataManager.instance.curLevelMechanicRecord.slotWheel > 0)
                    {
                        StartCoroutine(SetupSupportMechanic(SupportType.SlotWheel3, 1, null));
                    }
                    else
                    {
                        StartCoroutine(SetupSupportMechanic(SupportType.SlotWheel2, 1, null));
                    }
                    break;
            }

            // A globe entry is "count|param", so "2|3" places two globes and sets each one up with
            // 3.
            if (curGlobeString != "0|0")
            {
                // The 0.05 second waits stagger the globe, portal and ice batches across frames,
                // after the mechanic's own character has started.
                yield return new WaitForSeconds(0.05f);
                string[] split = curGlobeString.Split('|');
                StartCoroutine(SetupSupportMechanic(SupportType.Flag, int.Parse(split[0]), int.Parse(split[1])));

            }

            if (curPortalString != "0|0")
            {
                yield return new WaitForSeconds(0.05f);
                string[] split = curPortalString.Split('|');
                // The first half picks the portal kind. "1" gives a super portal set up with the
                // second half, "2" gives a super portal plus a plain portal, and any other value
                // gives a plain portal alone, whose second half is ignored.
                if (split[0] == "1")
                {
                    StartCoroutine(SetupSupportMechanic(SupportType.SupperPortal, 1, int.Parse(split[1])));
                }
                else if (split[0] == "2")
                {
                    StartCoroutine(SetupSupportMechanic(SupportType.SupperPortal, 1, int.Parse(split[1])));
                    StartCoroutine(SetupSupportMechanic(SupportType.Portal, 1, null));
                }
                else
                {
                    StartCoroutine(SetupSupportMechanic(SupportType.Portal, 1, null));
                }
            }

            if (curIceString != "0|0")
            {
                yield return new WaitForSeconds(0.05f);
                string[] split = curIceString.Split('|');
                // Both halves of the ice entry are passed on, and each one describes a separate
                // ice support.
                StartCoroutine(SetupIceSupport(split));
            }
        }
        yield return null;
    }

    //setup special for ice support
    public IEnumerator SetupIceSupport(string[] param)
    {
        for (int i = 0; i < param.Length; i++)
        {
            // Each nonzero number spawns one ice support set up with that number. So "0|3" spawns
            // a single ice support with 3, and "2|4" spawns two, set up with 2 and 4.
            int number = int.Parse(param[i]);
            if (number == 0)
            {
                continue;
            }
            Support support = CreateSupport<Support>(SupportType.IceSupport);
            support.Setup(number);
            listSupport.Add(support);
            yield return new WaitForSeconds(0.01f);
        }
    }

    #region Setup mechanic
    /// <summary>
    /// Support will be created base on mechanic.
    /// </summary>
    public IEnumerator SetupSupportMechanic(SupportType type, int number, object param)
    {
        //setup others support
        for (int i = 0; i < number; i++)
        {
            // Each of the `number` supports gets the same param, a boxed int or null, and is added
            // to listSupport before the 0.01 second wait. A count of zero or less creates nothing.
            Support support = CreateSupport<Support>(type);
            support.Setup(param);
            listSupport.Add(support);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Obstacless will be created base on mechanic.
    /// </summary>
    public void SetupObstacleMechanic(ObstacleType type, int number, object param)
    {
        //setup obstacles
        for (int i = 0; i < number; i++)
        {
            Obstacle obscle = CreateObstacle<Obstacle>(type);
            // All obstacles of the batch are made in one frame. Each one is in listObstacle before
            // its Setup runs.
            listObstacle.Add(obscle);
            obscle.Setup(param);
        }
    }

    public void PlaySkillObstacle(ResultTile tileDetect)
    {
        foreach (var obstacle in listObstacle)
        {
            // Every obstacle gets the same tile, in creation order.
            obstacle.PlaySkill(tileDetect);
        }
    }
    #endregion

    #endregion

    #region Get information from Dictionary

    public Sprite GetFlagSprite(CiviType type)
    {
        return dicFlagSprite[type];
    }

    public Sprite GetIconSprite(CiviType type)
    {
        return dicIconSprite[type];
    }

    public Sprite GetNumberSprite(string key)
    {
        return dicNumberSprite[key];
    }

    public Sprite GetBackgroundOfUniqueGroup(int uniqueId)
    {
        // The group number is used directly as a CiviType key. A number outside the six types Init
        // loaded throws KeyNotFoundException.
        return dicSpriteTextureForFood[(CiviType)uniqueId];
    }

    public Civilization GetFoodFromListNotCorrect(CiviType foodType)
    {
        // Returns the first parked piece of that type, or null if there is none. The piece stays
        // in the list, so the caller has to remove it if it should not be handed out again.
        for (int i = 0; i < listFoodNotCorrect.Count; i++)
        {
            if (listFoodNotCorrect[i].foodType == foodType)
            {
                return listFoodNotCorrect[i];
            }
        }
        return null;
    }

    public CiviType RandomCiviType()
    {
        // Integer Random.Range excludes its upper bound, so the value is 1 to 6, matching the six
        // types the tables are loaded with.
        int random = Random.Range(1, 7);
        return (CiviType)random;
    }

    public List<ResultTile> GetResultTileByCiviType(CiviType type)
    {
        // Cells whose answer is this type and that are still unfilled, in board order.
        return resulltData.FindAll(x => x.civiTypeResult == type && !x.isFill);
    }

    public List<ResultTile> GetResultTileEmpty(bool ignoreReference = false)
    {
        if (ignoreReference)
        {
            // With ignoreReference true, a cell only has to be neither filled nor locked. By
            // default, cells that carry a tileReference are left out as well.
            return resulltData.FindAll(x => !x.isFillOrLock);
        }
        else
        {
            return resulltData.FindAll(x => !x.isFillOrLock && !(x.tileReference));
        }
    }

    public List<ResultTile> GetFilledResultTilesByCiviType(CiviType type)
    {
        return resulltData.FindAll(x => x.civiTypeResult == type && x.isFill);
    }

    public ResultTile GetResultTileByLocation(Location location)
    {
        // Linear scan that returns the first cell at the location, or null when no cell matches,
        // for example for the (-1,-1) miss value.
        foreach (ResultTile tile in resulltData)
        {
            if (tile.location.Equal(location))
            {
                return tile;
            }
        }
        return null;
    }

    public ResultTile GetResultTileByLocation(int x, int y)
    {
        foreach (ResultTile tile in resulltData)
        {
            if (tile.location.Equal(x, y))
            {
                return tile;
            }
        }
        return null;
    }

    #endregion

    #region SpecialCheckInGame

    /// <summary>
    /// True when any support or obstacle sits at the location. Supports are checked first, then
    /// obstacles.
    /// </summary>
    public bool IsTileReference(Location location)
    {
        foreach (Support support in listSupport)
        {
            if (support.location.Equal(location))
            {
                return true;
            }
        }

        foreach (Obstacle obstacle in listObstacle)
        {
            if (obstacle.location.Equal(location))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Check Complete Rule

    #region Handle Rules
    /// <summary>
    /// A completed rule only counts for this move if one of its pieces sits at targetLoc, so lines
    /// and groups finished on earlier moves do not score again. Callers only pass filled cells,
    /// whose civiComplete is read here.
    /// </summary>
    private bool CheckIfShouldShowEffectForRule(List<ResultTile> rules, Location targetLoc)
    {
        bool shouldShow = false;
        for (int i = 0; i < rules.Count; ++i)
        {
            Civilization civilTile = rules[i].civiComplete;
            if (civilTile.location.Equal(targetLoc))
            {
                shouldShow = true;
                break;
            }
        }
        return shouldShow;
    }

    /// <summary>
    /// Checks colour groups, first-index lines and second-index lines through the cell just played,
    /// counting at most one of each kind, so the result is 0 to 3. A list is cleared unless its
    /// loop broke on a match. After the three loops, a non-empty list is therefore exactly a
    /// matched rule, which ShowComboMatchedScore relies on.
    /// </summary>
    public int CheckForCompleteRule(Location currentLoc)
    {
        int matchedRuleNum = 0;
        Vector3 effectDisplayPos = Vector3.zero;

        int currentBoardSize = DataManager.instance.currentBoardSize;
        //check color 
        List<ResultTile> colorRuleTiles = new List<ResultTile>();
        // Group ids run from 1 to 6. A group counts as complete when its filled cells number
        // exactly the board size.
        for (int i = 1; i <= 6; ++i)
        {
            for (int j = 0; j < resulltData.Count; j++)
            {
                if (resulltData[j].uniqueID == i)
                {
                    if (resulltData[j].isFill)
                    {
                        colorRuleTiles.Add(resulltData[j]);
                    }
                }
            }
            // Example: on a board of size 4, group 2 has four filled cells and one of them is at
            // currentLoc, so the count goes to 1 and the loop stops, keeping those four cells in
            // the list.
            if (colorRuleTiles.Count == currentBoardSize)
            {
                bool hadColor = CheckIfShouldShowEffectForRule(colorRuleTiles, currentLoc);
                if (hadColor)
                {
                    matchedRuleNum += 1;
                    break;
                }
            }
            colorRuleTiles.Clear();
        }

        //check col
        List<ResultTile> colRuleTiles = new List<ResultTile>();
        for (int i = 0; i < currentBoardSize; ++i)
        {
            for (int j = 0; j < currentBoardSize; ++j)
            {
                // i*size+j keeps x at i and walks y, because resulltData is x-major. With size 3
                // and i = 1 this reads indices 3, 4 and 5, the cells (1,0), (1,1) and (1,2).
                int index = i * currentBoardSize + j;
                if (resulltData[index].isFill)
                {
                    colRuleTiles.Add(resulltData[index]);
                }
            }
            if (colRuleTiles.Count == currentBoardSize)
            {
                bool hadColor = CheckIfShouldShowEffectForRule(colRuleTiles, currentLoc);
                if (hadColor)
                {
                    matchedRuleNum += 1;
                    break;
                }
            }
            colRuleTiles.Clear();
        }

        //check row
        List<ResultTile> rowRuleTiles = new List<ResultTile>();
        for (int i = 0; i < currentBoardSize; ++i)
        {
            for (int j = 0; j < currentBoardSize; ++j)
            {
                // i+j*size keeps y at i and walks x. With size 3 and i = 1 this reads indices 1, 4
                // and 7, the cells (0,1), (1,1) and (2,1).
                int index = i + j * currentBoardSize;
                if (resulltData[index].isFill)
                {
                    rowRuleTiles.Add(resulltData[index]);
                }
            }
            if (rowRuleTiles.Count == currentBoardSize)
            {
                bool hadColor = CheckIfShouldShowEffectForRule(rowRuleTiles, currentLoc);
                if (hadColor)
                {
                    matchedRuleNum += 1;
                    break;
                }
            }
            rowRuleTiles.Clear();
        }

        // show score and effect
        StartCoroutine(ShowComboMatchedScore(matchedRuleNum, colorRuleTiles, colRuleTiles, rowRuleTiles));
        return matchedRuleNum;
    }

    private void ShowComboScore(List<ResultTile> list, int scoreValue, bool comboHit = true)
    {
        int rowLength = DataManager.instance.currentBoardSize;
        // midPos picks the piece the score popup appears over. A size of 5 gives index 2, the
        // third piece, and a size of 4 also gives index 2.
        int midPos = rowLength / 2;
        Vector3 displayPos = Vector3.zero;
        for (int i = 0; i < list.Count; ++i)
        {
            if (i == midPos)
            {
                displayPos = list[i].civiComplete.transform.position;
            }
            list[i].civiComplete.ShowCompleteAnim();
        }
        if (comboHit)
        {
            AudioManager.instance.PlayMatchComboSound();
        }
        else
        {
            AudioManager.instance.PlayMatchSingleSound();
        }

        // Each call adds scoreValue to the score once, so a triple match adds it three times.
        DataManager.instance.UpdateScore(scoreValue);
        GameManager.instance.ShowScoreIndicator(scoreValue, displayPos, 55);
    }

    private int ComboScoreBaseOnLevel(int level, int combo = 1)
    {
        // The bonus comes from the board size: 3 gives 100, 4 gives 200, 5 gives 300 and 6 gives
        // 400. Any other size gives 0.
        int boardSize = DataManager.instance.currentBoardSize;
        int extraScore = 0;
        switch (boardSize)
        {
            case 3:
                extraScore = 100;
                break;

            case 4:
                extraScore = 200;
                break;

            case 5:
                extraScore = 300;
                break;

            case 6:
                extraScore = 400;
                break;
        }
        return extraScore;
    }

    private IEnumerator ShowComboMatchedScore(int matchedNum, List<ResultTile> colorRules, List<ResultTile> colRules, List<ResultTile> rowRules)
    {
        if (matchedNum > 0)
        {
            List<ResultTile> rule1match = null;
            List<ResultTile> rule2match = null;
            List<ResultTile> rule3match = null;

            // Matched lists are assigned in the order colour, first-index line, second-index line,
            // skipping empty ones, so rule1match is always the first matched kind. For example,
            // with no colour match but both line kinds matched, rule1match is the column list,
            // rule2match is the row list, and matchedNum is 2.
            if (colorRules.Count > 0)
            {
                rule1match = colorRules;
                if (colRules.Count > 0)
                {
                    rule2match = colRules;
                    if (rowRules.Count > 0)
                    {
                        rule3match = rowRules;
                    }
                }
                else if (rowRules.Count > 0)
                {
                    rule2match = rowRules;
                }
            }
            else if (colRules.Count > 0)
            {
                rule1match = colRules;
                if (rowRules.Count > 0)
                {
                    rule2match = rowRules;
                }
            }
            else if (rowRules.Count > 0)
            {
                rule1match = rowRules;
            }

            int extraScore = ComboScoreBaseOnLevel(DataManager.instance.curLevelChoose, 1);

            // lockBoard stays true from the first popup until one DISPLAY_COMBO_SCORE_TIME after
            // the last one. A triple match therefore holds it for three of those intervals, and a
            // single match for one.
            GameManager.instance.lockBoard = true;
            switch (matchedNum)
            {
                case 1:
                    // A single match plays the single-match sound. Two or three matches play the
                    // combo sound at every step, and each step awards the same bonus.
                    ShowComboScore(rule1match, extraScore, false);
                    break;
                case 2:
                    ShowComboScore(rule1match, extraScore, true);
                    yield return new WaitForSeconds(GameConfig.DISPLAY_COMBO_SCORE_TIME);
                    ShowComboScore(rule2match, extraScore, true);
                    break;
                case 3:
                    ShowComboScore(rule1match, extraScore, true);
                    yield return new WaitForSeconds(GameConfig.DISPLAY_COMBO_SCORE_TIME);
                    ShowComboScore(rule2match, extraScore, true);
                    yield return new WaitForSeconds(GameConfig.DISPLAY_COMBO_SCORE_TIME);
                    ShowComboScore(rule3match, extraScore, true);
                    break;
            }
            yield return new WaitForSeconds(GameConfig.DISPLAY_COMBO_SCORE_TIME);
            GameManager.instance.lockBoard = false;
        }
        yield return null;
    }
    #endregion
    public MechanicScore CheckScoreForMechanic(int curMove)
    {
        // Scores a solve made in curMove moves, where fewer moves pay more and earn a text effect.
        // For example, board size 4 with 3 moves gives Super and 400, while 4 or more moves gives
        // 300 and clears isEarlyGuess. Sizes 5 and 6 list only moves 1 to 4 as early. Any other
        // size keeps score 0, isEarlyGuess true and no effect.
        int boardSize = DataManager.instance.currentBoardSize;
        int score = 0;
        bool isEarlyGuess = true;
        CandyTextEffect textEffect = CandyTextEffect.None;
        switch (boardSize)
        {
            case 3:
                switch (curMove)
                {
                    case 0:
                    case 1:
                        textEffect = CandyTextEffect.Genius;
                        score = 300;
                        break;
                    case 2:
                        textEffect = CandyTextEffect.Fantastis;
                        score = 200;
                        break;
                    default:
                        score = 100;
                        isEarlyGuess = false;
                        break;
                }
                break;

            case 4:
                switch (curMove)
                {
                    case 0:
                    case 1:
                        textEffect = CandyTextEffect.Genius;
                        score = 600;
                        break;
                    case 2:
                        textEffect = CandyTextEffect.Fantastis;
                        score = 500;
                        break;
                    case 3:
                        textEffect = CandyTextEffect.Super;
                        score = 400;
                        break;

                    default:
                        score = 300;
                        isEarlyGuess = false;
                        break;
                }
                break;

            case 5:
                switch (curMove)
                {
                    case 1:
                        textEffect = CandyTextEffect.Genius;
                        score = 1200;
                        break;
                    case 2:
                        textEffect = CandyTextEffect.Fantastis;
                        score = 1000;
                        break;
                    case 3:
                        textEffect = CandyTextEffect.Super;
                        score = 800;
                        break;
                    case 4:
                        textEffect = CandyTextEffect.Nice;
                        score = 600;
                        break;

                    default:
                        score = 400;
                        isEarlyGuess = false;
                        break;
                }
                break;

            case 6:
                switch (curMove)
                {
                    case 1:
                        textEffect = CandyTextEffect.Genius;
                        score = 2400;
                        break;
                    case 2:
                        textEffect = CandyTextEffect.Fantastis;
                        score = 2000;
                        break;
                    case 3:
                        textEffect = CandyTextEffect.Super;
                        score = 1600;
                        break;
                    case 4:
                        textEffect = CandyTextEffect.Nice;
                        score = 1200;
                        break;

                    default:
                        score = 800;
                        isEarlyGuess = false;
                        break;
                }
                break;

            default:
                break;
        }
        return new MechanicScore { score = score, isEarlyGuess = isEarlyGuess, textEffect = textEffect };
    }
    #endregion

    #region AUTO GENERATE 1 PUZZLE
    private List<List<SudokuTile>> GenerateNextLevel()
    {
        int boardSize = DataManager.instance.currentBoardSize;
        int levelId = DataManager.instance.curLevelRecord.id;
        // When a later level exists in this mechanic and its stored rule is missing or does not
        // have nextBoardSize '|'-separated rows, the rule generator starts for that level now.
        // StopAllCoroutines first halts every coroutine running on this component.
        if (levelId < DataManager.instance.LevelNumberOfCurMechanic)
        {
            string storyLevelRule = DataManager.instance.GetStoryLevelRule(DataManager.instance.curMechanic, levelId + 1);
            if (storyLevelRule.Length == 0 || storyLevelRule.Split("|"[0]).Length != DataManager.instance.nextBoardSize)
            {
                StopAllCoroutines();
                StartCoroutine(Singleton<UniqueRuleGenerator>.instance.RunAlgorithmWithSize(levelId + 1, DataManager.instance.nextBoardSize));
            }
        }

        List<List<SudokuTile>> listRule = new List<List<SudokuTile>>();
        // The grid starts with every cell at value 0, unfilled and ungrouped, with each location
        // set to its (row, column) index pair.
        for (int i = 0; i < boardSize; i++)
        {
            List<SudokuTile> listRow = new List<SudokuTile>();
            for (int j = 0; j < boardSize; j++)
            {
                SudokuTile tile = new SudokuTile();
                tile.location = new Location { x = i, y = j };
                tile.value = 0;
                tile.isFill = false;
                tile.uniqueType = UniqueType.None;
                listRow.Add(tile);
            }
            listRule.Add(listRow);
        }
        bool generateResult = false;
        JigsawSudoku jsSudoku = null;

        const int maxTryCount = 3;

        // Up to three attempts. Each one rereads the stored rule, rebuilds the group layout and
        // calls Generate on a new JigsawSudoku.
        for (int tryCount = 0; tryCount < maxTryCount; ++tryCount)
        {
            // get string config rule and unique uree
            string strSurdoku = DataManager.instance.GetStoryLevelRule(DataManager.instance.curMechanic, levelId);
            // A stored rule is accepted only if it has boardSize '|'-separated rows. Otherwise
            // DefaultRule is used and saved under this level, so later attempts and later loads
            // read it.
            if (string.IsNullOrEmpty(strSurdoku) || strSurdoku.Split("|"[0]).Length != boardSize)
            {
                // generate rule default or rule in storyline mode
                strSurdoku = DataManager.instance.DefaultRule;
                DataManager.instance.SaveStoryLevelRule(DataManager.instance.curMechanic, levelId, strSurdoku);
            }

            // Writes each cell's uniqueType from the rule string. The group loop below reads those
            // types back.
            Singleton<UniqueRuleGenerator>.instance.ApplyRuleForMechanicMode(listRule, strSurdoku);

            #region JS SUDOKU
            List<List<int>> listJigsaw = new List<List<int>>();
            for (int i = 0; i < boardSize; i++)
            {
                List<int> listRow = new List<int>();
                for (int j = 0; j < boardSize; j++)
                {
                    listRow.Add(0);
                }
                if (listRow.Count > 0)
                {
                    listJigsaw.Add(listRow);
                }
            }

            jsSudoku = new JigsawSudoku(listJigsaw);
            // Group ids 1 to 6 are always added. A group with no cells on this board adds an empty
            // location list.
            for (int i = 1; i <= 6; i++)
            {
                List<Location> listUnique = new List<Location>();
                for (int j = 0; j < boardSize; j++)
                {
                    for (int k = 0; k < boardSize; k++)
                    {
                        if ((int)listRule[j][k].uniqueType == i)
                        {
                            listUnique.Add(listRule[j][k].location);
                        }
                    }
                }
                {
                    jsSudoku.AddUniqueRule(listUnique);
                }
            }

            jsSudoku.SetDeepCout(10000);
            jsSudoku.ChooseAndRamdomUniqueBase();

            generateResult = jsSudoku.Generate();
            if (generateResult)
            {
                break;
            }
            jsSudoku = null;
        }

        // If all three attempts fail, the grid is returned with every value 0 and no cell filled.
        if (generateResult)
        {
            for (int i = 0; i < boardSize; i++)
            {
                for (int j = 0; j < boardSize; j++)
                {
                    listRule[i][j].value = jsSudoku.result[i][j];
                }
            }


            int hintNum = DataManager.instance.currentLevelHintNum;
            // hintNum is handed to GenerateShow. Each location in showList then becomes a
            // pre-filled cell, and the rest are left for the player.
            jsSudoku.GenerateShow(hintNum);
            for (int k = 0; k < jsSudoku.showList.Count; k++)
            {
                listRule[jsSudoku.showList[k].x][jsSudoku.showList[k].y].isFill = true;
            }
        }
        #endregion
        return listRule;
    }

    private List<ResultTile> LoadNextLevel()
    {
        // Old children are cleared first. The new tiles below are parented in the same frame and
        // survive, because Destroy is deferred.
        ClearBoard();
        List<List<SudokuTile>> data = GenerateNextLevel();
        ResultTile tilePreFab = Resources.Load("Prefabs/Other/BgFixConfig1", typeof(ResultTile)) as ResultTile;
        List<ResultTile> listTile = new List<ResultTile>();
        int boardSize = DataManager.instance.currentBoardSize;
        for (int i = 0; i < boardSize; i++)
        {
            // Tiles are created x-major, the order CheckForCompleteRule indexes by. Each cell's
            // value is cast to CiviType as its answer, and its uniqueType becomes the group
            // number.
            for (int j = 0; j < boardSize; j++)
            {
                ResultTile tile = Instantiate(tilePreFab);
                tile.transform.parent = transform;
                tile.Setup(data[i][j].location, (int)data[i][j].uniqueType, (CiviType)(data[i][j].value), data[i][j].isFill);
                listTile.Add(tile);
            }
        }
        Debug.Log("--------------> LOAD NEXT LEVEL DONE!!!");
        string modeName = DataManager.instance.PlayingRandomMode ? KPIElement.PlayRandomMode.ToString() : string.Empty;
        // The logged action is the optional random-mode prefix, the mechanic, "_Play" and the
        // level in brackets. For example, Classic level 5 outside random mode logs
        // "Classic_Play[5]".
        KPIManager.instance.CallLogAction(modeName + DataManager.instance.curMechanic.ToString() + "_" + KPIElement.Play.ToString() + "[" + DataManager.instance.curLevelChoose + "]");
        return listTile;
    }
    #endregion

    private void Update()
    {
        // Input is read only while the game state is Playing. Nothing happens before the first
        // button release of the primary mouse button.
        if (GameManager.instance.gameState == GameState.Playing)
        {
            if (Input.GetMouseButtonUp(0))
            {
                // The screen point becomes a world point so that the zero-direction 2D raycast
                // tests the collider under the cursor, as RaycastAndGetLocation does.
                Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast((Vector2)mousePosition, Vector2.zero);
            }
        }
    }
}
