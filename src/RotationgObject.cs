using UnityEngine;

/// <summary>
/// Turns its transform about z while rotating; rotateSpeed is in degrees a second, its sign the way.
/// </summary>
public class RotationgObject : MonoBehaviour {
	public float rotateSpeed = 120;

	public bool rotating;

	protected float speedFactor = 1;

	public void setInitSpeed(float factor){
		speedFactor = factor;
	}

	void Update(){
		if(rotating){
			transform.Rotate(0, 0, rotateSpeed*speedFactor*Time.deltaTime);
		}
	}
}
