/*
 * Drives one cell of the level-select grid. Setup stores the cell's level number and shows it.
 * Unlock switches the background to the open style and fills the three small star sprites for the
 * number of stars earned.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    private int level;
    public UILabel lblLevel;
    public UISprite stageBG;

    public void Setup(int level)
    {
        this.level = level;
        this.lblLevel.text = level.ToString();
    }

    public int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// A star value equal to Const.LEVEL_LOCK leaves the cell in its locked look. Values outside 0
    /// to 3 still switch the background but leave the stars untouched.
    /// </summary>
    public void Unlock(int star)
    {
        if (star == Const.LEVEL_LOCK)
        {
            return;
        }

        stageBG.spriteName = "slective_level_";
        stageBG.depth = 0;

        // The star row is taken as the cell's third child, with the three star sprites as its
        // first three children; reordering the prefab breaks this lookup.
        Transform star_small = transform.GetChild(2);

        // Filled stars use star_small and empty ones star_small_2, filled from the left: star 2
        // gives filled, filled, empty.
        switch (star)
        {
            //mo khoa + chua kiem duoc sao
            case 0:
                {
                    star_small.GetChild(0).GetComponent<UISprite>().spriteName = "star_small_2";
                    star_small.GetChild(1).GetComponent<UISprite>().spriteName = "star_small_2";
                    star_small.GetChild(2).GetComponent<UISprite>().spriteName = "star_small_2";
                }

                break;
            //mo khoa + đã kiem duoc 1 sao
            case 1:
                {
                    star_small.GetChild(0).GetComponent<UISprite>().spriteName = "star_small";
                    star_small.GetChild(1).GetComponent<UISprite>().spriteName = "star_small_2";
                    star_small.GetChild(2).GetComponent<UISprite>().spriteName = "star_small_2";
                }

                break;
            //mo khoa + đã kiem duoc 2 sao
            case 2:
                {
                    star_small.GetChild(0).GetComponent<UISprite>().spriteName = "star_small";
                    star_small.GetChild(1).GetComponent<UISprite>().spriteName = "star_small";
                    star_small.GetChild(2).GetComponent<UISprite>().spriteName = "star_small_2";
                }

                break;
            //mo khoa + đã kiem duoc 3 sao
            case 3:
                {
                    star_small.GetChild(0).GetComponent<UISprite>().spriteName = "star_small";
                    star_small.GetChild(1).GetComponent<UISprite>().spriteName = "star_small";
                    star_small.GetChild(2).GetComponent<UISprite>().spriteName = "star_small";
                }


                break;
        }
    }
}
