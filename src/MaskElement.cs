/*
 * One entry in the shop's scrolling list of masks. init places the given mask model in the slot,
 * stores its upgrade level, price and world data, and records which child sprites get faded.
 * updateState turns mState and the upgrade level into what is shown: the locked, upgradable or
 * fully upgraded panels, the padlock, the fade and the scale. Taps go to handleSelect,
 * handleOnlySelect or handleUpgrade, which call back into ShopScreen or GameEngine; showFocus
 * starts a scale tween that Update runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaskElement : ScrollableElement {
	public Transform maskLoc;

	public MocStripe mocStripe;

	public SpriteText mname;

	public SpriteText buttonText;

	public OnOffObject klodka;

	protected ShopScreen shop;

	protected int requiredVal;

	protected MaskState mState;

	public SpriteText coinsLabel;

	public SpriteText scoreLabel;

	public GameObject lockedObject;

	public GameObject unlockedObject;

	public GameObject upgradedObject;

	protected List<PackedSprite> transparentSprites;

	public List<SpriteText> transparentLabels;

	public Color transparentColor;

	public GameObject maskingObj;

	public GameObject coinObj;

	public GameObject lockObj;

	protected Vector3 disabledScale = new Vector3(0.85f, 0.85f, 1);

	protected Vector3 activeScale = new Vector3(1,1,1);

	protected Color normalColor = Color.white;

	protected int toConnect;

	protected string worldName;

	protected int startingLevelNumber;

	protected Vector3 startScale;

	protected Vector3 destScale;

	protected float focusTime = 1;

	protected float focusSpeed = 3;

	public GameObject[] backs;

	protected int currMoc;
	protected int mocMax;

	public bool shouldUpdate = true;

	/// <summary>
	/// mocStripe, currMoc and mocMax are set before updateState, which reads them.
	/// transparentSprites must also be filled first, because updateState fades through it.
	/// </summary>
	public void init (GameObject mask, int id, string name, int moc, int mocM, MaskState type, int requiredV, int toConn, string worldN, int startingLevNumb, ShopScreen sh){
		mState = type;
		mask.transform.position = maskLoc.position;
		mask.transform.parent = maskLoc.parent;
		elementId = id;
		mname.Text = name;
		currMoc = moc;
		mocMax = mocM;
		mocStripe.setStrength(moc, mocMax);
		requiredVal = requiredV;
		shop=	sh;
		toConnect = toConn;
		worldName = worldN;
		startingLevelNumber = startingLevNumb;
		transparentSprites = new List<PackedSprite>();
		// Every child sprite except the masking, coin and lock objects gets faded, so those three
		// keep their own colors.
		PackedSprite[] sprites = GetComponentsInChildren<PackedSprite>();
		for(int i = 0; i < sprites.Length; i ++) {
			if(sprites[i].gameObject != maskingObj && sprites[i].gameObject != coinObj && sprites[i].gameObject != lockObj){
				transparentSprites.Add(sprites[i]);
			}
		}
		updateState();
		activateBack(startingLevelNumber);
	}

	/// <summary>
	/// Only the background whose index equals the starting level number is active; a number outside
	/// the array turns all of them off.
	/// </summary>
	protected void activateBack(int num){
		for(int i = 0; i < backs.Length; i ++) {
			backs[i].SetActive(i == num);
		}
	}

	/// <summary>
	/// The tween restarts from the current scale, so a call in the middle of a tween does not jump.
	/// </summary>
	public void showFocus(bool flag){
		focusTime = 0;
		startScale = transform.localScale;
		if(flag){
			destScale = activeScale;
		}else{
			destScale = disabledScale;
		}
	}

	void Update() {
		handleScale();
	}

	protected void handleScale(){
		// focusTime runs from 0 to 1 at focusSpeed per second, so with a speed of 3 the tween
		// takes about a third of a second. Once focusTime reaches 1, the scale is left alone.
		if(focusTime < 1) {
			focusTime += Time.deltaTime * focusSpeed;
			transform.localScale = Vector3.Lerp(startScale, destScale, focusTime);
		}
	}

	public int getStartingLevelIndex () {
		return startingLevelNumber;
	}
	
	public int getMaskId(){
		return elementId;
	}

	public void setUnlocked(){
		mState = MaskState.UNLOCKED;
		updateState();
	}

	protected void setScale(Vector3 ds){
		transform.localScale = ds;
	}

	public void setSelected(bool fl){
		mState = fl ? MaskState.SELECTED : MaskState.UNLOCKED;
		updateState();
	}

	public bool isSelected(){
		return mState == MaskState.SELECTED;
	}

	protected void setTransparent(bool flag){
		for(int i = 0; i < transparentSprites.Count; i ++) {
			transparentSprites[i].SetColor(flag ? transparentColor : normalColor);
		}
		for(int i = 0; i < transparentLabels.Count; i ++) {
			transparentLabels[i].SetColor(flag? transparentColor : normalColor);
		}
		maskingObj.SetActive(flag);
	}
	
	protected bool canBeUpgraded(){
		return currMoc < mocMax;
	}

	public SpriteText nextUpgradePrice;

	/// <summary>
	/// When the engine allows the upgrade, it returns the new level, and the price label and stripe
	/// follow it. At mocMax, the upgradable panel is swapped for the fully upgraded one. Otherwise,
	/// shop.focusMoreMoney is called.
	/// </summary>
	public void handleUpgrade(){
		if(GameEngine.getInstance().canUpgradeMask(getMaskId())){
			currMoc = GameEngine.getInstance().handleUpgrade(getMaskId());
			nextUpgradePrice.Text = string.Empty+GameEngine.getInstance().getUpgradePrice(currMoc);
			mocStripe.setStrength(currMoc, mocMax);
			if(!canBeUpgraded()){
				unlockedObject.SetActive(false);
				upgradedObject.SetActive(true);
			}
		}else{
           shop.focusMoreMoney();
		}
	}

	public void updateState(){
		if(!shouldUpdate)
			return;


		// Elements that are not selected snap to disabledScale here, while a selected one keeps
		// the scale set by the focus tween.
		if(mState != MaskState.SELECTED)
			setScale(disabledScale);

		if(mState == MaskState.LOCKED){
			lockedObject.SetActive(true);
			unlockedObject.SetActive(false);
			upgradedObject.SetActive(false);
		}else{
			lockedObject.SetActive(false);
			if(canBeUpgraded()){
				unlockedObject.SetActive(true);
				upgradedObject.SetActive(false);
				nextUpgradePrice.Text = string.Empty+GameEngine.getInstance().getUpgradePrice(currMoc);
			}else{
				unlockedObject.SetActive(false);
				upgradedObject.SetActive(true);
			}
		}

		if(mState == MaskState.SELECTED){
			klodka.gameObject.SetActive(true);
			klodka.setTurned (true);
			setTransparent(false);
		}else if(mState == MaskState.UNLOCKED){
			klodka.gameObject.SetActive(false);
			setTransparent(false);
		}else{
			klodka.gameObject.SetActive(true);
			klodka.setTurned(false);
			if(mState==MaskState.LOCKED){
				coinsLabel.Text = string.Empty+requiredVal;
				scoreLabel.Text = string.Empty+toConnect;
			}
			setTransparent(true);
		}

	}

	/// <summary>
	/// Unlike handleSelect, this does nothing for a locked mask, and tapping the mask that is
	/// already selected leaves the shop.
	/// </summary>
	public void handleOnlySelect(){
		if(mState == MaskState.UNLOCKED){
			shop.handleSelectMask(elementId);
			shop.setBackOnFocus(true);
		}else if(mState == MaskState.SELECTED){
			GameEngine.getInstance().backFromShop();
		}
	}

	/// <summary>
	/// An unlocked mask gets selected. A locked one is bought if shop.tryBuyMask succeeds, and
	/// otherwise shop.focusMoreMoney is called. Any other state just focuses this element.
	/// </summary>
	public void handleSelect(){
		if(mState == MaskState.UNLOCKED) {
			shop.handleSelectMask(elementId);
		}else if(mState == MaskState.LOCKED){
			if(!shop.tryBuyMask(elementId, requiredVal)){
                shop.focusMoreMoney();
			}
		}else {
			shop.focusElement(this);
		}
	}

}
