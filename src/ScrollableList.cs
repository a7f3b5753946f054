/*
 * Lays the shop entries out in a row and turns mouse drags into one focused entry. Index 0 is the
 * coin-pack entry at local x 0, and index k is the mask entry elements[k-1] at x = elementWidth*k.
 * handleTouch moves the list with the drag and picks a target index on release. handleSnap then
 * gives that index the focus and eases the list toward -target*elementWidth, so the target sits at
 * the list's origin. init must run before any other method, since they all use elements and shop.
 */
using UnityEngine;
using System.Collections.Generic;

public enum MaskState{
	LOCKED, UNLOCKED, SELECTED
}

/// <summary>
/// The shop's list: the coin-pack entry at index 0, then one entry a mask; dragged by the mouse and
/// snapped to the nearest entry, which gets the focus.
/// </summary>
public class ScrollableList : MonoBehaviour {
	public ScrollableElement moreMoneyElement;

	public GameObject elementPrefab;

	public float elementWidth = 3;

	// World units a screen pixel of drag moves the list.
	public float dragFactor = 0.01f;

	public float snapSpeed = 10;

	protected List<MaskElement> elements;
	protected ShopScreen shop;
	protected int selectedId;
	protected int target;
	protected int focused = -1;
	protected bool dragging;
	protected float touchX;
	protected float startX;

	/// <summary>
	/// Entries follow the order of the masks list, not the order of the ids. Each entry is a fresh
	/// copy of the template and gets its own copy of the mask, and the copy's Awake has already run
	/// by the time el.init is called.
	/// </summary>
	public void init(List<Mask> masks, ShopScreen sh, int currentId){
		shop = sh;
		selectedId = currentId;
		moreMoneyElement.transform.localPosition = Vector3.zero;
		elements = new List<MaskElement>();
		for(int i = 0; i < masks.Count; i ++){
			Mask m = masks[i];
			MaskState st = m.locked ? MaskState.LOCKED : (m.maskId == currentId ? MaskState.SELECTED : MaskState.UNLOCKED);
			MaskElement el = Instantiate(elementPrefab).GetComponent<MaskElement>();
			el.init(Instantiate(m.gameObject), m.maskId, m.maskName, m.strength, m.maxStrength, st, m.coinsToUnlock, m.scoreToUnlock, m.worldName, m.startingLevel, shop);
			// The parent setter keeps the world position, so the local position has to be set
			// after reparenting.
			el.transform.parent = transform;
			el.transform.localPosition = new Vector3(elementWidth*(i+1), 0, 0);
			elements.Add(el);
		}
	}

	protected MaskElement element(int maskId){
		return elements.Find(e => e.getMaskId() == maskId);
	}

	protected int indexOf(int maskId){
		// The +1 skips the coin-pack slot. An id with no entry gives IndexOf -1, so the result is
		// 0 and points at the coin packs.
		return elements.IndexOf(element(maskId))+1;
	}

	protected void setFocus(int index){
		focused = index;
		for(int i = 0; i < elements.Count; i ++){
			// At index 0 no mask entry shows focus, and no scene miniature is made, since the coin
			// packs have no scene.
			elements[i].showFocus(i+1 == index);
		}
		if(index > 0){
			shop.createSceneMiniature(elements[index-1].getMaskId());
		}
	}

	public void scrollToSelected(){
		target = indexOf(selectedId);
		setFocus(target);
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(-target*elementWidth, p.y, p.z);
	}

	public void focusElement(MaskElement el){
		// An entry that is not in the list also gives 0, the coin packs.
		target = elements.IndexOf(el)+1;
	}

	public void focusFirst(){
		target = 0;
	}

	/// <summary>
	/// Sends the focus back to the selected entry.
	/// </summary>
	public void setBackOnFocus(bool flag){
		if(flag){
			target = indexOf(selectedId);
		}
	}

	/// <summary>
	/// Both the old and the new id must have entries, or element() returns null and the call fails.
	/// </summary>
	public void setCurrentSelectedId(int maskId){
		element(selectedId).setSelected(false);
		selectedId = maskId;
		element(maskId).setSelected(true);
	}

	public void setUnlocked(int maskId){
		element(maskId).setUnlocked();
	}

	public void handleTouch(){
		if(Input.GetMouseButtonDown(0)){
			dragging = true;
			touchX = Input.mousePosition.x;
			startX = transform.localPosition.x;
		}
		if(dragging){
			Vector3 p = transform.localPosition;
			transform.localPosition = new Vector3(startX+(Input.mousePosition.x-touchX)*dragFactor, p.y, p.z);
			// The release frame still applies the drag's last offset before the target is chosen.
			if(!Input.GetMouseButton(0)){
				dragging = false;
				// Example with elementWidth 3 and the list at x -7.4: 7.4/3 = 2.47 rounds to 2,
				// the second mask. The clamp keeps the target within 0 to elements.Count when the
				// list is dragged past either end.
				target = Mathf.Clamp(Mathf.RoundToInt(-transform.localPosition.x/elementWidth), 0, elements.Count);
			}
		}
	}

	public void handleSnap(){
		if(dragging)
			return;
		if(target != focused){
			setFocus(target);
		}
		Vector3 p = transform.localPosition;
		// Lerp moves Time.deltaTime*snapSpeed of the remaining gap each frame. With 0.02 s frames
		// and a speed of 10, that is a fifth of the gap, so the list closes in on the target
		// without a fixed end time.
		transform.localPosition = new Vector3(Mathf.Lerp(p.x, -target*elementWidth, Time.deltaTime*snapSpeed), p.y, p.z);
	}
}
