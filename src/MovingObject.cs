/*
 * Shuttles this object between the local positions of two transforms, advancing an interpolation
 * fraction by moveSpeed per second while moving is set and swapping start and destination at each
 * arrival.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour {

	public Transform firstTransform;
	public Transform secondTransform;
	public float moveSpeed;
	
	public bool goUp;
	
	public bool moving;

	protected float time;
	protected Transform stTr;
	protected Transform destTr;
	
	void Awake() {
		stTr = goUp ? firstTransform : secondTransform;
		destTr = goUp ? secondTransform : firstTransform;
	}

	void Update () {
		if (moving) {
			// With moveSpeed 0.5, each leg takes two seconds.
			time += Time.deltaTime * moveSpeed;
			if (time >= 1) {

				goUp = !goUp;
				
				if (goUp) {
					stTr = firstTransform;
					destTr = secondTransform;
				} else {
					destTr = firstTransform;
					stTr = secondTransform;
				}
				time = 0;
			}
			
			transform.localPosition = Vector3.Lerp(stTr.localPosition, destTr.localPosition, time);
		}
	}
}
