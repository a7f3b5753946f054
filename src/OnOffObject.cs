/*
 * Activates one of two game objects and deactivates the other.
 */
using UnityEngine;

public class OnOffObject : MonoBehaviour {

	public GameObject onObject;
	public GameObject offObject;

	public void setTurned(bool onn) {
		onObject.SetActive(onn);
		offObject.SetActive(!onn);
	}

}
