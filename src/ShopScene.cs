using UnityEngine;

/// <summary>
/// Scene miniature of one mask in the shop.
/// </summary>
public class ShopScene : MonoBehaviour {
	public int sceneId;

	public UIPanel panel;

	public void init(Transform left, Transform right){
		WorldMovingObject[] objs = GetComponentsInChildren<WorldMovingObject>();
		for(int i = 0; i < objs.Length; i ++){
			objs[i].init(left, right);
		}
	}

	public void show(){
		panel.BringIn();
	}

	public void hide(){
		panel.Dismiss();
	}
}
