using UnityEngine;

/// <summary>
/// In-run display: the controller bar, coins, side hints for the next world and the special mask.
/// </summary>
public class RotateIndicator : GameScreen {
	public UIPanel bar;

	public SpriteText coinsLabel;

	// Index 0 is the left hint, 1 the right one.
	public UIPanel[] sideHints;
	public SpriteText[] sideHintLabels;

	public UIPanel specialPanel;
	public SpriteText specialLabel;
	public Transform specialPos;

	protected GameObject specialObject;

	public void init(){
		updateCoins(0);
		showBar();
		hideSideHints();
		specialPanel.Dismiss();
	}

	public void showBar(){
		bar.BringIn();
	}

	public void hideBar(){
		bar.Dismiss();
	}

	public bool isBarHidden(){
		return !bar.gameObject.activeSelf;
	}

	public void showSideHint(bool left, string name){
		int i = left ? 0 : 1;
		sideHintLabels[i].Text = name;
		sideHints[i].BringIn();
	}

	public void hideSideHints(){
		for(int i = 0; i < sideHints.Length; i ++){
			sideHints[i].Dismiss();
		}
	}

	/// <summary>
	/// Shows the name with a copy of the object; a previous copy is removed.
	/// </summary>
	public void showSpecial(string name, GameObject obj){
		if(specialObject != null){
			Destroy(specialObject);
		}
		specialObject = Instantiate(obj);
		specialObject.transform.parent = specialPos;
		specialObject.transform.localPosition = Vector3.zero;
		specialLabel.Text = name;
		specialPanel.BringIn();
	}

	public void updateCoins(int coins){
		coinsLabel.Text = coins.ToString();
	}
}
