/*
 * Drives a bat enemy that starts in defense mode. When its EnemyScript life reaches zero it tweens
 * down to a random height, plays a floor death and lowers the vampire boss's batCount; once
 * isDestroy is set it shrinks each fixed step until destroyed.
 */
using UnityEngine;

public class BatAddScript : MonoBehaviour {

	public Vector3 initPos;
	private EnemyScript es;
	public float rdDeath;
	private bool isDead;
	[HideInInspector]
	public int num;
	[HideInInspector]
	public float fallSpeed;
	private BossVampireManager bossVamp;
	
	
	
	float size;
	[HideInInspector]
	public bool isDestroy;
	
	

	// Use this for initialization
	void Start () {
		es = GetComponent<EnemyScript>();
		es.defenseMode = true;
		es.PS_DefenseMode.Play();
		
		bossVamp = GameObject.Find("BossVampireManager").GetComponent<BossVampireManager>();
		
		// Integer overload, so the landing height is a whole number from 280 to 389.
		rdDeath = Random.Range(280, 390);
		size = 1;
		
		isDestroy = false;
		
		// num must be set before Start runs; for example num 4 falls in 0.6 seconds and num 2 in
		// 0.25.
		if(num == 0)
			fallSpeed = 0.8f;
		else if(num == 1 || num == 4)
			fallSpeed = 0.6f;
		else fallSpeed = 0.25f;
	}
	

	void FixedUpdate () {		
		
		if(es.life <= 0 && !isDead){
			BatFall();
		}
		
		if(isDestroy){
			if(size >= 0)
				ScalingDown();
			else
				Destroy(gameObject);
		}
	}
	
	public void BatFall(){
		// Set before the tween starts, so the fall and the batCount decrement happen only once
		// while life stays at or below zero.
		isDead = true;
		LeanTween.move(gameObject, new Vector3(initPos.x,rdDeath,initPos.z) , fallSpeed).setOnComplete(BatDead);
	}
	
	public void BatDead () {
		es.anim.state.SetAnimation(0, "death_floor",true);
		es.PS_Death.gameObject.SetActive(true);
		es.PS_Death.Play();
		bossVamp.batCount--;
	}
	
	public void ScalingDown(){
		// Only x and y shrink. Starting from size 1 and losing 0.02 per step, size drops below
		// zero after about 50 fixed steps.
		gameObject.transform.localScale = new Vector3(0.5f * size,0.5f * size,0.5f);
		size -= 0.02f;
	}
}
