using UnityEngine;

/// <summary>
/// Scenery that goes back and forth along x between the two points it is handed.
/// </summary>
public class WorldMovingObject : MonoBehaviour {
	public float moveSpeed = 0.5f;

	protected Transform leftTr;
	protected Transform rightTr;
	protected float time;
	protected bool back;

	public void init(Transform left, Transform right){
		leftTr = left;
		rightTr = right;
	}

	void Update(){
		// Idle until init hands it the points.
		if(leftTr == null)
			return;
		time += Time.deltaTime*moveSpeed;
		if(time >= 1){
			back = !back;
			time = 0;
		}
		float x = Mathf.Lerp(leftTr.position.x, rightTr.position.x, back ? 1-time : time);
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}
}
