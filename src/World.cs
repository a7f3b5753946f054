/*
 * Sets up one game world. spawnInitialGrounds chains initialGrounds copies of the ground prefab
 * end to end and collects their renderers and particle systems; checkSpawnGround then tints these
 * by depth from the camera. show resets the top and bottom panels to their start positions and
 * brings them in after showTimeout, and hide cancels that pending show and dismisses both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class World: MonoBehaviour {
	protected int initialGrounds = 50;
	public UIPanel topPart;
	public UIPanel bottomPart;
	public Transform firstGroundPos;
	public GameObject groundPrefab;
	List<Renderer> groundsRenderers;
	protected List<ParticleSystem> particleSystems;
	protected float showTimeout = 0.3f;

	public Transform initialTopPos;
	public Transform initialBottomPos;
	public int worldId;

	public void hide() {
		// Coroutines are stopped first so that a show still waiting cannot bring the panels back
		// in after they were dismissed.
		StopAllCoroutines();
		topPart.Dismiss();
		bottomPart.Dismiss();
	}

	public string worldName = "CASTLE";

	public void show() {
		topPart.transform.position = initialTopPos.position;
		bottomPart.transform.position = initialBottomPos.position;
		StartCoroutine(scheduledShow(showTimeout));
	}

	IEnumerator scheduledShow(float t) {
		yield return new WaitForSeconds(t);
		topPart.BringIn();
		bottomPart.BringIn();
	}

	/// <summary>
	/// spawnInitialGrounds must run first, because both lists are created there. The blend is 10
	/// divided by the distance ahead of camZ, clamped to 0.01..1. For example, 20 units ahead gives
	/// 0.5, 10 or fewer gives maxColor, and anything behind the camera gets 0.01, close to
	/// minColor.
	/// </summary>
	public void checkSpawnGround(float camZ, Color minColor, Color maxColor){
		for(int i = 0; i < groundsRenderers.Count; i ++) {
			float val = groundsRenderers[i].transform.position.z - camZ;
			val /= 10;
			val = 1f / val;
			val = Mathf.Clamp(val, 0.01f, 1);
			groundsRenderers[i].material.color = Color.Lerp(minColor, maxColor, val); 
		}

		for(int i = 0; i < particleSystems.Count; i ++) {
			float val = particleSystems[i].transform.position.z - camZ;
			val /= 10;
			val = 1f / val;
			val = Mathf.Clamp(val, 0.01f, 1);
			particleSystems[i].startColor = Color.Lerp(minColor, maxColor, val); 
		}

	}

	public void spawnInitialGrounds(Transform leftTr, Transform rightTr){
		groundsRenderers = new List<Renderer>();
		particleSystems = new List<ParticleSystem>();
		particleSystems.AddRange(GetComponentsInChildren<ParticleSystem>());
		Vector3 pos = firstGroundPos.position;
		for(int i = 0; i < initialGrounds; i ++) {
			GameObject g = Instantiate (groundPrefab, pos, Quaternion.identity);
			GroundObject ground = g.GetComponent<GroundObject>();
			// Each next piece starts at the previous piece's end marker.
			pos = ground.end.position;
			g.transform.parent = firstGroundPos.parent;
			groundsRenderers.AddRange(ground.currentRenderers);
			particleSystems.AddRange(g.GetComponentsInChildren<ParticleSystem>());
		}
		WorldMovingObject[] objs = GetComponentsInChildren<WorldMovingObject>();
		for(int i = 0; i < objs.Length; i ++) {
			objs[i].init(leftTr, rightTr);
		}
	}
}
