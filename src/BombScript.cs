/*
 * Runs one randomly sized bomb that blinks red and white at an interval shrinking each second.
 * After a random countdown plus 1.2 seconds it plays a sound, lowers the bomb event's counter,
 * spawns an explosion, hurts the hero and destroys itself. Update and RedToWhite share redtowhite
 * so that only one blink cycle runs at a time.
 */
using UnityEngine;
using System.Collections;

public class BombScript : MonoBehaviour {

	public float timetoexplodeMin;
	public float timetoexplodeMax;
	private float timetoexplode;
	
	public float timetoturnred;
	private float starttime;
	private bool redtowhite;
	
	public GameObject particleExplosion;

	// Use this for initialization
	void Start () {
		float scale = Random.Range(0.8f , 1.8f);
		transform.localScale = new Vector3(scale, scale, 1);
		
		timetoexplode = Random.Range(timetoexplodeMin, timetoexplodeMax);
		
		starttime = timetoturnred;
		StartCoroutine(TimeToExplosion());
	}
	
	// Update is called once per frame
	void Update () {
		if(!redtowhite){
			redtowhite = true;
			StartCoroutine(RedToWhite());
		}
	}
	
	public IEnumerator RedToWhite(){
		yield return new WaitForSeconds(timetoturnred);
		GetComponent<tk2dSprite>().color = Color.red;
		yield return new WaitForSeconds(timetoturnred);
		GetComponent<tk2dSprite>().color = Color.white;
		redtowhite = false;
	}
	
	public IEnumerator TimeToExplosion(){
		
		// Loops once per started second, so a 3.4 second countdown runs four times. Each pass cuts
		// timetoturnred by starttime / 3.4, so the blinking speeds up.
		for(int i = 0; i < timetoexplode; i ++){
			yield return new WaitForSeconds(1);
			timetoturnred -= (100f / timetoexplode) * 0.01f * starttime;
		}
		
		StartCoroutine(Explosion());
	}
	
	public IEnumerator Explosion(){
		//Effect
		yield return new WaitForSeconds(1.2f);
		AudioController.Play("ExplosionBomb");
		GameObject.Find("BombEvent").GetComponent<BombEventScript>().howmanybombs --;
		Instantiate(particleExplosion, transform.position, transform.rotation);
		
		
		//Dommage
		if(GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life > 1)
			GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life -= 1;
		
		Destroy(gameObject);
	}

}
