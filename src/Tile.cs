/*
 * Base board piece holding its type and grid Location, placed at Board.GetPosition minus offset,
 * with an adjacency test.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

	public TileType typeTile;
	public Location location;
	protected Vector3 offset = new Vector3(0, 0, 0);

	public virtual void OnCreate(Location location) {
		this.location = location;
	}
	
	public void UpdatePosition(Location location) {
		transform.localPosition = Board.GetPosition(location) - offset;
	}
	
	public virtual void OnDestroyFood() {
		
	}

	/// <summary>
	/// True for any of the eight neighbours, e.g. (2,3) and (3,4); for the same location it returns
	/// checkEqual.
	/// </summary>
	public bool isNear1Tile (Location location, bool checkEqual = false) {
		if (this.location.Equal (location)) {
			if (checkEqual) {
				return true;
			}
			return false;
		} else {
			if (Mathf.Abs (this.location.x - location.x) <= 1
			   && Mathf.Abs (this.location.y - location.y) <= 1) {
				return true;
			}
			return false;
		}
	}
}
