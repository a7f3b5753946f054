using UnityEngine;

/// <summary>
/// Entry of the shop's scrolling list.
/// </summary>
public class ScrollableElement : MonoBehaviour {
	public int elementId;
}
