/*
 * Acts as the UI front that the game calls to show, hide and fill its screens, panels and labels;
 * most methods pass the call to one screen object. Some transitions are delayed with coroutines:
 * the continue screen appears after 1 s with a ticking clip, the end screen appears 2 s after
 * being filled, and the level message hides itself after 2.5 s. backToMainFromInApps records
 * whether closing the in-app screen should reopen the shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Order matters here. AnimatedLogo compares states with &lt; and ==, and it uses the ordinals of M
/// through A as sprite and color indexes 0 to 4, so ALL must come right after the five letter
/// states.
/// </summary>
public enum LogoState{
	M,U,I,S,A,ALL,ALL_WHITE
}

public class GUIController : MonoBehaviour {
	public SpriteText timeResult;
	public EndScreen endScreen;
	public HintScreen hintPanel;
	public StartScreen startPanel;
	public RotateIndicator rotateIndicator;
	public SpriteText messageLabel;
	public UIPanel messagePanel;

	public PackedSprite[] spritesToColor;

	public SpriteText[] textsToColor;

	public UIButton[] buttonsToColor;

	protected bool messageVisible;
	protected Coroutine messageHide;
	public PackedSprite skullSprite;

	public UIPanel totalMoneyPanel;
	public SpriteText totalMoney;

	public ShopScreen shopScreen;

	public OptionsScreen optionsScreen;

	public NewMaskScreen newMaskScreen;

	public ContinueScreen continueScreen;

	public InAppScreen inAppsScreen;

	public GameObject moreCoinsButton;
	public GameObject removeAdsButton;
	public GameObject removeAdsButton2;

	public GameScreen pauseScreen;

	public void showPauseScreen(){
		pauseScreen.show ();
	}

	public void hidePauseScreen() {
		pauseScreen.hide ();
	}

	/// <summary>
	/// The store buttons stay off until showInAppsReady is called; after that, the two remove-ads
	/// buttons follow hasAds.
	/// </summary>
	private void Awake() {
		moreCoinsButton.SetActive (false);
		removeAdsButton.SetActive (false);
		removeAdsButton2.SetActive (false);
	}

	protected int currentArrow;

	public EZScreenPlacement[] aligned;

	public void positionElements(){
		for(int i = 0; i < aligned.Length; i ++) {
			aligned[i].PositionOnScreen();
		}
	}

	public void showInAppsReady(bool hasAds){
		moreCoinsButton.SetActive(true);
		removeAdsButton.SetActive(hasAds);
		removeAdsButton2.SetActive(hasAds);
	}

	public void showInApps(){
		shopScreen.hide();
		inAppsScreen.show();
		// This overload resets the flag, so hideInApps goes back to the shop unless
		// showInApps(true) was used.
		backToMainFromInApps = false;
		Debug.Log("SHOW IN APPS TRUE");
	}

	protected bool backToMainFromInApps;

	public void showInApps(bool backToMain){
		showInApps();
		// The flag is set after the call above, because showInApps() always clears it first.
		backToMainFromInApps = backToMain;
		Debug.Log("SHOW IN APPS  "+backToMainFromInApps);
	}

	public void hideInApps(){
		inAppsScreen.hide();
		Debug.Log("Hiding in apps: "+backToMainFromInApps);
		if(!backToMainFromInApps){
			shopScreen.show();
		}
	}

	public void setSkull(Color cl){
		skullSprite.SetColor(cl);
	}

	public void showContinue(){
		StartCoroutine(scheduledShowContinue(1f));
	}

	IEnumerator scheduledShowContinue(float t){
		yield return new WaitForSeconds(t);
		GameEngine.getInstance().soundEngine.playClip(ClipType.TICKING, -1);
		continueScreen.show();
	}

	public void hideContinue(){
		continueScreen.hide();
	}

	public void showController(bool flag){
		if(!flag){
			rotateIndicator.hideBar();
		}else{
			rotateIndicator.showBar();
		}
	}

	public void showOptions(){
		startPanel.hide();
		optionsScreen.show();
	}

	public void hideOptions(){
		optionsScreen.hide();
		startPanel.show();
	}

	public bool controllerHidden(){
		return rotateIndicator.isBarHidden();
	}

	public void hideStart(){
		startPanel.hide();
	}

	public void showShop(){
		endScreen.hideNewMaskSign();
		shopScreen.show();
	}

	public void initShop(List<Mask> masks, GameEngine gameE){
		shopScreen.init(masks, gameE);
	}

	public void backHome(){
		endScreen.hide();
		startPanel.show();
	}

	public void updateTotalMoney(int tot){
		totalMoney.Text = tot.ToString();
	}

	protected IEnumerator scheduledHide(UIPanel panel, float time){
		yield return new WaitForSeconds(time);
		messageVisible = false;
		panel.Dismiss();
	}

	public void showNewWorldHint(bool left, string name){
		rotateIndicator.showSideHint(left, name);
	}

	public void hideSideHints(){
		rotateIndicator.hideSideHints();
	}

	/// <summary>
	/// This does nothing while the new-mask screen is up. Any pending hide is stopped and
	/// restarted, so repeated calls keep the message up until 2.5 s after the last call.
	/// </summary>
	public void showLevel(string name){
		if(!newMaskScreen.isVisible()){
			messageLabel.Text = "WELCOME TO THE "+name;
			messagePanel.BringIn();
			messageVisible = true;
			if(messageHide != null) StopCoroutine(messageHide);
			messageHide = StartCoroutine(scheduledHide(messagePanel, 2.5f));
		}
	}

	/// <summary>
	/// A level message that is still visible is dismissed at once, and its flag cleared, before the
	/// new-mask screen shows.
	/// </summary>
	public void showNewMask(Mask mask){
		if(messageVisible)
		{
			messageVisible = false;
			messagePanel.Dismiss();
		}
		newMaskScreen.showMask(mask.gameObject);
	}

	public void colorSprites(Color cl){
		messageLabel.Color = cl;
		for(int i = 0; i < spritesToColor.Length; i ++) {
			spritesToColor[i].SetColor(cl);
		}

		for(int i = 0; i < textsToColor.Length; i ++) {
			textsToColor[i].SetColor(cl);
		}
		for(int i = 0; i < buttonsToColor.Length; i ++) {
			buttonsToColor[i].SetColor(cl);
		}
	}

	public void showSpecialMask(string name, GameObject obj){
		rotateIndicator.showSpecial(name, obj);
	}

	/// <summary>
	/// This only acts on a change. Showing the hint hides the start panel and brings up the
	/// indicator along with the hint; hiding it leaves the start panel and indicator as they are.
	/// </summary>
	public void showHint(bool flag){
		if(flag && !hintPanel.isVisible()){
			startPanel.hide();
			rotateIndicator.show();
			hintPanel.show();
		}else if(!flag && hintPanel.isVisible()) {
			hintPanel.hide();
		}
	}

	public void hideShop(){
		shopScreen.hide();
	}
	
	public void showStart() {
		startPanel.show();
	}

	public void updateInGameCoins(int coins){
		rotateIndicator.updateCoins(coins);
	}

	/// <summary>
	/// endScreen is filled right away and shown 2 s later. Its show starts the fall and unlock
	/// timers, so they count from that moment.
	/// </summary>
	public void showEnd(int result, int best, bool hasNew, List<Mask> masks){
		messagePanel.Dismiss();		
		endScreen.init(result, best, hasNew, masks);
		StartCoroutine(scheduledShowEnd(2f));
	}

	IEnumerator scheduledShowEnd(float t){
		yield return new WaitForSeconds(t);
		endScreen.show();
	}

	public void updateScore(int score){
		timeResult.Text = score.ToString();
	}
	public void hideEnd(){
		endScreen.hide();
	}
	
	/// <summary>
	/// Resets the indicator, shows it and paints every colored element white.
	/// </summary>
	public void init(){
		rotateIndicator.init();
		rotateIndicator.show();
		colorSprites(Color.white);
	}

}
