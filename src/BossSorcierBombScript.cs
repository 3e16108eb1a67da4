/*
 * Runs one bomb. It picks a random size and fuse, flashes red faster and faster, then explodes,
 * costs the hero one life and tells BombEvent that one bomb is gone.
 */
using UnityEngine;
using System.Collections;

public class BossSorcierBombScript : MonoBehaviour {

	public float timetoexplodeMin;
	public float timetoexplodeMax;
	float timetoexplode;
	public float timetoturnred;
	float starttime;
	bool redtowhite;
	public GameObject particleExplosion;
	public IEnumerator RedToWhite(){
		yield return new WaitForSeconds (timetoturnred);
		this.GetComponent<tk2dSprite> ().color = Color.red;
		yield return new WaitForSeconds(timetoturnred);
		this.GetComponent<tk2dSprite> ().color = Color.white;
		redtowhite = false;
	}
	public IEnumerator TimeToExplosion(){
		// The loop waits one second per pass, so a fractional fuse is rounded up to whole seconds.
		for (int i = 0; i < timetoexplode; i++) {
			yield return new WaitForSeconds(1);
			// Each second removes starttime/timetoexplode from the flash interval. With a 4 second
			// fuse and a start of 0.5, the interval goes 0.375, 0.25, 0.125, 0.
			timetoturnred -= 100/timetoexplode * 0.01f * starttime;
		}
		StartCoroutine (Explosion ());
	}
	public IEnumerator Explosion(){
		yield return new WaitForSeconds(1.2f);
		if(GameObject.Find("BombEvent") != null)
		{
			GameObject.Find("BombEvent").GetComponent<BossSorcierBomb>().howmanybombs--;
		}
		Instantiate(particleExplosion, transform.position, transform.rotation);
		GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life--;
		Destroy (this.gameObject);
	}
	// Use this for initialization
	void Start () {
		float scale = UnityEngine.Random.Range (0.8f, 1.8f);
		transform.localScale = new Vector3 (scale, scale, 1);
		timetoexplode = UnityEngine.Random.Range (timetoexplodeMin, timetoexplodeMax);
		starttime = timetoturnred;
		StartCoroutine (TimeToExplosion ());
	}
	
	// Update is called once per frame
	void Update () {
		// RedToWhite is restarted each time it finishes, so the flash repeats using the current
		// interval.
		if (!redtowhite) {
			redtowhite = true;
			StartCoroutine (RedToWhite ());
		}
	}
}
