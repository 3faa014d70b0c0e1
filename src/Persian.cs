/*
 * Civilization tile that destroys its own GameObject two seconds after OnDestroyFood.
 */
using UnityEngine;

public class Persian : Civilization {

	public override void OnDestroyFood () {
		base.OnDestroyFood ();
		Destroy (this.gameObject, 2f);
	}
}
