/*
 * Shared constants: sorting orders for the background and tile states, and the star value −1 that
 * marks a locked level.
 */
using UnityEngine;

public class Const : MonoBehaviour
{
	public const int ORDER_BACKGROUND     = -1;
	public const int ORDER_LAYER_TILE_NORMAL            = 0;
	public const int ORDER_LAYER_TILE_PRESS             = 1;

	public const int LEVEL_LOCK = -1;
}
