/*
 * Stores the bubble's candy type and shows that type's icon sprite from TileManager.
 */
using UnityEngine;

public class TackeBubble : MonoBehaviour
{
	public SpriteRenderer tileTypeRenderer;
    public CiviType candyType;

    public void ShowCandyWithType(CiviType type)
    {
        candyType = type;
        tileTypeRenderer.sprite = TileManager.instance.GetIconSprite(type);
    }
}
