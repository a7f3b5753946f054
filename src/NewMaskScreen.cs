/*
 * Displays a copy of the given mask object at maskPos, destroying any copy from an earlier call.
 * It then shows the screen and starts the inherited scheduledHide with 1.5 seconds.
 */
using UnityEngine;

public class NewMaskScreen : GameScreen {

	public Transform maskPos;

	protected GameObject currMask;

	public void showMask(GameObject maskPref) {
		if(currMask != null){
			Destroy(currMask);
		}
		currMask = Instantiate(maskPref);
		currMask.transform.parent = maskPos;
		currMask.transform.localPosition = Vector3.zero;
		currMask.transform.localRotation = Quaternion.identity;
		show();
		StartCoroutine(scheduledHide(1.5f));
	}
}
