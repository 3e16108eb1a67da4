/*
 * Handles the death of a slime on the red slime boss's side. 1.5 s after its life reaches zero it
 * shrinks each physics step, then destroys itself and frees its seat and its count on the boss.
 */
using UnityEngine;
using System.Collections;

public class SlimeAddScript : MonoBehaviour {
	
	EnemyScript es;
	private bool isDead;
	private float size;
	public int seatPos;
	
	BossSlimeRedScript boss;
	
	// Use this for initialization
	void Start () {
		es = GetComponent<EnemyScript>();
		boss = GameObject.Find("Boss_SlimeRed").GetComponent<BossSlimeRedScript>();
		isDead = false;
		size = 1;
	}
	
	void FixedUpdate () {
		// While life stays at or below 0, each step starts another Dead coroutine; the first one
		// to finish sets isDead.
		if(es.life <= 0){
			StartCoroutine(Dead(1.5f));
		}
		if(isDead){
			// size falls by 0.01 per step from 1, so the slime vanishes after about 100 physics
			// steps.
			if(size >= 0){
				ScalingDown();
			}
			else{
				Destroy(gameObject);
				boss.slimeNb --;
				// seatPos indexes boss.seatTaken, freeing that seat for another slime.
				boss.seatTaken[seatPos] = false;
				enabled = false;
			}
		}
	}
	
	IEnumerator Dead(float delay){
		yield return new WaitForSeconds(delay);
		isDead = true;
	}
	
	public void ScalingDown(){
		gameObject.transform.localScale = new Vector3 (1f * size, 1f * size, 1f);
		size -= 0.01f;
	}
}
