/*
 * Runs a looping logo animation from Update. Every letterTimeout seconds it does one step: it
 * lights the next of the first five sprites in its own color while setting the previous one back
 * to white, or it flashes all sprites together, then pauses and starts over.
 */
using UnityEngine;

public class AnimatedLogo : MonoBehaviour {
	public PackedSprite[] sprites;

	public Color[] colors;

	protected int currentAll;
	protected int allLight = 6;
	protected float letterTimeout = 0.2f;
	protected LogoState state;
	protected float prevTime;
	protected bool lighted = true;

	public void handleLogo(){
		if(Time.time-prevTime <letterTimeout)
			return;
		prevTime = Time.time;
		if(state < LogoState.ALL){
			if(state > 0){
				sprites[(int)state-1].SetColor(Color.white);
			}
			sprites[(int)state].SetColor(colors[(int)state]);
			state ++;
			return;
		}
		if(state == LogoState.ALL){
			// With allLight at 6, this gives six toggles, starting with white and ending with
			// every sprite in color.
			if(currentAll > 0){
				currentAll --;
				for(int i = 0; i < sprites.Length; i ++){
					if(lighted){
						sprites[i].SetColor(Color.white);
					}else{
						sprites[i].SetColor(colors[i]);
					}
				}
				lighted = !lighted;
			}else{
				state = LogoState.ALL_WHITE;
			}
			return;
		}
		// In ALL_WHITE, currentAll starts at 0. One tick decrements it to -1, and the next tick
		// whitens everything and restarts at M.
		if(currentAll < 0){
			currentAll = allLight;
			state = LogoState.M;
			lighted = true;
			for(int i = 0; i < sprites.Length; i ++){
				sprites[i].SetColor(Color.white);
			}
			return;
		}
		currentAll --;
	}


	// Use this for initialization
	void Start () {
		currentAll = allLight;
	}
	
	// Update is called once per frame
	void Update () {
		handleLogo();
	}
}
