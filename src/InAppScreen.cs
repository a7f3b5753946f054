/*
 * Screen listing purchasable coin packs. showStatus with a message hides the buy buttons, and with
 * an empty message it shows them; show resets the screen to the button view with back enabled.
 */
using UnityEngine;
using System.Collections.Generic;
public class InAppScreen : GameScreen {

	public MoreMoneyButton[] buttons;

	public SpriteText message;
	public GameObject buttonsObject;
	public GameObject backObject;

	public void showStatus(string mess, bool canBack){
		message.Text = mess;
		
		if(mess != string.Empty){
			buttonsObject.SetActive(false);
		}else{
			buttonsObject.SetActive(true);
		}
		backObject.SetActive(canBack);
	}

	public void updatePrices(List<string> prices){
		// The loop stops at the shorter of the two, so extra prices or extra buttons are left
		// untouched.
		for(int i = 0; i < prices.Count && i < buttons.Length; i ++) {
			buttons[i].setPrice(prices[i]);
		}
	}

	public override void show(){
		base.show();
		showStatus(string.Empty, true);
	}

	public void init(){

	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
