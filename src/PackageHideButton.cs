/*
 * On click, hides the current pack content through the parent's LevelScrollView.
 */
using UnityEngine;

public class PackageHideButton : MonoBehaviour {

	void OnClick () {
        
	    Debug.LogError("OnMouseUp, asdfasdfsdaasdfasf");
	    (transform.parent.GetComponent<LevelScrollView> ()).HideContent ();
	}
}
