/*
 * Runs a slime boss that splits as it loses life. Each time its life falls past another quarter of
 * its starting life, it pauses, shakes, shrinks a step and spawns a smaller add in one of three
 * seats. Update drives everything by polling life. A threshold crossing starts ReduceSize, which
 * calls InvokeAdd and then resumes the boss. Once life is gone the boss shrinks away, and when
 * slimeNb is back to 0 it pops its rewards and finishes the event.
 */
using UnityEngine;
using System.Collections;

public class BossSlimeRedScript : MonoBehaviour {

	public GameObject slimeAdd;
	/// <summary>
	/// Next life threshold. With startLife 100 it goes 75, 50, 25 and then 0, and the palier != 0
	/// check in Update then stops further splits.
	/// </summary>
	public float palier;
	float ecart;
	float startLife;
	float sizeModif;
	public Reward[] rewards;
	bool isRewarded;
	EnemyScript es;

	[HideInInspector]
	public int slimeNb;
	public GameObject[] Addloc;
	[HideInInspector]
	public bool[] seatTaken;
	int seatNb;

	float size;
	bool isDead;
	// Use this for initialization
	void Awake () {
		this.name = "Boss_SlimeRed";
	}
	void Start () {
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
		es = this.GetComponent <EnemyScript> ();
		seatTaken = new bool[3];
		startLife = es.life;
		ecart = 0.75f;
		palier = startLife * ecart;
		sizeModif = 0f;
		isRewarded = false;
		size = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		if (es.life <= palier && palier != 0 && slimeNb <= 2) {
			StopAction ();
			ecart -= 0.25f;
			palier = startLife * ecart;
			StartCoroutine (ReduceSize (1.25f));
		}
		// Once life is gone, Dead waits 1.5 seconds and sets isDead, which lets ScalingDown shrink
		// the boss each frame.
		if (es.life <= 0 && slimeNb >0) {
			StartCoroutine(Dead(1.5f));
		}
		// size drops by 0.01 per frame from 1, so the shrink ends after about a hundred frames,
		// when size falls below 0.
		if (isDead && size >= 0) {
			ScalingDown();
		}
		// Rewards wait until slimeNb is 0, and isRewarded keeps RewardBoss from starting twice.
		if (es.life <= 0 && slimeNb == 0 && !isRewarded) {
			isRewarded = true;
			StartCoroutine(RewardBoss());
		}
	}
	IEnumerator RewardBoss(){
		foreach (Reward r in rewards) {
			yield return new WaitForSeconds(1f);
			GlobalManagerScript.gm.rManager.PopReward(r, this.transform.position); 
		}
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
	IEnumerator InvokeAdd(float delay){
		ChoseSeat ();
		slimeNb ++;
		GameObject poof = Instantiate(ParticlesManagerScript.pm.PS_SlimeAddAppears, Addloc[seatNb].transform.position + new Vector3(0f, 0f, -50f), ParticlesManagerScript.pm.PS_SlimeAddAppears.transform.rotation) as GameObject;
		poof.transform.parent = GameObject.Find("EventLoc").transform;
		yield return new WaitForSeconds (delay);
		GameObject Sladd = Instantiate (slimeAdd, poof.transform.position, slimeAdd.transform.rotation) as GameObject;
		Sladd.transform.parent = GameObject.Find("EventLoc").transform;
		// Each add gets a quarter of the boss's starting life, for example 25 for a boss that
		// started at 100.
		Sladd.GetComponent<EnemyScript>().life = startLife * 0.25f;
		Sladd.GetComponent<SlimeAddScript>().seatPos = seatNb;
	}
	IEnumerator ReduceSize (float t){
		this.gameObject.ShakeThis (new Vector3(0f, 25f, 0f), t);
		yield return new WaitForSeconds (t);
		StartCoroutine (InvokeAdd (0.25f));
		// The scale steps to 2, then 1.5, then 1 on the first three splits; later calls leave the
		// scale unchanged.
		if (sizeModif == 0f) {
			gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
			sizeModif += 1;
		}else if (sizeModif == 1f) {
			gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			sizeModif += 1;
		} else if (sizeModif == 2f) {
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			sizeModif += 1;
		}
		ResumeAction ();
	}
	public void ChoseSeat(){
		if (seatTaken [0] == false) {
			seatNb = 0;
			seatTaken[0] = true;
		}else if (seatTaken [1] == false) {
			seatNb = 1;
			seatTaken[1] = true;
		}else {
			// When seats 0 and 1 are taken, seat 2 is used whether or not it is already taken.
			seatNb = 2;
			seatTaken[2] = true;
		}
	}
	IEnumerator Dead(float delay){
		yield return new WaitForSeconds (delay);
		isDead = true;
	}
	
	public void ScalingDown(){
		
		gameObject.transform.localScale = new Vector3 (1f * size, 1f * size, 1f);
		size -= 0.01f;
	}
	public void StopAction(){
		es.isDoingSomething = true;
		es.StopAllCoroutines ();
		es.defenseMode = true;
		if (!es.PS_DefenseMode.isPlaying) {
			es.PS_DefenseMode.Play ();
		}
	}
	
	public void ResumeAction(){
		es.isDoingSomething = false;
		es.defenseMode = false;
		if (es.PS_DefenseMode.isPlaying) {
			es.PS_DefenseMode.Stop ();
		}
	}
}
