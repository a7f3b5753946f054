/*
 * Shows a row of on/off markers for a level out of a maximum. The first call builds max markers,
 * spaced by the distance from centerPoint to nextPoint and centered on centerPoint; later calls
 * reuse them and ignore max. Every call turns on the first v markers.
 */
using UnityEngine;

public class MocStripe : MonoBehaviour {

	public GameObject stepPrefab;

	public Transform centerPoint;
	public Transform nextPoint;

	protected OnOffObject[] steps;


	public void setStrength(int v, int max){
		if(steps == null){
			steps = new OnOffObject[max];
			Vector3 startPos = centerPoint.position;
			Vector3 delta = nextPoint.position-centerPoint.position;
			// This centers the row. For max 4, the start is -2 delta plus 0.5, which gives -1.5,
			// -0.5, 0.5 and 1.5; for max 3, it gives -1, 0 and 1.
			startPos -= delta*(max/2);
			if(max % 2 == 0)
			{
				startPos += delta* 0.5f;
			}
			for(int i = 0; i < steps.Length; i ++) {
				OnOffObject stepObj = Instantiate(stepPrefab).GetComponent<OnOffObject>();
				stepObj.transform.position = startPos;
				stepObj.transform.parent = transform;
				steps[i] = stepObj;
				startPos += delta;
			}
		}

		for(int i = 0; i < steps.Length; i ++){
			steps[i].setTurned(i < v);
		}
	}
}
