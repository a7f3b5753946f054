using UnityEngine;

/// <summary>
/// Tutorial hint panel; all behavior comes from GameScreen.
/// </summary>
public class HintScreen : GameScreen{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
