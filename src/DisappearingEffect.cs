/*
 * Fades a monster's Spine skeleton out after its EnemyScript reports it dead, but only if
 * activateDisEffect is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DisappearingEffect : MonoBehaviour {

	private EnemyScript sk;
	private bool isDead;
	
	public bool activateDisEffect;
	// Use this for initialization
	void Start () {
		isDead = false;
		sk = GetComponent<EnemyScript>();
	}
	
	void FixedUpdate () {
		// isDead makes the fade start once.
		if(!sk.isAlive && !isDead  && activateDisEffect){
			isDead = true;
			StartCoroutine(DisappearEffect(0.5f));
		}
	}
	
	// Disappear effect on monsters
	public IEnumerator DisappearEffect(float d) {
		// After d seconds, alpha drops by 0.05 every 0.05 s until it falls below zero, about 20
		// steps from full alpha.
		yield return new WaitForSeconds(d);
		float val = GetComponent<SkeletonAnimation>().skeleton.a;
		while(val >= 0){
			val -= 0.05f;
			GetComponent<SkeletonAnimation>().skeleton.a = val;
			yield return new WaitForSeconds(0.05f);
		}
	}
}
