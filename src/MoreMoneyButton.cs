using UnityEngine;

/// <summary>
/// Shop button for one coin pack; buttonIndex selects the product.
/// </summary>
public class MoreMoneyButton : MonoBehaviour {

	public SpriteText price;

	public int buttonIndex;

	public void setPrice(string val){
		price.Text = val;
	}

	public void performBuy(){
		GameEngine.getInstance().requestProduct(buttonIndex);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
