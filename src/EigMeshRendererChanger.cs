using UnityEngine;

public class EigMeshRendererChanger : MonoBehaviour {

	public MeshRenderer[] normalMeshRenderersArray;
	public MeshRenderer[] pixelMeshRenderersArray;

	/// <summary>
	/// Starts at -1 so the first Update always sees a change and applies visibility for the initial
	/// world state.
	/// </summary>
	private int currentState = -1;

	void Start() {
	
	}
	
	/// <summary>
	/// Runs every frame but only touches renderers when the world state differs from the last one
	/// applied; other states change nothing but are still saved.
	/// </summary>
	void CheckStateChange() {

		// if game state has changed
		if (currentState != GameEngine.worldState) {
			
			// if new state is NORMAL, show normalMeshRenderers and hide pixelMeshRenderers
			if (GameEngine.worldState == (int)GameStatesEnum.normal) {
				ChangeMeshRenderersVisibility(normalMeshRenderersArray, true);
				ChangeMeshRenderersVisibility(pixelMeshRenderersArray, false);
			}
			
			// if new state is PIXELATED, hide normalMeshRenderers and show pixelMeshRenderers
			if (GameEngine.worldState == (int)GameStatesEnum.pixelated) {
				ChangeMeshRenderersVisibility(normalMeshRenderersArray, false);
				ChangeMeshRenderersVisibility(pixelMeshRenderersArray, true);
			}
			
			// save current state
			currentState = GameEngine.worldState;
			
		}
	}

	/// <summary>
	/// Every array element must be assigned; a null entry throws. An empty array does nothing.
	/// </summary>
	void ChangeMeshRenderersVisibility(MeshRenderer[] meshRendererArray, bool vis) {
		for (int i=0; i<meshRendererArray.Length; i++)
			meshRendererArray[i].enabled = vis;
	}

	void Update() {
		CheckStateChange();
	}
}
