using UnityEngine;

/// <summary>
/// Ground tile; the next tile starts at end.
/// </summary>
public class GroundObject : MonoBehaviour {
	public Transform end;

	public Renderer[] currentRenderers;
}
