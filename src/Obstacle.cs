/*
 * Base class for board obstacles: Setup locks the result tile at its location, parents the object
 * under TileManager and positions it, and OnItemDestroy takes it off TileManager.listObstacle
 * before destroying its GameObject.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : Tile
{
    #region POPSICLE VARIABLE
    public ObstacleType type;
    #endregion

    public Obstacle()
    {

    }

    #region POPSICLE FUNCTION
    // will override
    public virtual void PlaySkill(object param)
    {
        
    }

    public virtual void Setup(object param)
    {
        Debug.Log(type);
        SingletonMono<TileManager>.instance.GetResultTileByLocation(location).isLock = true;
        transform.parent = SingletonMono<TileManager>.instance.transform;
        transform.localScale = Vector3.one;
        UpdatePosition(location);
    }

    public virtual void OnItemDestroy()
    {
        SingletonMono<TileManager>.instance.listObstacle.Remove(this);
        Destroy(gameObject);
    }
    #endregion
}
