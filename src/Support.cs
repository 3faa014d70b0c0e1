/*
 * Base for board helpers whose subclasses override Setup, Play and SetResultTarget; OnItemDestroy
 * unlocks and re-enables the tile at location, unregisters the helper and destroys it.
 */
using UnityEngine;

public class Support : Tile
{
    public SupportType type;

    public virtual void Setup(object param)
    {
        Debug.Log(type.ToString());

    }
    public virtual void Play()
    {

    }

    public virtual void OnItemDestroy()
    {
        TileManager.instance.GetResultTileByLocation(location).isLock = false;
        TileManager.instance.GetResultTileByLocation(location).GetComponent<BoxCollider2D>().enabled = true;
        TileManager.instance.listSupport.Remove(this);
        Destroy(gameObject);
    }

    public virtual void SetResultTarget(ResultTile target){

    }


}
