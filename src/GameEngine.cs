/*
 * Keeps the coins and each mask's locked state and strength, and pushes every change to the GUI
 * controller. addCoins is the one path that changes the balance, and it always refreshes the shown
 * total. Unlocking also tells the shop screen. Start hands the masks to the shop and starts the
 * store, whose ready and purchase callbacks fill in and answer the coin-pack screen. Awake stores
 * the single instance that getInstance returns, so getInstance gives null until an engine has
 * woken.
 */
using UnityEngine;
using System.Collections.Generic;

public enum GameStatesEnum{
	normal, pixelated
}

/// <summary>
/// The game's manager: the masks' state, the coins, the shop's rules and the coin store.
/// </summary>
public class GameEngine : MonoBehaviour {
	public static int worldState;

	protected static GameEngine instance;

	public GUIController guiController;

	public SoundEngine soundEngine;

	public List<Mask> masks;

	public int coins;

	public int currentMaskId;

	// Price of the next upgrade is this times the strength it goes to.
	public int upgradePrice = 100;

	protected AppStore store = new AppStore();

	public static GameEngine getInstance(){
		return instance;
	}

	void Awake(){
		instance = this;
	}

	void Start(){
		guiController.initShop(masks, this);
		guiController.updateTotalMoney(coins);
		store.init(storeReady);
	}

	protected void storeReady(bool hasAds, List<string> prices){
		guiController.showInAppsReady(hasAds);
		guiController.inAppsScreen.updatePrices(prices);
	}

	public void requestProduct(int i){
		store.buy(i, productAnswered);
	}

	protected void productAnswered(int paidCoins){
		if(paidCoins > 0){
			addCoins(paidCoins);
			guiController.inAppsScreen.showStatus("THANK YOU!", true);
		}else{
			guiController.inAppsScreen.showStatus("PURCHASE NOT COMPLETED", true);
		}
	}

	protected void addCoins(int val){
		coins += val;
		guiController.updateTotalMoney(coins);
	}

	protected Mask getMask(int id){
		// Find gives null for an id no mask has, and every caller below then fails on that null.
		return masks.Find(m => m.maskId == id);
	}

	public bool isMaskUnlockedByCollecting(int id){
		return getMask(id).unlockedByCollecting;
	}

	public bool isMaskLocked(int id){
		return getMask(id).locked;
	}

	public void unlockMask(int id){
		getMask(id).locked = false;
		guiController.shopScreen.handleUnlockMask(id);
	}

	public int getCurrentMaskId(){
		return currentMaskId;
	}

	public void selectMask(int id){
		currentMaskId = id;
	}

	/// <summary>
	/// With 1000 coins and a price of 500, the balance drops to 500 and the mask unlocks. With 400
	/// coins the method returns false and changes nothing.
	/// </summary>
	public bool tryBuyMask(int id, int price){
		if(coins < price)
			return false;
		addCoins(-price);
		unlockMask(id);
		return true;
	}

	/// <summary>
	/// With the default 100, strength 0 costs 100 and strength 2 costs 300.
	/// </summary>
	public int getUpgradePrice(int strength){
		return upgradePrice*(strength+1);
	}

	public bool canUpgradeMask(int id){
		Mask m = getMask(id);
		// This is where the cap and the balance are tested. handleUpgrade charges and raises the
		// strength without checking either.
		return m.strength < m.maxStrength && coins >= getUpgradePrice(m.strength);
	}

	/// <summary>
	/// Returns the new strength.
	/// </summary>
	public int handleUpgrade(int id){
		Mask m = getMask(id);
		addCoins(-getUpgradePrice(m.strength));
		m.strength ++;
		return m.strength;
	}

	public void backFromShop(){
		guiController.hideShop();
		guiController.showStart();
	}

	public void hideContinue(){
		guiController.hideContinue();
	}
}
