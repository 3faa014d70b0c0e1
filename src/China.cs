/*
 * Civilization tile that destroys its GameObject two seconds after OnDestroyFood.
 */
using UnityEngine;

public class China : Civilization {

	public override void OnDestroyFood () {
		base.OnDestroyFood ();
		Destroy (gameObject, 2f);
	}
}
