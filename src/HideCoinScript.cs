/*
 * Replays the child ShinyEffect particles every 5 to 29 whole seconds, and PopReward pops each
 * reward through the reward manager at this x and y with z -500.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HideCoinScript : MonoBehaviour
{
	public Reward[] rewards;
	private bool	isShining;
	private void Awake(){
		isShining = false;
		name = "HideCoin";


	}
	void Update ()
	{
		// The flag keeps one shine coroutine pending until the particles play.
		if (!isShining) {
			isShining = true;
			StartCoroutine (ShineEffect ());
			
		}
	}
	
	private IEnumerator ShineEffect ()
	{
		yield return new WaitForSeconds (UnityEngine.Random.Range (5, 30));
		transform.FindChild ("ShinyEffect").GetComponent<ParticleSystem> ().Play ();
		isShining = false;
	}
	
	
	public void PopReward ()
	{
		foreach (Reward rw in rewards) {
			GlobalManagerScript.gm.rManager.PopReward (rw, new Vector3 (transform.position.x, transform.position.y, -500f));
		}
	}
	
	
}
