/*
 * Attaches an inspector-editable array of integers to a game object.
 */
using UnityEngine;

public class MappedIds : MonoBehaviour {

	public int[] ids;

}
