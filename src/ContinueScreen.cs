/*
 * Shows a countdown dial. After 0.3 s the pointer starts turning from the identity rotation. The
 * screen dismisses itself through GameEngine once the pointer's turn time has passed, if it is
 * still visible; hiding it stops the pointer.
 */
using UnityEngine;
using System.Collections;

public class ContinueScreen: GameScreen {
	public RotationgObject wskazowka;

	public override void show(){
		base.show();
		wskazowka.setInitSpeed(1);
		wskazowka.transform.rotation = Quaternion.identity;
		StartCoroutine(scheduledRunWskazowka(0.3f));
		// The delay is 0.3 s plus 360 divided by the absolute rotateSpeed. For example, a
		// rotateSpeed of 36 gives 10.3 s.
		StartCoroutine(scheduledDismiss(0.3f+Mathf.Abs(360/wskazowka.rotateSpeed)));
	}

	IEnumerator scheduledDismiss(float time){
		yield return new WaitForSeconds(time);
		if(isVisible()){
			dismissContinue();
		}
	}

	public override void hide(){
		base.hide();
		wskazowka.rotating = false;
	}

	protected void dismissContinue(){
		GameEngine.getInstance().hideContinue();
	}

	IEnumerator scheduledRunWskazowka(float t){
		yield return new WaitForSeconds(t);
		wskazowka.rotating = true;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
