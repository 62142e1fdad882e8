/*
 * IfBase shows or hides its GameObject through Initialize; LevelupIf adds nothing to it.
 */
using UnityEngine;

public class IfBase : MonoBehaviour {
	public void Initialize( bool active ) {
		this.gameObject.SetActive( active );
	}
}

public class LevelupIf : IfBase {

}
