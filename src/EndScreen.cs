/*
 * Builds the end-of-run screen. init writes the score and best, destroys the masks from the
 * previous run and lays the new ones out in a centered row; show then starts the unlock sequence.
 * handleUnlock picks at most one collected mask type to unlock and lets every other mask fall
 * after fallTimeout. The chosen group goes through a chain of coroutines: it gathers at
 * destMasksPos, merges into one scaled-up mask, flies to unlockedTr and hides. Each step checks
 * visible before acting, so hiding the screen stops the chain at its next step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndScreen : GameScreen {
	public SpriteText result;

	public SpriteText best;
	public Transform masksParent;
	protected List<Mask> masks;

	protected GameEngine gameEngine;

	protected float fallTimeout = 3;

	protected float grabTimeout = 3.5f;

	protected Vector3 maskDelta = new Vector3(0.2f,0 ,0.001f);

	public UIPanel masksTitle;

	public UIPanel newMaskUnlocked;

	public Transform destMasksPos;

	public Transform unlockedTr;

	/// <summary>
	/// Masks kept from the previous call are destroyed before the list is replaced. The list passed
	/// in is stored as is, and later steps remove merged masks from it.
	/// </summary>
	public void init(int res, int bes, bool hasNew, List<Mask> ma){
		gameEngine = GameEngine.getInstance();
		if(masks != null){
			for(int i = 0; i < masks.Count; i ++) {
				Destroy(masks[i].gameObject);
			}
			masks.Clear();
		}
		masks = ma;
		result.Text = res.ToString();
		best.Text = bes.ToString();

		// Spacing shrinks as the count grows. Dmin is 2 up to 20 masks, 1.5 up to 70 and 1.2 above
		// that, and it is then divided by the square root of count plus one. For example, 3 masks
		// give 2/2 = 1 unit apart.
		float Dmin = 2f;
		if(ma.Count > 70) {
			Dmin = 1.2f;
		} else if(ma.Count > 20) {
			Dmin = 1.5f;
		}
		maskDelta = new Vector3(Dmin / Mathf.Sqrt(masks.Count+1), 0,0.001f);
		// This offset centers the row on masksParent. For 4 masks, 3/2 = 1 in integer division,
		// plus 0.5 delta, gives positions at -1.5, -0.5, 0.5 and 1.5 delta. For 3 masks the offset
		// is 1 delta, giving -1, 0 and 1. The z part of maskDelta also pushes each mask slightly
		// deeper.
		Vector3 init = ((masks.Count-1)/2)*maskDelta + (masks.Count+1)%2 *0.5f*maskDelta;
		Vector3 point = masksParent.transform.position - init;
		for(int i = 0; i < masks.Count; i ++){
			masks[i].transform.position = point;
			masks[i].transform.parent = masksParent;
			point += maskDelta;
		}
		if(hasNew){
			showWykrzyknik();
		}
	}

	public override void show(){
		base.show();
		handleUnlock();
	}

	protected void handleUnlock(){
		Dictionary<int,List<Mask>> dict = new Dictionary<int, List<Mask>>();
		for(int i = 0; i < masks.Count; i ++){
			if(!dict.ContainsKey(masks[i].maskId)){
				dict.Add(masks[i].maskId, new List<Mask>());
			}
			dict[masks[i].maskId].Add(masks[i]);
		}
		List<Mask> forFalling = new List<Mask>();
		List<Mask> forGrabbing = null;
		int idForUnlock = -1;

		int bestCount =0;
		foreach(KeyValuePair<int,List<Mask>> pair in dict){
			List<Mask> group = pair.Value;
			int maskId = pair.Key;
			// Among ids that can be unlocked by collecting and are still locked, the largest group
			// wins. Because the test is strictly greater-than, the first group seen wins a tie. A
			// group that gets replaced goes back to forFalling.
			if(gameEngine.isMaskUnlockedByCollecting(maskId) && gameEngine.isMaskLocked(maskId) && group.Count >bestCount){
				Debug.Log("Unlocking "+maskId);
				bestCount = group.Count;
				idForUnlock = maskId;
				if(forGrabbing != null)
					forFalling.AddRange(forGrabbing);
				forGrabbing = group;
				continue;
			}
			forFalling.AddRange(group);
		}
		if(idForUnlock != -1){
			
			gameEngine.unlockMask(idForUnlock);
			StartCoroutine(scheduledShowMasksUnlocked(forGrabbing, idForUnlock, grabTimeout));
		}

		// Falling starts after 3 s, half a second before the grab at 3.5 s.
		StartCoroutine(scheduledShowMasksFall(forFalling, fallTimeout));
		
	}
	
	protected IEnumerator scheduledShowMasksUnlocked(List<Mask> mask, int maskId, float t){
		Debug.Log("Has to show: "+mask.Count+" "+maskId);
		yield return new WaitForSeconds(t);
		if(visible) {
			newMaskUnlocked.BringIn();
			for(int i = 0; i < mask.Count;i ++){
				mask[i].setGoTo(mask[i].transform.localPosition, destMasksPos.localPosition, true);
			}
			// Every grabbed group has at least one mask, because dict only gets a list when a mask
			// is added to it. The scale-up waits the reciprocal of the first mask's move speed.
			float moveSpeed = mask[0].getCurrentMoveSpeed();
			StartCoroutine(scheduledScaleUp(mask, 1f/moveSpeed));
		}
	}

	IEnumerator scheduledScaleUp(List<Mask> mask, float timeout){
		yield return new WaitForSeconds(timeout);
		if(visible && mask.Count > 0){
			mask[0].scaleUp(2f);
			
			// Merged duplicates are also taken out of masks, so the next init does not try to
			// destroy them again.
			for(int i = 1; i < mask.Count; i ++){
				if(masks.Contains(mask[i])){
					masks.Remove(mask[i]);
				}
				Destroy(mask[i].gameObject);
			}
			StartCoroutine(scheduledMoveFinalMask(mask[0], 0.5f));
		}
	}
	
	IEnumerator scheduledMoveFinalMask(Mask mask, float timeout){
		yield return new WaitForSeconds(timeout);
		if(visible){
			mask.setMoveSpeed(10f);
			mask.setGoTo(mask.transform.localPosition, unlockedTr.localPosition, true);
			StartCoroutine(scheduledHideMask(mask, 1f/mask.getCurrentMoveSpeed()));
		}
	}

	IEnumerator scheduledHideMask(Mask mask, float timeout){
		yield return new WaitForSeconds(timeout);
		if(visible){
			mask.hide();
		}
	}

	public UIPanel[] wykrzyknikPanels;

	protected void showWykrzyknik(){
		foreach(UIPanel panel in wykrzyknikPanels) {
			panel.BringIn();
		}
	}

	public void hideNewMaskSign(){
		foreach(UIPanel panel in wykrzyknikPanels) {
			panel.Dismiss();
		}
	}

	protected IEnumerator scheduledShowMasksFall(List<Mask> mask, float t){
		Debug.Log("Has to fall: "+mask.Count);
		yield return new WaitForSeconds(t);
		Debug.Log("VISIBLE"+visible);
		masksTitle.Dismiss();
		// This checks the full masks list, not the falling list. masksTitle is dismissed whether
		// or not the screen is still visible.
		if(masks.Count > 0){
			Debug.Log("Falling down...");
			for(int i = 0; i < mask.Count; i ++){
				mask[i].fallDown(null, false);
			}
		}
	}

}
