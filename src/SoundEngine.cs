using UnityEngine;

public enum ClipType{
	TICKING
}

/// <summary>
/// Plays the game's clips through one source; clips are ordered as ClipType.
/// </summary>
public class SoundEngine : MonoBehaviour {
	public AudioSource source;

	public AudioClip[] clips;

	/// <summary>
	/// A negative n loops the clip until the next one plays.
	/// </summary>
	public void playClip(ClipType type, int n){
		source.clip = clips[(int)type];
		source.loop = n < 0;
		source.Play();
	}
}
