using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the screens: show brings the panel in, hide dismisses it.
/// </summary>
public class GameScreen : MonoBehaviour {
	public UIPanel panel;

	public bool visible;

	public virtual void show(){
		panel.BringIn();
		visible = true;
	}

	public virtual void hide(){
		panel.Dismiss();
		visible = false;
	}

	public bool isVisible(){
		return visible;
	}

	protected IEnumerator scheduledHide(float time){
		yield return new WaitForSeconds(time);
		hide();
	}
}
