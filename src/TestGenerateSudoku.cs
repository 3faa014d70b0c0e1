/*
 * Drives JigsawSudoku from Inspector data and draws the outcome with labels. Awake lays out the
 * cell centres. Start builds the grid from the non-empty column lists, adds the regions, seeds one
 * region, times Generate, and then draws each cell's candidates and value. On later draws the
 * labels are reused by looking them up by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



[Serializable]

public class TestGenerateSudoku : MonoBehaviour
{
    public int item;
    public int x;
    public int y;
    /// <summary>
    /// Size of the position table; it must be at least the grid size in each direction.
    /// </summary>
    public int numTitleWidth = 7;
    public int numTitleHeight = 8;
    /// <summary>
    /// Each non-empty list becomes result[x] for the next x, so its entries are the y values of
    /// that x. JigsawSudoku writes into these lists directly.
    /// </summary>
    public List<int> column1;
    public List<int> column2;
    public List<int> column3;
    public List<int> column4;
    public List<int> column5;
    public List<int> column6;

    /// <summary>
    /// Empty lists are skipped as regions, and ShowResult colours each cell by the first of these
    /// lists that holds it.
    /// </summary>
    public List<Location> uniqueRule1;
    public List<Location> uniqueRule2;
    public List<Location> uniqueRule3;
    public List<Location> uniqueRule4;
    public List<Location> uniqueRule5;
    public List<Location> uniqueRule6;

    public JigsawSudoku sudoku = null;
    /// <summary>
    /// Passed to SetDeepCout; 1 or less ends Generate at its first dead end.
    /// </summary>
    public int deepCount = 0;



    [HideInInspector]
    public Position[,] position;
    public Vector2 WHScreen;
    public Vector2 WHTitle;

    public UILabel label;
    public Transform sampleSpace;

    void Awake()
    {
        position = new Position[numTitleWidth, numTitleHeight];
        for (int x = 0; x < numTitleWidth; x++)
        {
            for (int y = 0; y < numTitleHeight; y++)
            {
                position[x, y] = new Position();
                // Cell centres in units of 100. With WHTitle.x 100 and WHScreen.x 600, x = 0 gives
                // (0 + 50 - 300)/100 = -2.5, scaled back to -250 when drawn; y is not centred on
                // the screen.
                position[x, y].x = ((x * WHTitle.x) + (WHTitle.x / 2) - (WHScreen.x / 2)) / 100;
                position[x, y].y = ((y * WHTitle.y) + (WHTitle.y / 2)) / 100;
            }
        }
    }

    void Start()
    {
        List<List<int>> input = new List<List<int>>();
        if (column1.Count > 0)
        {
            input.Add(column1);
        }
        if (column2.Count > 0)
        {
            input.Add(column2);
        }
        if (column3.Count > 0)
        {
            input.Add(column3);
        }
        if (column4.Count > 0)
        {
            input.Add(column4);
        }
        if (column5.Count > 0)
        {
            input.Add(column5);
        }
        if (column6.Count > 0)
        {
            input.Add(column6);
        }

        sudoku = new JigsawSudoku(input);
        sudoku.AddUniqueRule(uniqueRule1);
        sudoku.AddUniqueRule(uniqueRule2);
        sudoku.AddUniqueRule(uniqueRule3);
        sudoku.AddUniqueRule(uniqueRule4);
        sudoku.AddUniqueRule(uniqueRule5);
        sudoku.AddUniqueRule(uniqueRule6);

        sudoku.SetDeepCout(deepCount);
        // Seeding must follow all AddUniqueRule calls, because it looks up the region of the
        // centre cell.
        sudoku.ChooseAndRamdomUniqueBase();

        System.DateTime time1 = System.DateTime.Now;
        // Millisecond is only the millisecond part of the clock; timeSum is the real elapsed time.
        Debug.LogError("time1: " + time1.Millisecond);
        // The return value is not checked, so a failed run still draws whatever grid it left.
        sudoku.Generate();
        Debug.LogError("time2: " + System.DateTime.Now.Millisecond);
        Debug.LogError("timeSum: " + (int)(System.DateTime.Now - time1).TotalMilliseconds);


        ShowSampleSpace();
        ShowResult();
    }

    public void AddItemTest()
    {
        // Runs Generate again on the grid as it stands, without reseeding a region.
        sudoku.Generate();
        ShowResult();
    }

    private void ShowSampleSpace()
    {
        for (int i = 0; i < sudoku.result.Count; i++)
        {
            for (int j = 0; j < sudoku.result[i].Count; j++)
            {
                Transform sampleSpaceObj = null;
                // Reuses named objects once this transform has one child per cell; otherwise a new
                // object is instantiated for the cell.
                if (transform.childCount == sudoku.result.Count * sudoku.result.Count)
                {
                    sampleSpaceObj = transform.FindChild("SampleSpace" + i + ":" + j);
                }
                else
                {
                    sampleSpaceObj = Instantiate(sampleSpace);
                }


                sampleSpaceObj.transform.parent = transform.GetChild(1);
                // Candidates sit half a cell unit to the right of the value label, which is 50
                // after scaling.
                sampleSpaceObj.transform.localPosition = new Vector3(position[i, j].x + (0.5f), position[i, j].y, -1.5f) * 100;
                sampleSpaceObj.transform.localScale = (Vector3.one);

                // Clears every digit first so that a cell with fewer candidates, or none, shows no
                // stale ones. The prefab needs at least as many children as there are candidates.
                foreach (Transform item in sampleSpaceObj)
                {
                    item.GetComponent<UILabel>().text = string.Empty;
                }
                List<int> value = null;
                if (sudoku.dicSampleSpace.TryGetValue(new Location { x = i, y = j }, out value))
                {
                    for (int k = 0; k < value.Count; k++)
                    {
                        sampleSpaceObj.GetChild(k).GetComponent<UILabel>().text = value[k].ToString();
                    }
                }


                // This name is what the reuse lookup searches for.
                sampleSpaceObj.name = "SampleSpace" + i + ":" + j;
            }
        }
    }
    public void ShowResult()
    {
        for (int i = 0; i < sudoku.result.Count; i++)
        {
            for (int j = 0; j < sudoku.result[i].Count; j++)
            {
                UILabel goTemp = null;
                // The labels are reused once child 0 holds one for every cell.
                if (transform.GetChild(0).childCount == sudoku.result.Count * sudoku.result.Count)
                {
                    goTemp = transform.GetChild(0).FindChild(i + ":" + j).GetComponent<UILabel>();
                }
                else
                {
                    goTemp = Instantiate(label);
                }
                goTemp.transform.parent = transform.GetChild(0);
                goTemp.transform.localPosition = new Vector3(position[i, j].x, position[i, j].y, -1.5f) * 100;
                goTemp.transform.localScale = (Vector3.one);
                goTemp.fontSize = 70;
                goTemp.AssumeNaturalSize();
                goTemp.text = sudoku.result[i][j].ToString();

                goTemp.name = i + ":" + j;

                // Cells in none of the six regions keep the prefab's colour.
                if (uniqueRule1.Contains(new Location { x = i, y = j }))
                {
                    goTemp.color = Color.blue;
                }
                else if (uniqueRule2.Contains(new Location { x = i, y = j }))
                {
                    goTemp.color = Color.cyan;
                }
                else if (uniqueRule3.Contains(new Location { x = i, y = j }))
                {
                    goTemp.color = Color.red;
                }
                else if (uniqueRule4.Contains(new Location { x = i, y = j }))
                {
                    goTemp.color = Color.green;
                }
                else if (uniqueRule5.Contains(new Location { x = i, y = j }))
                {
                    goTemp.color = Color.yellow;
                }
                else if (uniqueRule6.Contains(new Location { x = i, y = j }))
                {
                    goTemp.color = Color.white;
                }
            }
        }
    }
}
