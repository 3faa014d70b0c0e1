/*
 * Location is a plain grid coordinate. Board builds a square grid from
 * DataManager.currentBoardSize and stores each cell's local centre in the static position array.
 * It then centres the TileManager, scales the background and hands the size to the control bar.
 * The static getters read that array and GameManager.instance.board, so Init must run before any
 * of them.
 */
using UnityEngine;

[System.Serializable]
public struct Location
{
    public int x;
    public int y;

    public bool Equal(Location location)
    {
        if (x == location.x && y == location.y)
            return true;

        return false;
    }

    public bool Equal(int x, int y)
    {
        if (this.x == x && this.y == y)
            return true;

        return false;
    }

    public void Log()
    {
    }

    public void LogError()
    {
    }

    public string ToString()
    {
        return "Location: " + x.ToString() + ":" + y.ToString();
    }
}

public class Board : MonoBehaviour 
{

    /// <summary>
    /// Every cell position uses this same depth.
    /// </summary>
    public const float z = 0;

    /// <summary>
    /// Set in Init, and the height is copied from it, so the board is always square.
    /// </summary>
    int numTileWidth;
    int numTileHeight;

    /// <summary>
    /// Static and indexed [x, y]; it stays null until Init runs.
    /// </summary>
    public static Position[,] position;

    public TileManager tileManager;

    public Transform boardBackground;

    public Vector2 WHScreen;
    public Vector2 WHTitle;

    /// <summary>
    /// Only sizes 3 to 6 get a scale. Any other size keeps scale one, which is still multiplied by
    /// GUIManager.screenScale. Size 6 ends at x 1 and y 1.01.
    /// </summary>
    void SetupBoardBackdroundToFitBoardSize(int size)
    {
        Vector3 localScale = Vector3.one;

        switch (size)
        {
            case 3:
                localScale *= 0.51f;
                localScale.z = 1;
                break;
            case 4:
                localScale.x = 0.68f;
                localScale.y = 0.69f;
                break;
            case 5:
                localScale.x = 0.84f;
                localScale.y = 0.85f;
                break;
            case 6:
                localScale.x = localScale.y = 1f;
                localScale.y = 1.01f;
                break;
        }

        boardBackground.localScale = localScale * GUIManager.screenScale;
    }

    public void Init()
    {
        numTileWidth = SingletonMono<DataManager>.instance.currentBoardSize;
        numTileHeight = numTileWidth;

        // Offsets the tile parent by half the unused screen space, divided by 100. With a screen
        // width of 720, a tile width of 100 and 6 tiles, (720 − 600) / 200 gives 0.6.
        tileManager.transform.localPosition = new Vector3((WHScreen.x - numTileWidth * WHTitle.x) / 200.0f, (WHScreen.y - numTileHeight * WHTitle.y) / 200.0f, 0);

        Board.position = new Position[numTileWidth, numTileHeight];

        for (int x = 0; x < numTileWidth; x++)
        {
            for (int y = 0; y < numTileHeight; y++)
            {
                Board.position[x, y] = new Position();
                // This is the cell centre measured from the screen centre. With x 0, a tile of 100
                // and a screen of 720, (0 + 50 − 360) / 100 gives −3.1.
                Board.position[x, y].x = (x * WHTitle.x + WHTitle.x / 2.0f - WHScreen.x / 2.0f) / 100.0f;
                Board.position[x, y].y = (y * WHTitle.y + WHTitle.y / 2.0f - WHScreen.y / 2.0f) / 100.0f;
            }
        }

        SetupBoardBackdroundToFitBoardSize(numTileWidth);

        // The control bar and tileManager.Init come last, so they see the filled position array.
        SingletonMono<ControlBarManager>.instance.SetupControlBarWithBoardSize(numTileWidth);

        tileManager.Init();
    }

    public static Vector3 GetPosition(Location location)
    {
        return new Vector3(position[location.x, location.y].x, position[location.x, location.y].y, z);
    }

    /// <summary>
    /// Despite the names, row is the first index and column the second, the same as x and y in
    /// Init.
    /// </summary>
    public static Vector3 GetPosition(int row, int column)
    {
        return new Vector3(position[row, column].x, position[row, column].y, z);
    }

    public static Vector3 GetPositionWorld (int row, int column)
    {
        // Turns the local cell position into world space through TileManager.instance's transform.
        return TileManager.instance.transform.TransformPoint(new Vector3(position[row, column].x, position[row, column].y, z));
    }

    public static int GetWidth()
    {
        return GameManager.instance.board.numTileWidth;
    }

    public static int GetHeight()
    {
        return GameManager.instance.board.numTileHeight;
    }

}
