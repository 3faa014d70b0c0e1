/*
 * Positions and animates up to six character items on a control bar. SetupControlBarWithBoardSize
 * lays out and activates items for board sizes 3 to 6, and UpdateBarStatus and ShowWrongAnimation
 * then always drive the Mayan, Persian and Japan items but the Egyptian, Roman and China items
 * only while they are active in the hierarchy.
 */
using UnityEngine;

public class ControlBarManager : SingletonMono<ControlBarManager> {
	public CharacterControl ChinaItem;
	public CharacterControl MayanItem;
	public CharacterControl EgyptianItem;
	public CharacterControl PersianItem;
	public CharacterControl RomanItem;
	public CharacterControl JapanItem;

	public float itemMargin = 1.2f;
	// Use this for initialization
	void Start () {
		// Scaling by the GUI screen scale happens once here, so item positions set later are in
		// this scaled local space.
		transform.localScale *= GUIManager.screenScale;
	}

	public void UpdateBarStatus()
	{
		MayanItem.UpdateSpineAnim ();
		PersianItem.UpdateSpineAnim ();
		JapanItem.UpdateSpineAnim ();

		if (EgyptianItem.gameObject.activeInHierarchy) {
			EgyptianItem.UpdateSpineAnim ();
		}
		if (RomanItem.gameObject.activeInHierarchy) {
			RomanItem.UpdateSpineAnim ();
		}
		if (ChinaItem.gameObject.activeInHierarchy) {
			ChinaItem.UpdateSpineAnim ();
		}
	}

	public void ShowWrongAnimation()
	{
		MayanItem.ShowWrongAnimation ();
		PersianItem.ShowWrongAnimation ();
		JapanItem.ShowWrongAnimation ();

		if (EgyptianItem.gameObject.activeInHierarchy) {
			EgyptianItem.ShowWrongAnimation ();
		}
		if (RomanItem.gameObject.activeInHierarchy) {
			RomanItem.ShowWrongAnimation();
		}
		if (ChinaItem.gameObject.activeInHierarchy) {
			ChinaItem.ShowWrongAnimation ();
		}
	}

	/// <summary>
	/// Items sit at y 1.2, spaced itemMargin apart and centred on x 0. Example with margin 1.2 and
	/// size 4: Japan at -1.8, Persian -0.6, Mayan 0.6, Egyptian 1.8. Size 3 puts Persian in the
	/// middle; size 6 runs from Japan at -2.5 margins to China at 2.5. Items are only ever
	/// activated here, so calling a smaller size after a larger one leaves the extra items active.
	/// Sizes outside 3 to 6 change nothing.
	/// </summary>
	public void SetupControlBarWithBoardSize(int size)
	{
		Vector3 _posVector = Vector3.zero;
		_posVector.y = 1.2f;
		switch (size) {
		case 3:
			PersianItem.transform.localPosition = _posVector;
			_posVector.x = itemMargin;
			MayanItem.transform.localPosition = _posVector;
			_posVector.x = -1f * itemMargin;
			JapanItem.transform.localPosition = _posVector;
			break;
		case 4:
			_posVector.x = -1f * itemMargin / 2;
			PersianItem.transform.localPosition = _posVector;
			_posVector.x -= itemMargin;
			JapanItem.transform.localPosition = _posVector;
			_posVector.x = itemMargin / 2;
			MayanItem.transform.localPosition = _posVector;
			_posVector.x += itemMargin;
			EgyptianItem.transform.localPosition = _posVector;
			EgyptianItem.gameObject.SetActive (true);
			break;
		case 5:
			MayanItem.transform.localPosition = _posVector;
			_posVector.x -= itemMargin;
			PersianItem.transform.localPosition = _posVector;
			_posVector.x -= itemMargin;
			JapanItem.transform.localPosition = _posVector;
			_posVector.x = itemMargin;
			EgyptianItem.transform.localPosition = _posVector;
			EgyptianItem.gameObject.SetActive (true);
			_posVector.x += itemMargin;
			RomanItem.transform.localPosition = _posVector;
			RomanItem.gameObject.SetActive (true);
			break;
		case 6:
			_posVector.x = -1f * itemMargin / 2;
			MayanItem.transform.localPosition = _posVector;
			_posVector.x -= itemMargin;
			PersianItem.transform.localPosition = _posVector;
			_posVector.x -= itemMargin;
			JapanItem.transform.localPosition = _posVector;
			_posVector.x = itemMargin / 2;
			EgyptianItem.transform.localPosition = _posVector;
			EgyptianItem.gameObject.SetActive (true);
			_posVector.x += itemMargin;
			RomanItem.transform.localPosition = _posVector;
			RomanItem.gameObject.SetActive (true);
			_posVector.x += itemMargin;
			ChinaItem.transform.localPosition = _posVector;
			ChinaItem.gameObject.SetActive (true);
			break;
		}
	}
}
