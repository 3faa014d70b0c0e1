/*
 * Copies the Inspector-set sorting layer name and order onto this object's Renderer once, at
 * Start.
 */
using UnityEngine;

public class AddSortingLayer : MonoBehaviour
{
	public int sortingOrder;
	public string layerName = "Default";
	
	void Start ()
	{
		GetComponent<Renderer>().sortingLayerName = layerName;
		GetComponent<Renderer>().sortingOrder = sortingOrder;
	}
}
