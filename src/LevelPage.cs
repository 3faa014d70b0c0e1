/*
 * Fills one page with level buttons in rows of four, building them on first use and otherwise only
 * re-binding the existing buttons to another mechanic.
 */
using UnityEngine;
using System.Collections;

public class LevelPage : MonoBehaviour {
	public float marginX;
	public float marginY;
	public float paddingX;
	public float paddingY;
	
	public float levelItemWidth;
	public float levelItemHeight;
	
	public GameObject levelItemPrefab;

	public int startLevel = 1;
	public int levelNum = 30;
	
	int levelInRow = 4;

	public void LoadLevelsOfMechanic (GameMechanic mechanic)
	{
		// More than one child means the items were already built; child 0 is skipped, so reuse
		// starts at index 1.
		if (transform.childCount > 1) {
			ReloadLevelItemsWithMechanic (mechanic);
		} else {
			StartCoroutine (LoadLevelItems (mechanic));
		}
	}

	private IEnumerator LoadLevelItems (GameMechanic mechanic)
	{
		// The end is exclusive, so the defaults build levels 1 to 30.
		int n = startLevel + levelNum;

		float x = marginX;
		float y = -1 * marginY;
		for (int i = startLevel; i < n; ++i)
		{
			if (i > startLevel)
			{
				// Every fourth item from startLevel starts a new row, e.g. levels 31, 35, 39.
				if (((i - startLevel) % levelInRow) == 0) {
					x = marginX;
					y -= paddingY;
				} else {
					x += paddingX;
				}
			}

			GameObject levelItem = Instantiate(levelItemPrefab, Vector3.zero, Quaternion.identity);
			levelItem.GetComponent<RectTransform>().SetParent (transform);
			levelItem.transform.localScale = Vector3.one;
			
			levelItem.GetComponent<RectTransform>().sizeDelta = new Vector2 (levelItemWidth, levelItemHeight);
			levelItem.GetComponent<RectTransform>().anchoredPosition = new Vector3 (x, y);
			
			levelItem.name = "level" + i;
			
			levelItem.GetComponent<MapLevelItem>().LoadUIWithLevel (i, mechanic);
            
			// Yielding 0.01 s per item makes the buttons appear one at a time.
			yield return new WaitForSeconds (0.01f);
		}
	}

	private void ReloadLevelItemsWithMechanic (GameMechanic mechanic)
	{
		for (int i = 1; i < transform.childCount; ++i)
		{
			// Child i shows level startLevel + i - 1, so child 1 shows startLevel.
			transform.GetChild (i).GetComponent<MapLevelItem>().LoadUIWithLevel (startLevel + i - 1, mechanic);
		}
	}
}
