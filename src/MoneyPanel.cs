/*
 * Pops up a value label. init shows the panel, dismisses it 0.15 s later, and destroys the whole
 * object 0.3 s after that.
 */
using UnityEngine;
using System.Collections;

public class MoneyPanel : MonoBehaviour {

	public UIPanel panel;

	public SpriteText valLabel;

	public void init(int val){
		valLabel.Text = val.ToString();
		panel.BringIn();
		StartCoroutine(scheduledPanelHide(0.15f));
	}

	IEnumerator scheduledPanelHide(float time){
		yield return new WaitForSeconds(time);
		panel.Dismiss();
		Destroy(gameObject, 0.3f);
	}
}
