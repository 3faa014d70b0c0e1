/*
 * Builds a filled jigsaw-sudoku grid, then picks which cells to reveal as clues. The grid is
 * indexed result[x][y], with 0 for an empty cell. Every rule is a list of locations in checkList:
 * size lines of fixed x, then size lines of fixed y, then the regions added by AddUniqueRule. The
 * expected call order is the constructor, AddUniqueRule once per region, ChooseAndRamdomUniqueBase
 * to seed one region, then Generate, and optionally GenerateShow. Generate fills the grid by
 * eliminating candidates and backtracking over snapshots, while dicSampleSpace holds each empty
 * cell's candidates and is read and trimmed by the elimination and search methods.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[System.Serializable]
public class JigsawSudoku
{
    /// <summary>
    /// Side length, taken from the number of input rows; every line, candidate range and placement
    /// target assumes a square size-by-size grid.
    /// </summary>
    private int size;

    /// <summary>
    /// Held by reference: the constructor keeps the caller's own lists, so every write to the grid
    /// here is seen by the caller.
    /// </summary>
    public List<List<int>> result;
    /// <summary>
    /// Indexes 0..size-1 hold the lines of fixed x, size..2*size-1 the lines of fixed y, and 2*size
    /// onward the regions. UpdateSampleSpace, DropValueUniqueInDicSampleSpace and GetUniqueList
    /// start their region scans at 2*size, so this order must be kept.
    /// </summary>
    public List<List<Location>> checkList;

    /// <summary>
    /// Iteration cap for Generate; checked when the candidate map is empty, which it is again within
    /// size*size passes.
    /// </summary>
    private int deepCount = 10000;



    /// <summary>
    /// Candidate index used to make each snapshot in backupList, so backtracking can resume at the
    /// next candidate; the seeded grid's entry is 0.
    /// </summary>
    public List<int> indexBackup = new List<int>();
    /// <summary>
    /// A shuffled 1..size for each cell, rebuilt by RandomDicIndexItem from the constructor.
    /// </summary>
    public Dictionary<Location, List<int>> dicRandom = new Dictionary<Location, List<int>>();
    /// <summary>
    /// Candidates per empty cell. Filled cells have no entry, and neither do cells whose list runs
    /// empty during UpdateSampleSpace.
    /// </summary>
    public Dictionary<Location, List<int>> dicSampleSpace = new Dictionary<Location, List<int>>();
    /// <summary>
    /// Stack of grid snapshots, the seeded grid's and one per placement in Generate, paired index by
    /// index with indexBackup.
    /// </summary>
    public List<List<List<int>>> backupList = new List<List<List<int>>>();
    /// <summary>
    /// The solved grid that GenerateShow copies before clearing result, used to reveal the true
    /// value of each chosen cell.
    /// </summary>
    public List<List<int>> resultBackup = new List<List<int>>();
    /// <summary>
    /// GenerateShow appends to this list without clearing it, so a second call adds to the first
    /// call's clues.
    /// </summary>
    public List<Location> showList = new List<Location>();


    /// <summary>
    /// Builds the fixed-x lines and then the fixed-y lines; regions can only be added afterwards.
    /// For size 6, checkList[0] is (0,0)..(0,5) and checkList[6] is (0,0)..(5,0).
    /// </summary>
    public JigsawSudoku(List<List<int>> input)
    {
        this.result = input;
        this.size = result.Count;
        RandomDicIndexItem();

        checkList = new List<List<Location>>();
        for (int i = 0; i < size; i++)
        {
            List<Location> temp = new List<Location>();
            for (int j = 0; j < size; j++)
            {
                temp.Add(new Location { x = i, y = j });
            }
            checkList.Add(temp);
        }
        for (int i = 0; i < size; i++)
        {
            List<Location> temp = new List<Location>();
            for (int j = 0; j < size; j++)
            {
                temp.Add(new Location { x = j, y = i });
            }
            checkList.Add(temp);
        }
    }


    /// <summary>
    /// An empty list is ignored, so regions are appended in call order and only non-empty lists
    /// count.
    /// </summary>
    public void AddUniqueRule(List<Location> uniqueRule)
    {
        if (uniqueRule.Count > 0)
        {
            checkList.Add(uniqueRule);
        }

    }

    /// <summary>
    /// Sets the cap that Generate compares its pass count with. A value of 1 or less makes the
    /// first incomplete dead end fail at once, with no backtracking.
    /// </summary>
    public void SetDeepCout(int deepCount)
    {
        this.deepCount = deepCount;
    }

    private void RandomDicIndexItem()
    {
        dicRandom.Clear();
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                dicRandom.Add(new Location { x = i, y = j }, Util.Shuffle(CreateListIndex(1, size)));
            }
        }
    }
    /// <summary>
    /// Inclusive at both ends: CreateListIndex(1, 6) gives 1,2,3,4,5,6, and an end below the start
    /// gives an empty list.
    /// </summary>
    private List<int> CreateListIndex(int start, int end)
    {
        List<int> retval = new List<int>();

        for (int i = start; i <= end; i++)
        {
            retval.Add(i);
        }

        return retval;
    }
    /// <summary>
    /// Writes item at (x,y), then scans every line and region, not only those that hold (x,y). If
    /// any list contains item more than once, the old value is put back and false is returned. A
    /// duplicate elsewhere in the grid therefore also rejects the move, and an item of 0 fails
    /// whenever any list has two empty cells.
    /// </summary>
    public bool AddItem(int item, int x, int y)
    {
        int temp = result[x][y];
        result[x][y] = item;
        for (int i = 0; i < checkList.Count; i++)
        {
            int count = 0;
            for (int j = 0; j < checkList[i].Count; j++)
            {
                if (GetValueItem(checkList[i][j]) == item)
                {
                    count += 1;
                }
            }
            if (count > 1)
            {
                result[x][y] = temp;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 選擇一個UNIQUE 根據複雜度，複雜度越高優先選擇
    /// </summary>
    public void ChooseAndRamdomUniqueBase()
    {
        // Starts with the region holding the centre cell; for size 6 the centre is (3,3).
        int selectIndex = -1;

        int centerVal = size / 2;
        selectIndex = GetIndexUnique(new Location { x = centerVal, y = centerVal });


        // When c = size/2 is odd, the regions holding (c-1,c), (c,c-1) and (c-1,c-1) also compete.
        // Only a strictly larger spread replaces the current pick. For size 9, c is 4, so only the
        // centre region is used.
        if (centerVal % 2 == 1)
        {
            int complex = CalculateComplexOfUnique(GetUniqueContainLocation(new Location { x = centerVal, y = centerVal }));
            int tempComplex;

            if ((tempComplex = CalculateComplexOfUnique(GetUniqueContainLocation(new Location { x = centerVal - 1, y = centerVal }))) > complex)
            {
                complex = tempComplex;
                selectIndex = GetIndexUnique(new Location { x = centerVal - 1, y = centerVal });
            }
            if ((tempComplex = CalculateComplexOfUnique(GetUniqueContainLocation(new Location { x = centerVal, y = centerVal - 1 }))) > complex)
            {
                complex = tempComplex;
                selectIndex = GetIndexUnique(new Location { x = centerVal, y = centerVal - 1 });
            }
            if ((tempComplex = CalculateComplexOfUnique(GetUniqueContainLocation(new Location { x = centerVal - 1, y = centerVal - 1 }))) > complex)
            {
                complex = tempComplex;
                selectIndex = GetIndexUnique(new Location { x = centerVal - 1, y = centerVal - 1 });
            }
        }

        // Fills the chosen region in its list order with a shuffled 1..size. The region must hold
        // at most size cells, and the centre cell must belong to a region added through
        // AddUniqueRule.
        List<int> tempIndexRandomDig = Util.Shuffle(CreateListIndex(1, size));
        for (int i = 0; i < checkList[selectIndex].Count; i++)
        {

            result[checkList[selectIndex][i].x][checkList[selectIndex][i].y] = tempIndexRandomDig[i];
        }

    }
    /// <summary>
    /// Returns the checkList index of the first scanned list that holds location, or -1 when none
    /// does.
    /// </summary>
    private int GetIndexUnique(Location location)
    {
        for (int i = (size * 2) - 1; i < checkList.Count; i++)
        {
            if (checkList[i].Contains(location))
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns the first scanned list that holds location, or null when none does.
    /// </summary>
    private List<Location> GetUniqueContainLocation(Location location)
    {
        for (int i = (size * 2) - 1; i < checkList.Count; i++)
        {
            if (checkList[i].Contains(location))
            {
                return checkList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Spread of the region's bounding box in x plus in y. For example, cells
    /// (0,0),(0,1),(1,1),(2,1) give (2-0)+(1-0)=3, and a straight line of 6 cells gives 5. The
    /// else-if is enough because the first cell seeds both min and max, so no value can be above
    /// max and below min at once.
    /// </summary>
    private int CalculateComplexOfUnique(List<Location> listUnique)
    {
        int minX = listUnique[0].x;
        int maxX = listUnique[0].x;
        int minY = listUnique[0].y;
        int maxY = listUnique[0].y;


        foreach (Location item in listUnique)
        {
            if (item.x > maxX)
            {
                maxX = item.x;
            }
            else if (item.x < minX)
            {
                minX = item.x;
            }
            if (item.y > maxY)
            {
                maxY = item.y;
            }
            else if (item.y < minY)
            {
                minY = item.y;
            }
        }

        return (maxX - minX) + (maxY - minY);
    }

    /// <summary>
    /// 單純只是先算出每一格可能的組成
    /// </summary>
    public void CalculateSampleSpaceFirst()
    {
        // Uses Dictionary.Add, which throws on a key that is already present, so the map must be
        // cleared first, as Generate and GenerateShow do. Filled cells get no entry.
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                if (result[i][j] == 0)
                {
                    dicSampleSpace.Add
                        (new Location { x = i, y = j }
                        , CreateListIndex(1, size));
                }
            }
        }
    }


    public void UpdateSampleSpace()
    {


        // For every filled cell, its value is struck from the candidates of its fixed-x line, its
        // fixed-y line and its region. This must run before the checks below, which treat cells
        // with no entry as not allowing a value.
        for (int i = 0; i < result.Count; i++)
        {
            for (int j = 0; j < result[i].Count; j++)
            {
                if (result[i][j] != 0)
                {
                    DropValueColumnInDicSampleSpace(i, result[i][j]);
                    DropValueRowInDicSampleSpace(j, result[i][j]);
                    DropValueUniqueInDicSampleSpace(new Location { x = i, y = j }, result[i][j]);
                }
            }
        }
        // Only the region lists are passed, from index 2*size onward.
        for (int i = size * 2; i < checkList.Count; i++)
        {
            UniqueCheck(checkList[i]);
        }

        // Turns each cell that is the only place left for a value on its line into a
        // single-candidate cell.
        for (int i = dicSampleSpace.Count - 1; i >= 0; i--)
        {
            LocationSampleSpaceCheck(dicSampleSpace.ElementAt(i).Key);
        }
        // Walks backwards so that removing an entry does not shift the ones still to visit. A cell
        // whose candidates all ran out leaves the map here, which Generate reads as a dead end.
        for (int i = dicSampleSpace.Count - 1; i >= 0; i--)
        {
            if (dicSampleSpace.ElementAt(i).Value.Count == 0)
            {
                dicSampleSpace.Remove(dicSampleSpace.ElementAt(i).Key);
            }
        }

    }


    /// <summary>
    /// The column argument is the x coordinate, and y runs 0..size-1, matching the first size lists
    /// of checkList.
    /// </summary>
    private void DropValueColumnInDicSampleSpace(int column, int value)
    {
        List<int> tempValList = null;
        for (int i = 0; i < size; i++)
        {
            if (dicSampleSpace.TryGetValue(new Location { x = column, y = i }, out tempValList))
            {
                tempValList.Remove(value);
            }
        }
    }

    /// <summary>
    /// 排除指定位置以外的column
    /// </summary>
    /// <param name="column"></param>
    /// <param name="value"></param>
    /// <param name="locationGroup"></param>
    private void DropValueColumnWithoutGroupInDicSampleSpace(int column, int value, List<Location> locationGroup)
    {
        List<int> tempValList = null;
        for (int i = 0; i < size; i++)
        {
            Location tempLocation = new Location { x = column, y = i };
            // Cells of the group keep the value; only the rest of the fixed-x line loses it.
            if (!locationGroup.Contains(tempLocation))
            {
                if (dicSampleSpace.TryGetValue(tempLocation, out tempValList))
                {
                    tempValList.Remove(value);
                }
            }
        }
    }

    /// <summary>
    /// Only the first region holding location is trimmed before the loop stops; a cell in no region
    /// leaves the map unchanged.
    /// </summary>
    private void DropValueUniqueInDicSampleSpace(Location location, int value)
    {
        for (int i = (size * 2); i < checkList.Count; i++)
        {
            if (checkList[i].Contains(location))
            {
                for (int j = 0; j < checkList[i].Count; j++)
                {
                    List<int> tempValList = null;
                    if (dicSampleSpace.TryGetValue(checkList[i][j], out tempValList))
                    {
                        tempValList.Remove(value);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// The row argument is the y coordinate, and x runs 0..size-1.
    /// </summary>
    private void DropValueRowInDicSampleSpace(int row, int value)
    {
        List<int> tempValList = null;
        for (int i = 0; i < size; i++)
        {
            if (dicSampleSpace.TryGetValue(new Location { x = i, y = row }, out tempValList))
            {
                tempValList.Remove(value);
            }
        }
    }
    /// <summary>
    /// 排除指定範圍以外的Row
    /// </summary>
    /// <param name="row"></param>
    /// <param name="value"></param>
    /// <param name="locationGroup"></param>
    private void DropValueRowWithoutGroupInDicSampleSpace(int row, int value, List<Location> locationGroup)
    {
        List<int> tempValList = null;
        for (int i = 0; i < size; i++)
        {
            Location tempLocation = new Location { x = i, y = row };
            if (!locationGroup.Contains(tempLocation))
            {
                if (dicSampleSpace.TryGetValue(tempLocation, out tempValList))
                {
                    tempValList.Remove(value);
                }
            }
        }
    }


    /// <summary>
    /// For each value 1..size, collects the region's cells that still allow it. If they all share
    /// one y, the value is struck from that y-line outside the group; if they all share one x, the
    /// same is done for that x-line. A single cell counts as sharing both lines. For example, if 4
    /// may only sit at (2,1) and (2,3) in a region, 4 is struck from every other cell with x = 2.
    /// </summary>
    private void UniqueCheck(List<Location> uniqueRule)
    {
        for (int j = 1; j <= size; j++)
        {
            List<Location> locationUniqueRuleSampleSpaceCheck = new List<Location>();
            for (int i = 0; i < uniqueRule.Count; i++)
            {
                List<int> valueSampleSpace = null;
                if (dicSampleSpace.TryGetValue(uniqueRule[i], out valueSampleSpace) && valueSampleSpace.Contains(j))
                {
                    locationUniqueRuleSampleSpaceCheck.Add(uniqueRule[i]);
                }
            }
            if (IsCheckUniqueRow(locationUniqueRuleSampleSpaceCheck))
            {
                DropValueRowWithoutGroupInDicSampleSpace(locationUniqueRuleSampleSpaceCheck[0].y, j, locationUniqueRuleSampleSpaceCheck);
            }
            if (IsCheckUniqueColumn(locationUniqueRuleSampleSpaceCheck))
            {
                DropValueColumnWithoutGroupInDicSampleSpace(locationUniqueRuleSampleSpaceCheck[0].x, j, locationUniqueRuleSampleSpaceCheck);
            }
        }
    }

    /// <summary>
    /// Finds the first candidate that no other cell of the same y-line allows, or failing that,
    /// none of the same x-line. The cell's list is then cut to that value alone. Returning right
    /// after the change also stops the foreach from moving on over the list it just altered, since
    /// both lookups yield the same list.
    /// </summary>
    public void LocationSampleSpaceCheck(Location location)
    {
        List<int> valueSampleSpace = null;
        if (dicSampleSpace.TryGetValue(location, out valueSampleSpace))
        {
            foreach (int value in valueSampleSpace)
            {
                if (CheckRowLocationSampleSpaceCheck(location, value))
                {
                    List<int> rowValList = null;
                    if (dicSampleSpace.TryGetValue(location, out rowValList))
                    {
                        rowValList.Clear();
                        rowValList.Add(value);
                    }
                    return;
                }
                if (CheckColumnLocationSampleSpaceCheck(location, value))
                {
                    List<int> columnValList = null;
                    if (dicSampleSpace.TryGetValue(location, out columnValList))
                    {
                        columnValList.Clear();
                        columnValList.Add(value);
                    }
                    return;
                }
            }
        }
    }
    /// <summary>
    /// 檢查"同列除了本身"中,是否都確定沒有此值
    /// </summary>
    /// <param name="locationCheck"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool CheckRowLocationSampleSpaceCheck(Location locationCheck, int value)
    {
        List<int> valueSampleSpace = null;
        for (int i = 0; i < size; i++)
        {
            if (i != locationCheck.x)
            {
                Location checkLocation = new Location();
                checkLocation.x = i; checkLocation.y = locationCheck.y;

                valueSampleSpace = null;
                // Any other cell of the line whose candidates include value makes the answer
                // false; cells with no entry are skipped.
                if (dicSampleSpace.TryGetValue(checkLocation, out valueSampleSpace) && valueSampleSpace.Contains(value))
                {
                    return false;
                }
            }
        }
        return true;


    }
    /// <summary>
    /// 檢查"同行除了本身"中,是否都確定沒有此值
    /// </summary>
    /// <param name="locationCheck"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool CheckColumnLocationSampleSpaceCheck(Location locationCheck, int value)
    {
        List<int> valueSampleSpace = null;
        for (int i = 0; i < size; i++)
        {
            if (i != locationCheck.y)
            {
                Location checkLocation = new Location();
                checkLocation.x = locationCheck.x; checkLocation.y = i;

                valueSampleSpace = null;
                if (dicSampleSpace.TryGetValue(checkLocation, out valueSampleSpace) && valueSampleSpace.Contains(value))
                {
                    return false;
                }
            }
        }
        return true;


    }
    /// <summary>
    /// True only for a non-empty list whose cells all share one y; a single cell qualifies.
    /// </summary>
    private bool IsCheckUniqueRow(List<Location> locationList)
    {
        if (locationList.Count == 0)
            return false;
        int y = locationList[0].y;
        for (int i = 1; i < locationList.Count; i++)
        {
            if (y != locationList[i].y)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// True only for a non-empty list whose cells all share one x; a single cell qualifies.
    /// </summary>
    private bool IsCheckUniqueColumn(List<Location> locationList)
    {
        if (locationList.Count == 0)
            return false;
        int x = locationList[0].x;
        for (int i = 1; i < locationList.Count; i++)
        {
            if (x != locationList[i].x)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Pushes a deep copy of the grid, so later writes leave the snapshot unchanged. Generate pairs
    /// each push with one indexBackup entry.
    /// </summary>
    public void BackupData()
    {
        List<List<int>> temp = new List<List<int>>();
        for (int i = 0; i < result.Count; i++)
        {
            List<int> temp2 = new List<int>();
            for (int j = 0; j < result[i].Count; j++)
            {
                temp2.Add(result[i][j]);
            }
            temp.Add(temp2);
        }
        backupList.Add(temp);
    }
    public void ClearSampleSpace()
    {
        dicSampleSpace.Clear();
    }

    /// <summary>
    /// Copies the newest snapshot into the existing grid lists without popping it, so outside
    /// references stay valid. backupList must not be empty.
    /// </summary>
    public void RestoreLastBackup()
    {
        for (int i = 0; i < backupList[backupList.Count - 1].Count; i++)
        {
            for (int j = 0; j < backupList[backupList.Count - 1][i].Count; j++)
            {
                result[i][j] = backupList[backupList.Count - 1][i][j];
            }
        }
    }
    /// <summary>
    /// Returns true once all size*size - size cells left after seeding are placed, for example 30
    /// for size 6. Returns false when the cap is reached, the snapshot stack runs out, or a
    /// candidate index goes out of range. Each forward pass updates the candidates, fills the cell
    /// with the fewest using candidate number indexRandom, and pushes a snapshot. A dead end shows
    /// up as an empty map with loop short of the target.
    /// </summary>
    public bool Generate()
    {
        // index counts passes for the deepCount cap, loop counts placements since the seeded grid,
        // and indexRandom is the candidate position for the next placement.
        int index = 0;
        int loop = 0;
        int indexRandom = 0;


        indexBackup.Clear();
        ClearSampleSpace();

        //初始化，每個位置可以放置的值
        CalculateSampleSpaceFirst();
        // The seeded grid is the bottom snapshot, so the first placement can be retried as well.
        BackupData();
        indexBackup.Add(0);
        while (true)
        {
            index += 1;
            if (dicSampleSpace.Count == 0)
            {
                Debug.Log("loopCount" + loop + "----deepCount" + deepCount);
                // Past the cap an incomplete grid is a failure; a complete one still ends below.
                if (index >= deepCount && loop < (size * size) - size)
                {
                    Debug.LogError("Out of loop loopCount" + loop + "----circleCout" + index);
                    return false;
                }
                // The grid is still incomplete, so the code walks back through the snapshots.
                if (loop < (size * size) - size)
                {
                    bool receive = false;
                    // The candidate index last tried on the cell after the restored snapshot: none
                    // for the newest one, else the index of the snapshot popped just before.
                    int tried = -1;
                    if (indexBackup.Count > 0)
                    {
                        // Each pass restores the newest snapshot and rebuilds its candidates from
                        // scratch. The loop is left through its breaks, once an untried candidate
                        // is found or indexBackup is empty.
                        for (int j = backupList.Count - 1; j >= 0; j++)
                        {
                            if (indexBackup.Count > 0)
                            {
                                indexRandom = tried;
                            }
                            else
                            {
                                break;
                            }
                            // Resets loop to the number of placements in the restored snapshot,
                            // since the seeded grid is entry 0.
                            loop = backupList.Count - 1;
                            RestoreLastBackup();
                            ClearSampleSpace();
                            CalculateSampleSpaceFirst();
                            UpdateSampleSpace();

                            // The snapshot is still viable only if every empty cell kept a
                            // candidate, that is, if placements plus map entries reach size*size -
                            // size.
                            if (loop + dicSampleSpace.Count == (size * size) - size)
                            {
                                // Uses the same fewest-candidates rule as the forward pass.
                                Location test = ChooseLocationTest();


                                // Steps to the next candidate: from tried = -1 that is candidate
                                // 0, and from a popped index of 1 it is 2. When none is left, this
                                // snapshot is popped as well.
                                if (indexRandom < dicSampleSpace[test].Count - 1)
                                {
                                    indexRandom += 1;
                                    Debug.Log("loop:" + loop + " : sampleCount: " + dicSampleSpace.Count + test.ToString() + " : " + indexRandom + "::" + dicSampleSpace[test].Count);
                                    receive = true;
                                    break;
                                }
                                else
                                {
                                    tried = indexBackup[indexBackup.Count - 1];
                                    backupList.RemoveAt(backupList.Count - 1);
                                    indexBackup.RemoveAt(indexBackup.Count - 1);
                                }

                            }
                            else
                            {
                                // Not viable: the snapshot is discarded, and the candidate index
                                // it was made with is remembered.
                                tried = indexBackup[indexBackup.Count - 1];
                                backupList.RemoveAt(backupList.Count - 1);
                                indexBackup.RemoveAt(indexBackup.Count - 1);
                            }

                        }
                    }
                    if (!receive)
                    {
                        Debug.LogWarning("No Result");
                        return false;
                    }
                    else
                    {
                        // Resumes the forward pass from the restored grid, using the stepped
                        // indexRandom.
                        continue;
                    }
                }

                // The map is empty and all placements are made, so the grid is complete.
                break;
            }

            //根據SampleSpace更新result中的值
            UpdateSampleSpace();
            //選擇一個最孤單的location
            Location location = ChooseLocationTest();
            location.Log();

            List<int> temp = null;
            if (dicSampleSpace.TryGetValue(location, out temp))
            {
                if (indexRandom < dicSampleSpace[location].Count)
                {
                    // indexRandom is 0 on a normal pass, and the stepped index on the first pass
                    // after a backtrack.
                    result[location.x][location.y] = dicSampleSpace[location][indexRandom];
                }
                else
                {
                    Debug.LogError("restart");
                    return false;
                }
            }
            else
            {
                // The update left no cell with a candidate: a dead end, taken back at the top.
                Debug.LogError("restart");
                continue;
            }

            // Removes the placed cell so it cannot be chosen again before the next update.
            dicSampleSpace.Remove(location);

            // Snapshots the grid together with the index used, then resets indexRandom so the next
            // cell starts from its first candidate.
            BackupData();
            indexBackup.Add(indexRandom);
            indexRandom = 0;
            loop += 1;


        }
        return true;
    }

    /// <summary>
    /// Treats the current grid as the solution: it copies the grid to resultBackup, empties it, and
    /// re-solves it by deduction while choosing clues. First it reveals one cell for each value
    /// 1..size. Then it repeatedly applies the eliminations, fills cells left with a single
    /// candidate, and reveals the cell with the most candidates. The loop ends when the map is
    /// empty or after 23 passes, and random cells then pad showList up to number. It returns true
    /// in every case.
    /// </summary>
    public bool GenerateShow(int number)
    {
        resultBackup = CloneResult();
        ResetResult();
        int index = 0;
        int loop = 0;
        int indexRandom = 0;


        indexBackup.Clear();
        ClearSampleSpace();

        //初始化，每個位置可以放置的值
        CalculateSampleSpaceFirst();

        for (int i = 1; i <= size; i++)
        {
            // Among the cells whose solution is i, the one with the most candidates left is
            // revealed, and the map is updated before the next value.
            Location tempLocation = ChooseLocationShow(i);
            showList.Add(tempLocation);
            result[tempLocation.x][tempLocation.y] = resultBackup[tempLocation.x][tempLocation.y];
            dicSampleSpace.Remove(tempLocation);
            UpdateSampleSpace();
        }


        int whileLoop = 0;
        while (!CheckCorrectResult())
        {
            whileLoop += 1;
            if (whileLoop == 24)
            {
                break;
            }

            UpdateSampleSpace();
            for (int i = 0; i < dicSampleSpace.Count; i++)
            {
                // A single candidate is forced, so the cell is filled from the map instead of
                // being shown.
                if (dicSampleSpace.ElementAt(i).Value.Count == 1)
                {
                    result[dicSampleSpace.ElementAt(i).Key.x][dicSampleSpace.ElementAt(i).Key.y] = dicSampleSpace.ElementAt(i).Value[0];
                    dicSampleSpace.Remove(dicSampleSpace.ElementAt(i).Key);
                }
            }
            Location location = ChooseLocationShow();

            //找到所有可以不顯示的位置
            if (!location.Equal(-1, -1))
            {
                // Only a cell that deduction has not settled becomes a clue; a one-candidate cell
                // is revealed without being listed.
                if (dicSampleSpace[location].Count > 1)
                {
                    showList.Add(location);
                }

                result[location.x][location.y] = resultBackup[location.x][location.y];
                dicSampleSpace.Remove(location);
            }
        }

        // Too few clues, so cells not yet listed are added at random.
        if (showList.Count < number)
        {
            showList.AddRange(ChooseRandomLocationShow(number - showList.Count));
        }

        return true;
    }
    public bool CheckCorrectResult()
    {
        return dicSampleSpace.Count == 0 ? true : false;
    }
    public void ResetResult()
    {

        for (int i = 0; i < result.Count; i++)
        {
            for (int j = 0; j < result[i].Count; j++)
            {
                result[i][j] = 0;
            }
        }
    }
    public List<List<int>> CloneResult()
    {
        // The local shadows the resultBackup field, which this method leaves untouched; the caller
        // gets a deep copy.
        List<List<int>> resultBackup = new List<List<int>>();
        for (int i = 0; i < result.Count; i++)
        {
            List<int> temp2 = new List<int>();
            for (int j = 0; j < result[i].Count; j++)
            {
                temp2.Add(result[i][j]);
            }
            resultBackup.Add(temp2);
        }
        return resultBackup;
    }
    public void RestoreBackupResult()
    {
        // Copies resultBackup back into the grid in place, taking its sizes from resultBackup.
        for (int i = 0; i < resultBackup.Count; i++)
        {
            for (int j = 0; j < resultBackup[i].Count; j++)
            {
                result[i][j] = resultBackup[i][j];
            }
        }
    }
    /// <summary>
    /// 選擇出現次數最多元素出現位置
    /// </summary>
    private Location ChooseLocationShow(int value)
    {
        int count = 0;
        List<KeyValuePair<Location, List<int>>> tempList = dicSampleSpace.ToList();
        Util.Shuffle(tempList);

        // The map must be non-empty. When no cell's solution equals value, the first listed cell
        // is returned.
        Location location = tempList[0].Key;

        for (int i = 0; i < tempList.Count; i++)
        {
            if (resultBackup[tempList[i].Key.x][tempList[i].Key.y] == value)
            {
                // A strict comparison keeps the earliest cell in list order when counts tie.
                if (tempList[i].Value.Count > count)
                {
                    count = tempList[i].Value.Count;
                    location = tempList[i].Key;
                }
            }
        }
        return location;
    }

    public List<Location> GetUniqueList(Location location)
    {
        // Returns the first region holding location, or null for a cell in no region.
        for (int i = (size * 2); i < checkList.Count; i++)
        {
            if (checkList[i].Contains(location))
            {
                return checkList[i];
            }
        }
        return null;
    }
    private bool IsUniqueEmpty(Location location)
    {
        // True when every cell of location's region is 0; location must belong to a region.
        List<Location> list = GetUniqueList(location);

        foreach (var item in list)
        {
            if (result[item.x][item.y] != 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 選擇出現次數最多元素
    /// </summary>
    private Location ChooseLocationShow()
    {
        int count = 0;
        Location retVal = new Location();
        // (-1,-1) tells the caller that the map is empty.
        retVal = new Location { x = -1, y = -1 };
        List<KeyValuePair<Location, List<int>>> tempList = dicSampleSpace.ToList();
        if (tempList.Count == 0)
            return retVal;
        Util.Shuffle(tempList);
        retVal = tempList[0].Key;

        for (int i = 0; i < tempList.Count; i++)
        {
            if (tempList[i].Value.Count > count)
            {
                count = tempList[i].Value.Count;
                retVal = tempList[i].Key;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Gathers every cell not in showList from the fixed-x lines, which together cover the grid
    /// once. The cells pass through Util.Shuffle, and only the first number are kept; if fewer
    /// remain, all of them are returned.
    /// </summary>
    private List<Location> ChooseRandomLocationShow(int number)
    {
        List<Location> temp = new List<Location>();
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < checkList[i].Count; j++)
            {
                if (!showList.Contains(checkList[i][j]))
                {
                    temp.Add(checkList[i][j]);
                }
            }
        }
        Util.Shuffle(temp);

        for (int i = temp.Count - 1; i >= number; i--)
        {
            temp.RemoveAt(i);
        }

        return temp;
    }
    /// <summary>
    /// 選擇元素數量最少的位置
    /// </summary>
    /// <returns></returns>
    private Location ChooseLocationTest()
    {
        int selectValue = -1;
        Location retVal = new Location();

        foreach (var item in dicSampleSpace)
        {
            // The first entry seeds the minimum, and a strict comparison keeps the earliest entry
            // on ties. On an empty map a new Location() is returned, which TryGetValue in Generate
            // then fails to find.
            if (selectValue == -1)
            {
                selectValue = item.Value.Count;
                retVal = item.Key;
            }
            else if (item.Value.Count < selectValue)
            {
                selectValue = item.Value.Count;
                retVal = item.Key;
            }
        }
        return retVal;
    }

    private int GetValueItem(Location location)
    {
        return result[location.x][location.y];
    }

    #region TestMethod
    /// <summary>
    /// Logs each location of each line and region, with a separator after each list.
    /// </summary>
    public void LogCheckList()
    {
        foreach (var item in checkList)
        {
            foreach (var item2 in item)
            {
                Debug.LogError(item2.x + ":" + item2.y);
            }
            Debug.LogError("=================");
        }
    }
    #endregion
}
