/*
 * Plain data for one board cell: its location, whether it is filled, its number and its
 * UniqueType, defaulting to unfilled, 0 and None; UniqueRuleGenerator reads and writes these.
 */
using UnityEngine;

public class SudokuTile
{

    #region POPSICLE VARIABLE
    public Location location;
    private bool isFill_ = false;
    private int value_ = 0;
    private UniqueType uniqueType_ = UniqueType.None;
    #endregion

    public SudokuTile()
    {

    }

    #region GETTER && SETTER
    public UniqueType uniqueType { get { return uniqueType_; } set { uniqueType_ = value; } }

    public bool isFill { get { return isFill_; } set { isFill_ = value; } }
    public int value { get { return value_; } set { value_ = value; } }

    #endregion

}
