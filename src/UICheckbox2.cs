/*
 * When enabled, shows or hides checkSprite to match startsChecked.
 */
using UnityEngine;

public class UICheckbox2: UICheckbox {
	private void OnEnable () {
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1 : 0;
	}
}
