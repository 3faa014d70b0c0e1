/*
 * A grid tile that shows a number, a background sprite picked by its UniqueType and a check mark,
 * and reacts to clicks through its ConfigView. Setup must run before any click, because OnClick
 * reads the manager. In settings mode a click toggles the check. Otherwise the click asks the
 * unique manager to move counts, so the tile takes the current type or drops the one it has.
 */
using UnityEngine;

public class ConfigTile : MonoBehaviour {

	private ConfigView manager;
	public Location location;
	public UISprite background;
	private bool isFill_;

	public UILabel text;
	public UISprite character;
	public UISprite check;

	private int value_;
	private UniqueType uniqueType_ = UniqueType.None;
	public UniqueType uniqueType
	{
		set {
			uniqueType_ = value;
			// The sprite is looked up by the enum name, so None selects a sprite called None.
			background.spriteName = value.ToString();
		}
		get { 
			return uniqueType_;
		}

	}
	public bool isFill
	{
		set {
			isFill_ = value;
			check.gameObject.SetActive(isFill_);
		}
		get { 
			return isFill_;
		}
	}

	public int value
	{
		set {
			value_ = value;
			// Zero or a negative number shows an empty label.
			if (value > 0) {
				text.text = value.ToString();
			} else {
				text.text = string.Empty;
			}
		}
		get { 
			return value_;
		}
			
	}

	public void Setup (ConfigView configView, Location location)
	{
		manager = configView;
		this.location = location;

	}

	void OnClick()
	{
		if (manager.isSetShowSetting) {
			if (isFill) {
				isFill = false;
			} else {
				// A tile with no type cannot be checked.
				if (uniqueType != UniqueType.None){
					isFill = true;
				}
			}
		} else {
			if (manager.uniqueManager.isUnique) {
				location.Log();
				if (uniqueType != manager.uniqueManager.currentUnique.uniqueType) {
					// The tile takes the current type only if a count for it could be added. Only
					// then is the old type's count released.
					if (manager.uniqueManager.AddCountCurrentUnique ())
					{
						manager.uniqueManager.RemoveCountUnique (uniqueType);
						uniqueType = manager.uniqueManager.currentUnique.uniqueType;	
					}

				} else {
					if (manager.uniqueManager.RemoveCountUnique (uniqueType))
					{
						uniqueType = UniqueType.None;
					}
				}
			} else {
                if (manager.uniqueManager.RemoveCountUnique(uniqueType))
                {
                    uniqueType = UniqueType.None;
                }
			}
		}
	}

}
