using UnityEngine;

/// <summary>
/// A mask; the engine's prefabs carry each mask's data and whether it is locked, and its strength.
/// </summary>
public class Mask : MonoBehaviour {
	public int maskId;
	public string maskName;
	public int coinsToUnlock;
	public int scoreToUnlock;
	public string worldName;
	public int startingLevel;
	public int strength;
	public int maxStrength;
	public bool unlockedByCollecting;
	public bool locked;

	// Share of the way covered in a second, as MovingObject counts.
	public float moveSpeed = 2;

	protected Vector3 from;
	protected Vector3 to;
	protected bool local;
	protected float moveTime = 1;
	protected bool falling;
	protected float fallSpeed;

	public void setGoTo(Vector3 f, Vector3 t, bool loc){
		from = f;
		to = t;
		local = loc;
		moveTime = 0;
	}

	public float getCurrentMoveSpeed(){
		return moveSpeed;
	}

	public void setMoveSpeed(float speed){
		moveSpeed = speed;
	}

	public void scaleUp(float factor){
		transform.localScale = transform.localScale*factor;
	}

	public void hide(){
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Drops the mask, under newParent when one is given; destroyAfter removes it a second later.
	/// </summary>
	public void fallDown(Transform newParent, bool destroyAfter){
		if(newParent != null)
			transform.parent = newParent;
		if(destroyAfter)
			Destroy(gameObject, 1);
		falling = true;
		fallSpeed = 0;
	}

	void Update(){
		if(moveTime < 1){
			moveTime += Time.deltaTime*moveSpeed;
			Vector3 p = Vector3.Lerp(from, to, moveTime);
			if(local){
				transform.localPosition = p;
			}else{
				transform.position = p;
			}
		}
		if(falling){
			fallSpeed += 9.81f*Time.deltaTime;
			transform.position -= new Vector3(0, fallSpeed*Time.deltaTime, 0);
		}
	}
}
