/*
 * Ice block given a random life of 30 to 119 that shows one of eight crack sprites once life falls
 * to 95% of its start or lower, then spawns hit particles and removes itself when life reaches
 * zero.
 */
using UnityEngine;
using System.Collections;

public class IceBlocScript : MonoBehaviour {
	public int life;
	[HideInInspector]
	public int lifeStart;
	private GameObject crack;
	private tk2dSprite cs;
	private bool isOver; 

	// Use this for initialization
	void Start () {
		life = UnityEngine.Random.Range (30, 120);

	    lifeStart = life;
		crack = transform.FindChild("crack").gameObject;
		cs = crack.GetComponent<tk2dSprite>();
		crack.SetActive(false);
	}
	
	// Update is called once per frame
	void FixedUpdate () {

		if (life <= 0.95 * lifeStart) {
			AddCrack();
		}
		// isOver makes the end sequence start only once, because FixedUpdate keeps running until
		// Destroy takes effect.
		if (life <= 0 && !isOver){
			isOver = true;
			StartCoroutine(EndEvent(0f));

		}

	}

	IEnumerator EndEvent(float d){
		GameObject particles = Instantiate(ParticlesManagerScript.pm.PS_HitIce,transform.position,ParticlesManagerScript.pm.PS_HitIce.transform.rotation) as GameObject;
		particles.transform.parent = GameObject.Find("EventLoc").transform;
		// The particles go under EventLoc so they are not destroyed with this object, and the
		// renderer is hidden at once while Destroy waits for the delay.
		renderer.enabled = false;
		yield return new WaitForSeconds(d);
		Destroy(gameObject);
	}

	void AddCrack(){
		crack.SetActive(true);
			// Bands are measured against lifeStart: for example, with lifeStart 100 and life 70,
			// 70 is at most 75 and above 65, so crack_2 shows.
			if(life>0.85* lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_0"));}
			else if(life<=0.85*lifeStart && life > 0.75 * lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_1"));}
			else if(life<=0.75*lifeStart && life > 0.65 * lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_2"));}
			else if(life<=0.65* lifeStart && life > 0.55 * lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_3"));}
			else if(life<=0.55*lifeStart && life > 0.45 * lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_4"));}
			else if(life<=0.45*lifeStart && life > 0.35 * lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_5"));}
			else if(life<=0.35*lifeStart && life > 0.2* lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_6"));}
			else if(life<=0.2*lifeStart){cs.SetSprite(cs.GetSpriteIdByName("crack_7"));}
		}
	
}
