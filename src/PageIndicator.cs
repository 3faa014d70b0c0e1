/*
 * Colors page dots: child i's first child image gets activeColor when i equals the page index and
 * normalColor otherwise, so an out-of-range index leaves all dots normal.
 */
using UnityEngine;

using UnityEngine.UI;

public class PageIndicator : MonoBehaviour {

	
	public Color normalColor;
	public Color activeColor;

	public void ShowIndicatorForPage(int pageIndex)
	{
	    for(int i = 0; i < transform.childCount; i++)
		{

			if(i == pageIndex)
			{
				transform.GetChild(i).GetChild(0).GetComponent<Image>().color = activeColor;
			}
			else
			{
				transform.GetChild(i).GetChild(0).GetComponent<Image>().color = normalColor;
			}
		}
	}

}
